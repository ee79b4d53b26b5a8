namespace Core.Model
{
    /// <summary>
    /// One price of a package; salePrice is what is charged.
    /// </summary>
    public class PackagePrice
    {
        public string currency { get; set; }
        public double? price { get; set; }
        public double? salePrice { get; set; }
    }
}
