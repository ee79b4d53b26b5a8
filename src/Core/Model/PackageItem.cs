namespace Core.Model
{
    /// <summary>
    /// One thing a package gives: assetType "score" with assetCode "coin"/"life", or "booster" with
    /// the booster number as assetCode.
    /// </summary>
    public class PackageItem
    {
        public string assetType { get; set; }
        public string assetCode { get; set; }
        public double? amount { get; set; }
    }
}
