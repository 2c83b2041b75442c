// Stand-in only (no Unity IAP counterpart): the billing store behind IStoreController; every purchase fails as unavailable.
namespace UnityEngine.Purchasing
{
    internal sealed class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;

        public StandInStore(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public IStoreListener Listener
        {
            get { return _listener; }
        }

        public ProductCollection products { get; private set; }

        /// <summary>Answers at once through the listener's OnPurchaseFailed: PurchasingUnavailable, or ProductUnavailable for a product this store does not hold.</summary>
        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null)
            {
                Debug.LogWarning("Trying to purchase a null Product");
                return;
            }
            var known = products.WithID(product.definition.id);
            _listener.OnPurchaseFailed(product, known == product ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable);
        }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                return;
            }
            InitiatePurchase(product, payload);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(productId, string.Empty);
        }
    }
}
