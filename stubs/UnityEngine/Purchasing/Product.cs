// Stand-in for Unity IAP's UnityEngine.Purchasing.Product: a product the store knows; it has a receipt only once a test completes its purchase.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>Null until UnityPurchasing.CompletePurchaseForTest gives the product one.</summary>
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }
}
