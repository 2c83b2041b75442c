// Stand-in for Unity IAP's UnityEngine.Purchasing.IExtensionProvider: access to store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
