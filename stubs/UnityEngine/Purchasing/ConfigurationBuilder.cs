// Stand-in for Unity IAP's UnityEngine.Purchasing.ConfigurationBuilder: the products the game declares before initialising.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        /// <summary>The store the stand-in plays: an id given for it in IDs becomes the storeSpecificId.</summary>
        internal const string StoreName = "GooglePlay";

        private ConfigurationBuilder()
        {
            products = new HashSet<ProductDefinition>();
        }

        public HashSet<ProductDefinition> products { get; private set; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs == null ? null : storeIDs.IdFor(StoreName);
            products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }
}
