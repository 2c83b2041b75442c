// Stand-in for Unity IAP's UnityEngine.Purchasing.IStoreController: the initialised store: its products and purchases.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product, string payload);

        void InitiatePurchase(string productId, string payload);

        void InitiatePurchase(Product product);

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }
}
