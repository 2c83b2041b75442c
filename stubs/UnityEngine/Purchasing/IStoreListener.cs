// Stand-in for Unity IAP's UnityEngine.Purchasing.IStoreListener: the game's receiver of the store's answers.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }
}
