// Stand-in for Unity IAP's UnityEngine.Purchasing.PurchaseEventArgs: the product a completed purchase was for.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
