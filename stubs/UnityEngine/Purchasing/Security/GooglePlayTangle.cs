// Stand-in for Unity IAP's generated UnityEngine.Purchasing.Security.GooglePlayTangle: the app's Google Play public key, here none.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        /// <summary>An empty array: there is no key.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
