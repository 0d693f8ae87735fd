// Stand-in for Unity IAP's product metadata (UnityEngine.Purchasing): the store's localized price for one product.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
    }
}
