// Stand-in for the app store's billing service: the products' prices (products.json) and purchases,
// which stay unpaid unless a test marks one paid
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Billing
{
    /// <summary>
    /// A store product as the store lists it.
    /// </summary>
    public class StoreProduct
    {
        public string productId;
        public decimal price;
        public string isoCurrencyCode;
        public string priceString;
    }

    public enum PurchaseResult
    {
        Paid,
        Unpaid,
        UserCancelled,
    }

    /// <summary>
    /// The store. A purchase is answered Unpaid (a failed payment, not a user cancel) unless the
    /// test marked that product's next purchase paid with MarkNextPurchasePaid (EngineLoop.Reset
    /// clears the marks).
    /// </summary>
    public static class BillingStore
    {
        private static Dictionary<string, StoreProduct> _products;
        private static readonly HashSet<string> PaidProducts = new HashSet<string>();

        public static StoreProduct GetProduct(string productId)
        {
            if (_products == null)
            {
                var path = Path.Combine(Path.GetDirectoryName(typeof(BillingStore).Assembly.Location), "Billing", "products.json");
                _products = new Dictionary<string, StoreProduct>();
                foreach (var product in JsonConvert.DeserializeObject<List<StoreProduct>>(File.ReadAllText(path)))
                {
                    _products[product.productId] = product;
                }
            }

            StoreProduct result;
            return productId != null && _products.TryGetValue(productId, out result) ? result : null;
        }

        public static PurchaseResult Purchase(string productId)
        {
            if (GetProduct(productId) == null)
            {
                return PurchaseResult.Unpaid;
            }

            return PaidProducts.Remove(productId) ? PurchaseResult.Paid : PurchaseResult.Unpaid;
        }

        /// <summary>
        /// For tests only: the next purchase of this product is paid.
        /// </summary>
        public static void MarkNextPurchasePaid(string productId)
        {
            PaidProducts.Add(productId);
        }

        internal static void Reset()
        {
            PaidProducts.Clear();
        }
    }
}
