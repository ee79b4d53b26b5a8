/*
 * Readies itself only when the player manager, the saved data and the payment handler are ready,
 * then reads the catalogue once. BuyPackage picks one of two paths by the package's prices. A
 * package with an in-game price is charged and granted through the handler without the store. A
 * package without one is bought in the store, then granted, then counted. Each path ends by
 * telling every payment subscriber whether the purchase succeeded or failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Billing;
using com.calnero.managers;
using Core.Client;
using Core.Model;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// The store packages and their purchase. The catalogue comes from the game server, prices and
    /// payments of real-money packages from the store; the IPaymentHandler grants what was bought.
    /// A price whose currency contains "#" is an in-game price: the handler charges it in coins
    /// (and refunds it when the grant fails) instead of the store. A paid store purchase is counted
    /// in the "Payment" data (TotalPayment in cents, LastPaymentTime in server seconds, buys per
    /// package). Subscribers (IPaymentSubscriber) are told how each purchase ended.
    /// </summary>
    public class FluxPaymentManager : BaseManager<FluxPaymentManager>
    {
        /// <summary>
        /// Key of the saved FluxPaymentData section; CountPayment writes it and the two getters
        /// read it.
        /// </summary>
        private const string DataKey = "Payment";

        [Inject] private FluxManager _fluxManager;
        [Inject] private DataManager _dataManager;
        [Inject] private LogManager _logManager;
        [Inject] private IPaymentHandler _paymentHandler;

        /// <summary>
        /// Stays empty while the catalogue has not been read; GetPackages takes an empty list as
        /// the sign to ask again.
        /// </summary>
        private List<Package> _packages = new List<Package>();

        protected override bool IsUseAssetLoader => false;

        protected override bool CanInitialize()
        {
            // LoadPackages needs the player manager's client, and CountPayment needs the saved
            // data, so both must be ready first.
            return base.CanInitialize() && _fluxManager.IsReady() && _dataManager.IsReady() && _paymentHandler.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            // LoadPackages catches ApiException, so the manager becomes ready even without the
            // server, holding an empty catalogue.
            LoadPackages();
            SetManagerReady();
            yield break;
        }

        /// <summary>
        /// The catalogue; asked from the server again while it could not be read.
        /// </summary>
        public List<Package> GetPackages()
        {
            // A catalogue that the server returns empty also makes every call ask again.
            if (_packages.Count == 0)
            {
                LoadPackages();
            }

            return _packages;
        }

        public PackageInfo GetProductInfo(Package package)
        {
            if (GetInGamePrice(package) != null)
            {
                var info = _paymentHandler.fillInGamePackageInfo(package);
                // When the handler gives no price text, the number's own text is used, so 250
                // becomes "250".
                info.localizedPriceString = info.localizedPriceString ?? info.localizedPrice.ToString();
                return info;
            }

            var product = BillingStore.GetProduct(package.referenceId);
            if (product == null)
            {
                // The store does not know this product, so it is shown as not for sale with no
                // price text.
                return new PackageInfo { availableToPurchase = false, localizedPriceString = string.Empty };
            }

            return new PackageInfo
            {
                availableToPurchase = true,
                localizedPrice = product.price,
                localizedPriceString = product.priceString,
                isoCurrencyCode = product.isoCurrencyCode
            };
        }

        public void BuyPackage(Package package)
        {
            var inGamePrice = GetInGamePrice(package);
            if (inGamePrice != null)
            {
                // The price is charged before the items are granted. When granting fails,
                // failPayment refunds the charge. In-game purchases are never counted in the
                // Payment data.
                if (!_paymentHandler.makeInGamePayment(package, inGamePrice))
                {
                    Fail(package, false);
                }
                else if (!_paymentHandler.settlePayment(package))
                {
                    _paymentHandler.failPayment(package, inGamePrice);
                    Fail(package, false);
                }
                else
                {
                    Succeed(package);
                }

                return;
            }

            switch (BillingStore.Purchase(package.referenceId))
            {
                case PurchaseResult.Paid:
                    // A purchase is counted only when it is both paid and granted. A paid package
                    // that cannot be granted is logged at Urgent, which shares Critical's value,
                    // and is reported as failed.
                    if (_paymentHandler.settlePayment(package))
                    {
                        CountPayment(package);
                        Succeed(package);
                    }
                    else
                    {
                        LogManager.sendLogErrorEvent("Paid package " + package.referenceId + " could not be granted", LogPriority.Urgent, nameof(FluxPaymentManager), nameof(BuyPackage));
                        Fail(package, false);
                    }

                    break;
                // Only a cancel by the player reports isUserCanceled as true; every other store
                // result reports false.
                case PurchaseResult.UserCancelled:
                    Fail(package, true);
                    break;
                default:
                    Fail(package, false);
                    break;
            }
        }

        /// <summary>
        /// What the player paid in the store so far, in cents.
        /// </summary>
        public int GetTotalPayment()
        {
            return _dataManager.GetFluxData<FluxPaymentData>(DataKey).TotalPayment;
        }

        /// <summary>
        /// Server time (seconds) of the last store payment; null before the first.
        /// </summary>
        public int? GetLastPaymentTime()
        {
            var time = _dataManager.GetFluxData<FluxPaymentData>(DataKey).LastPaymentTime;
            // The stored value stays 0 until the first payment, so 0 reads as no payment.
            return time > 0 ? time : (int?)null;
        }

        private void LoadPackages()
        {
            try
            {
                var json = _fluxManager.client.Send(FluxCoreClients.FluxUserClient, PackageCatalogue.GetPackagesJson);
                _packages = JsonConvert.DeserializeObject<List<Package>>(json);
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent("Packages not read: " + e.Message, LogPriority.High, nameof(FluxPaymentManager), nameof(LoadPackages));
            }
        }

        private static PackagePrice GetInGamePrice(Package package)
        {
            // Returns the first price whose currency contains "#". Returns null when the package
            // has no prices or has no such price.
            return package.prices != null ? package.prices.Find(p => p.currency != null && p.currency.Contains("#")) : null;
        }

        private void CountPayment(Package package)
        {
            // Converts the store price to whole cents, so 4.99 becomes 499; Math.Round absorbs the
            // small float error of the multiplication.
            var cents = (int)Math.Round(BillingStore.GetProduct(package.referenceId).price * 100);
            var data = _dataManager.GetFluxData<FluxPaymentData>(DataKey);
            data.TotalPayment += cents;
            data.LastPaymentTime = (int)Timestamp.GetServerTimeInSeconds();
            int count;
            data.PackageBuyCounts.TryGetValue(package.referenceId, out count);
            // Per-package count keyed by referenceId; a package bought for the first time starts
            // from 0, so its count becomes 1.
            data.PackageBuyCounts[package.referenceId] = count + 1;
            _dataManager.SyncFluxData(DataKey, data, true);
            // The log entry uses package id 0 when the package has no id.
            _logManager.logAction((int)ExchangeReason.BankPurchase, package.id ?? 0, _paymentHandler.createExtra(package), package.referenceId, cents);
        }

        private void Succeed(Package package)
        {
            // ToList takes a snapshot, so a subscriber that subscribes or unsubscribes inside its
            // callback does not change the loop.
            foreach (var subscriber in Subscribers.OfType<IPaymentSubscriber>().ToList())
            {
                subscriber.OnPaymentSuccess(package);
            }
        }

        private void Fail(Package package, bool isUserCanceled)
        {
            foreach (var subscriber in Subscribers.OfType<IPaymentSubscriber>().ToList())
            {
                subscriber.OnPaymentFailed(package, isUserCanceled);
            }
        }
    }
}
