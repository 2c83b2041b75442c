// Stand-in for Unity IAP's UnityEngine.Purchasing.StoreSubscriptionInfoNotSupportedException: thrown by SubscriptionManager when the receipt's store or product gives no subscription information.
using System;

namespace UnityEngine.Purchasing
{
    public class StoreSubscriptionInfoNotSupportedException : Exception
    {
        public StoreSubscriptionInfoNotSupportedException(string message) : base(message)
        {
        }
    }
}
