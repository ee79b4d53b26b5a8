/*
 * Maps store packages to the game inventory. In-game prices are those whose currency contains "#";
 * they are paid by subtracting coins and refunded by adding the coins back. settlePayment converts
 * a package's items into exchanges and applies them in one atomic call. PackageToExchange is
 * all-or-nothing: if any item cannot be mapped, it returns no rewards.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.managers;
using Core.Model;
using FluxCore;
using System.Collections.Generic;
using Zenject;

public class PaymentHandler : IPaymentHandler
{
    [Inject]
    private ExchangeManager _exchangeManager;
    [Inject]
    private InventoryManager _inventoryManager;

    public Dictionary<string, object> createExtra(Package package)
    {
        return null;
    }

    public void failPayment(Package package = null, PackagePrice price = null)
    {
        // A refund needs a package, a price and a currency. A "#" currency with a sale price gives
        // the coins back; any other currency is logged as urgent and nothing is refunded.
        if (package != null && price != null && !string.IsNullOrEmpty(price.currency))
        {
            if (price.currency.Contains("#"))
            {
                if (price.salePrice != null)
                {
                    _inventoryManager.Process(new ExchangeData(ExchangeType.InGame, (int)InGameCurrencyType.Coin, (int)price.salePrice.Value));
                }
            }
            else
            {
                LogManager.sendLogErrorEvent($"Unknown ingame currency code {price.currency}", LogPriority.Urgent);
            }
        }
    }

    public PackageInfo fillInGamePackageInfo(Package package)
    {
        // The first price with a "#" currency supplies both the amount and the currency code. A
        // null amount leaves the price at int.MaxValue.
        var value = package.prices.Find(
            p => p.currency.Contains("#")
        ).price;

        var price = int.MaxValue;
        if (value != null)
        {
            price = (int)value.Value;
        }
        return new PackageInfo()
        {
            availableToPurchase = true,
            isoCurrencyCode = package.prices.Find(
                p => p.currency.Contains("#")
            ).currency,
            localizedPrice = price
        };
    }

    public bool makeInGamePayment(Package package, PackagePrice price)
    {
        // The negative amount takes the sale price off the coin balance; the result is whatever
        // InventoryManager.Process reports.
        return _inventoryManager.Process(
            new ExchangeData(ExchangeType.InGame, (int)InGameCurrencyType.Coin, -(int)price.salePrice));
    }

    public bool IsReady()
    {
        return _inventoryManager.IsReady() && _exchangeManager.IsReady();
    }

    public bool settlePayment(Package package) {
        List<ExchangeData> rewards;
        if (!PackageToExchange(package, out rewards))
        {
            return false;
        }
        ExchangeReason reason = ExchangeReason.BankPurchase;
        // All rewards are applied together under the BankPurchase reason and tagged with the
        // package id.
        return _exchangeManager.ProcessExchangesAtomic(rewards, (int)reason, package.id.Value);
    }

    public static bool PackageToExchange(Package package, out List<ExchangeData> rewards)
    {
        rewards = new List<ExchangeData>();
        foreach (var item in package.items)
        {
            // Items with a missing or non-positive amount are skipped. Because they add no reward,
            // they also make the count check below fail; unknown score codes and asset types fail
            // it the same way.
            if (item.amount == null || item.amount <= 0)
            {
                continue;
            }
            var amount = (int)item.amount.Value;
            switch (item.assetType)
            {
                case "score":
                    switch (item.assetCode)
                    {
                        case "coin":
                            rewards.Add(new ExchangeData(ExchangeType.InGame, (int)InGameCurrencyType.Coin, amount));
                            break;
                        case "life":
                            rewards.Add(new ExchangeData(ExchangeType.InGame, (int)InGameCurrencyType.Life, amount));
                            break;
                        default:
                            break;
                    }
                    break;
                case "booster":
                    // The booster code is parsed as the integer booster subtype; a non-numeric
                    // code makes int.Parse throw.
                    rewards.Add(new ExchangeData(ExchangeType.Booster, int.Parse(item.assetCode), amount));
                    break;
            }
        }

        // Every item must produce exactly one reward. For example, three items with one unknown
        // assetType give two rewards, so the list is cleared and false is returned.
        if (package.items.Count == rewards.Count)
        {
            return true;
        }

        rewards.Clear();
        return false;
    }
}
