// Stand-in for Unity IAP's UnityEngine.Purchasing.Security.CrossPlatformValidator: a receipt validator that refuses every receipt.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        private readonly byte[] _googlePublicKey;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _googlePublicKey = googlePublicKey;
        }

        /// <summary>Never returns: every receipt is refused with an IAPSecurityException.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
            {
                throw new IAPSecurityException("The receipt is empty");
            }
            if (_googlePublicKey == null || _googlePublicKey.Length == 0)
            {
                throw new IAPSecurityException("No Google Play public key: the receipt's signature cannot be verified");
            }
            throw new IAPSecurityException("The receipt's signature cannot be verified: this store stand-in accepts no receipt");
        }
    }
}
