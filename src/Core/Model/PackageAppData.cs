namespace Core.Model
{
    /// <summary>
    /// How the bank shows a package: title key, art, background and badges.
    /// </summary>
    public class PackageAppData
    {
        public string Title { get; set; }
        public string SpriteName { get; set; }
        public string BackgroundColor { get; set; }
        public bool IsSale { get; set; }
        public bool MostPopular { get; set; }
        public bool BestPrice { get; set; }
    }
}
