// Stand-in for Unity IAP's generated UnityEngine.Purchasing.Security.AppleTangle: Apple's root certificate, here none.
namespace UnityEngine.Purchasing.Security
{
    public static class AppleTangle
    {
        /// <summary>An empty array: there is no certificate.</summary>
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
