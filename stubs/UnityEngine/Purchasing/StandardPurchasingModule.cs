// Stand-in for Unity IAP's UnityEngine.Purchasing.StandardPurchasingModule: the module that picks the platform's store (here the stand-in store).
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }
}
