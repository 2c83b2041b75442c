// Stand-in for Unity IAP's UnityEngine.Purchasing.Security.IPurchaseReceipt: one purchase a validated receipt proves.

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
    }
}
