// Stand-in for Unity IAP's UnityEngine.Purchasing.ReceiptParserException: thrown by SubscriptionManager when the receipt cannot be read.
using System;

namespace UnityEngine.Purchasing
{
    public class ReceiptParserException : Exception
    {
        public ReceiptParserException(string message) : base(message)
        {
        }
    }
}
