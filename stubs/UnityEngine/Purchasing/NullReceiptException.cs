// Stand-in for Unity IAP's UnityEngine.Purchasing.NullReceiptException: thrown by SubscriptionManager when the product has no receipt.
using System;

namespace UnityEngine.Purchasing
{
    public class NullReceiptException : Exception
    {
        public NullReceiptException(string message) : base(message)
        {
        }
    }
}
