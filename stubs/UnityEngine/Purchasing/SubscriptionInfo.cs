// Stand-in for Unity IAP's UnityEngine.Purchasing.SubscriptionInfo: a subscription's state read from its receipt, computed against the current clock.
using System;

namespace UnityEngine.Purchasing
{
    public class SubscriptionInfo
    {
        private readonly DateTime _purchaseDate;
        private readonly SubscriptionPeriod _period;
        private readonly bool _autoRenewing;
        private readonly bool _purchased;

        internal SubscriptionInfo(string productId, DateTime purchaseDate, SubscriptionPeriod period, bool autoRenewing, bool purchased)
        {
            _purchaseDate = purchaseDate;
            _period = period;
            _autoRenewing = autoRenewing;
            _purchased = purchased;
        }

        /// <summary>
        /// The end of the paid period (UTC): one period after the purchase, moved on by whole periods while the
        /// subscription renews itself.
        /// </summary>
        public DateTime getExpireDate()
        {
            DateTime end = _period.AddTo(_purchaseDate);
            if (_autoRenewing)
            {
                DateTime now = DateTime.UtcNow;
                while (end <= now)
                {
                    end = _period.AddTo(end);
                }
            }
            return end;
        }

        /// <summary>Time left until getExpireDate, zero once expired.</summary>
        public TimeSpan getRemainingTime()
        {
            if (!_purchased)
            {
                return TimeSpan.Zero;
            }
            TimeSpan left = getExpireDate() - DateTime.UtcNow;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }

        public Result isSubscribed()
        {
            return _purchased && DateTime.UtcNow < getExpireDate() ? Result.True : Result.False;
        }
    }
}
