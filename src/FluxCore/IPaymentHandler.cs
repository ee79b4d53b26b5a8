using System.Collections.Generic;
using Core.Model;

namespace FluxCore
{
    /// <summary>
    /// The game's side of a payment for FluxPaymentManager: grants a paid package, charges and
    /// refunds in-game prices (a currency containing "#") and prices them.
    /// </summary>
    public interface IPaymentHandler
    {
        bool IsReady();

        /// <summary>
        /// Grants the package's items; false when they could not be granted.
        /// </summary>
        bool settlePayment(Package package);

        /// <summary>
        /// Charges an in-game price; false when the player cannot pay it.
        /// </summary>
        bool makeInGamePayment(Package package, PackagePrice price);

        /// <summary>
        /// Gives back a charged in-game price after the purchase failed.
        /// </summary>
        void failPayment(Package package = null, PackagePrice price = null);

        PackageInfo fillInGamePackageInfo(Package package);

        /// <summary>
        /// Extra details logged with the purchase (null for none).
        /// </summary>
        Dictionary<string, object> createExtra(Package package);
    }
}
