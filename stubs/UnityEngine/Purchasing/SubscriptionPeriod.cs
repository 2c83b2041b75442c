// Stand-in only (no Unity IAP counterpart): an ISO 8601 store period such as "P1M" or "P1W", as Google Play's skuDetails give it.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.Purchasing
{
    internal sealed class SubscriptionPeriod
    {
        private static readonly Regex Pattern = new Regex(@"^P(?:(\d+)Y)?(?:(\d+)M)?(?:(\d+)W)?(?:(\d+)D)?$");

        private readonly int _years;
        private readonly int _months;
        private readonly int _days;

        private SubscriptionPeriod(int years, int months, int days)
        {
            _years = years;
            _months = months;
            _days = days;
        }

        /// <summary>Null when the text is not a period of years, months, weeks and days, or is zero long.</summary>
        public static SubscriptionPeriod Parse(string text)
        {
            var match = Pattern.Match(text ?? string.Empty);
            if (!match.Success)
            {
                return null;
            }
            int years = Group(match, 1);
            int months = Group(match, 2);
            int days = Group(match, 3) * 7 + Group(match, 4);
            if (years == 0 && months == 0 && days == 0)
            {
                return null;
            }
            return new SubscriptionPeriod(years, months, days);
        }

        public DateTime AddTo(DateTime date)
        {
            return date.AddYears(_years).AddMonths(_months).AddDays(_days);
        }

        private static int Group(Match match, int index)
        {
            return match.Groups[index].Success ? int.Parse(match.Groups[index].Value) : 0;
        }
    }
}
