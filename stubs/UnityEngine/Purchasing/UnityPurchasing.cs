// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing: starts a billing service that answers unpaid.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static StandInStore _store;

        /// <summary>
        /// Initialises synchronously, before returning: the listener's OnInitialized gets a controller holding
        /// the builder's products, none with a receipt (OnInitializeFailed(NoProductsAvailable) when none were declared).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            var definitions = new ProductDefinition[builder.products.Count];
            builder.products.CopyTo(definitions);
            if (definitions.Length == 0)
            {
                _store = null;
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new Product[definitions.Length];
            for (int i = 0; i < definitions.Length; i++)
            {
                products[i] = new Product(definitions[i], new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m));
            }
            _store = new StandInStore(listener, new ProductCollection(products));
            listener.OnInitialized(_store, _store);
        }

        /// <summary>
        /// Stand-in, for tests only: the one way a purchase completes. Gives the product of the last initialised
        /// store this receipt and hands it to the listener's ProcessPurchase, returning the listener's answer.
        /// </summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId, string receipt)
        {
            if (_store == null)
            {
                throw new InvalidOperationException("UnityPurchasing.Initialize has not initialised a store");
            }
            var product = _store.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("The store holds no product with id " + productId, "productId");
            }
            product.receipt = receipt;
            return _store.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
