// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductCollection: the store's products, looked up by id.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return (Product[])_products.Clone(); }
        }

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (var product in _products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }
}
