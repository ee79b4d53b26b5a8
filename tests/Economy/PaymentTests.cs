/*
 * Buys a coin-priced package through FluxPaymentManager, first with too few coins and then with
 * enough. It checks that coins and boosters change only on the second try, and that no real-money
 * total is recorded.
 */
using Core.Model;
using FluxCore;
using Match3;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E4: a package priced in coins, through FluxPaymentManager and the project's PaymentHandler.</summary>
    public class PaymentTests : EconomyTest
    {
        private FluxPaymentManager Payments => Get<FluxPaymentManager>();

        private Package Find(string referenceId) => Payments.GetPackages().Find(p => p.referenceId == referenceId);

        [Fact]
        public void AnInGamePriceIsChargedInCoins()
        {
            StartProject();
            var boosterPack = Find("booster_pack");
            // The product info reports the coin price as its localized price.
            Assert.Equal(2500m, Payments.GetProductInfo(boosterPack).localizedPrice);
            Inventory.Process(Score(ScoreType.Coin, 1000));

            // 1000 coins is below the 2500 price, so nothing is charged or given.
            Payments.BuyPackage(boosterPack);
            Assert.Equal(1000, Coins);
            Assert.Equal(0, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));

            Inventory.Process(Score(ScoreType.Coin, 2000));
            Payments.BuyPackage(boosterPack);
            // 1000 + 2000 = 3000, minus the 2500 price, plus the 100 coins the package gives,
            // leaves 600. Three Rainbow boosters arrive, and GetTotalPayment stays 0 for a coin
            // price.
            Assert.Equal(3000 - 2500 + 100, Coins);
            Assert.Equal(3, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            Assert.Equal(0, Payments.GetTotalPayment());
        }
    }
}
