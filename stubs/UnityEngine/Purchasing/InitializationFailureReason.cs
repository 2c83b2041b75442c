// Stand-in for Unity IAP's UnityEngine.Purchasing.InitializationFailureReason: why the store did not initialise.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
