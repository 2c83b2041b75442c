// Stand-in for Unity IAP's UnityEngine.Purchasing.Result: a yes/no answer about a subscription, or Unsupported.
namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
        Unsupported
    }
}
