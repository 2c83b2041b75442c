// Stand-in for Unity IAP's UnityEngine.Purchasing.IStoreController: the initialised store: its products and purchases.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }
}
