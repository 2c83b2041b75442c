// Stand-in for Unity IAP's UnityEngine.Purchasing.SubscriptionManager: reads a subscription's state from a Google Play receipt.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class SubscriptionManager
    {
        private readonly Product _product;

        /// <summary>introJson is the store's introductory-price data; the stand-in does not use it.</summary>
        public SubscriptionManager(Product product, string introJson)
        {
            _product = product;
        }

        /// <summary>
        /// Reads the product's Unity IAP receipt: Store "GooglePlay", whose Payload holds the purchase "json"
        /// (productId, purchaseTime in ms, purchaseState, autoRenewing) and the "skuDetails" (subscriptionPeriod).
        /// </summary>
        public SubscriptionInfo getSubscriptionInfo()
        {
            if (_product == null || string.IsNullOrEmpty(_product.receipt))
            {
                throw new NullReceiptException("The product has no receipt");
            }
            if (_product.definition.type != ProductType.Subscription)
            {
                throw new StoreSubscriptionInfoNotSupportedException(_product.definition.id + " is not a subscription");
            }
            try
            {
                using (var receipt = JsonDocument.Parse(_product.receipt))
                {
                    string store = Text(receipt.RootElement, "Store");
                    // Only Google Play receipts are read here; Unity's SubscriptionManager also
                    // reads Apple App Store receipts.
                    if (store != ConfigurationBuilder.StoreName)
                    {
                        throw new StoreSubscriptionInfoNotSupportedException("Store not supported: " + store);
                    }
                    using (var payload = JsonDocument.Parse(Text(receipt.RootElement, "Payload")))
                    using (var purchase = JsonDocument.Parse(Text(payload.RootElement, "json")))
                    using (var skuDetails = JsonDocument.Parse(Text(payload.RootElement, "skuDetails")))
                    {
                        var p = purchase.RootElement;
                        // Only subscriptionPeriod is read; the free-trial and introductory periods
                        // in skuDetails, which Unity's SubscriptionInfo reports, are ignored here.
                        var period = SubscriptionPeriod.Parse(Text(skuDetails.RootElement, "subscriptionPeriod"));
                        if (period == null)
                        {
                            throw new ReceiptParserException("The receipt's skuDetails hold no subscriptionPeriod");
                        }
                        string productId = p.TryGetProperty("productId", out var id) ? id.GetString() : _product.definition.storeSpecificId;
                        var purchaseDate = DateTime.UnixEpoch.AddMilliseconds(p.GetProperty("purchaseTime").GetInt64());
                        bool autoRenewing = p.TryGetProperty("autoRenewing", out var renew) && renew.GetBoolean();
                        bool purchased = !p.TryGetProperty("purchaseState", out var state) || state.GetInt32() == 0;
                        return new SubscriptionInfo(productId, purchaseDate, period, autoRenewing, purchased);
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is FormatException || e is ArgumentException)
            {
                throw new ReceiptParserException("The receipt cannot be read: " + e.Message);
            }
        }

        private static string Text(JsonElement element, string name)
        {
            JsonElement value;
            if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out value) || value.ValueKind != JsonValueKind.String)
            {
                throw new ReceiptParserException("The receipt has no text field \"" + name + "\"");
            }
            return value.GetString();
        }
    }
}
