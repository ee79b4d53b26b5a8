using System.Collections.Generic;
using Newtonsoft.Json;

namespace Core.Model
{
    /// <summary>
    /// A package of the store catalogue served by the backend: what it gives (items), what it costs
    /// (prices; a currency containing "#" is an in-game price in coins) and how the bank shows it
    /// (appData, a JSON object). referenceId is the store's product id.
    /// </summary>
    public class Package
    {
        public int? id { get; set; }
        public string referenceId { get; set; }
        public string category { get; set; }
        public int? displayOrder { get; set; }
        public string appData { get; set; }
        public List<PackageItem> items { get; set; }
        public List<PackagePrice> prices { get; set; }

        /// <summary>
        /// appData read as PackageAppData; an empty appData gives the defaults.
        /// </summary>
        public PackageAppData GetAppData()
        {
            if (string.IsNullOrEmpty(appData))
            {
                return new PackageAppData();
            }

            return JsonConvert.DeserializeObject<PackageAppData>(appData);
        }
    }
}
