namespace Core.Model
{
    /// <summary>
    /// A package's price as the store (or, for in-game prices, the payment handler) shows it.
    /// </summary>
    public class PackageInfo
    {
        public bool availableToPurchase { get; set; }
        public decimal localizedPrice { get; set; }
        public string localizedPriceString { get; set; }
        public string isoCurrencyCode { get; set; }
    }
}
