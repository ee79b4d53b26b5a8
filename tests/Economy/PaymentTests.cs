using Billing;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using Match3;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E3/E4: store purchases through FluxPaymentManager, the project's PaymentHandler and PaymentListener.</summary>
    public class PaymentTests : EconomyTest
    {
        private FluxPaymentManager Payments => Get<FluxPaymentManager>();

        private Package Find(string referenceId) => Payments.GetPackages().Find(p => p.referenceId == referenceId);

        [Fact]
        public void AStorePurchaseWithoutPaymentGivesNothing()
        {
            StartProject();
            Payments.BuyPackage(Find("coins_2"));

            Assert.Equal(0, Coins);
            Assert.True(Popups.IsOpen<PaymentFailPopup>());
            Assert.Equal(0, Payments.GetTotalPayment());
            Assert.Null(Payments.GetLastPaymentTime());
        }

        [Fact]
        public void AStorePurchaseMarkedPaidGivesItsItems()
        {
            StartProject();
            var starter = Find("starter");
            Assert.Equal("$1.99", Payments.GetProductInfo(starter).localizedPriceString);

            BillingStore.MarkNextPurchasePaid("starter");
            Payments.BuyPackage(starter);

            Assert.Equal(2000, Coins);
            Assert.Equal(2, Inventory.GetValue(ExchangeType.Booster, BoosterType.DoublePlanes));
            Assert.True(Popups.IsOpen<PaymentSuccessPopup>());
            Assert.Equal(199, Payments.GetTotalPayment());
            Assert.Equal(1, Get<DataManager>().GetFluxData<FluxPaymentData>("Payment").PackageBuyCounts["starter"]);
        }

        [Fact]
        public void AnInGamePriceIsChargedInCoins()
        {
            StartProject();
            var boosterPack = Find("booster_pack");
            Assert.Equal(2500m, Payments.GetProductInfo(boosterPack).localizedPrice);
            Inventory.Process(Score(ScoreType.Coin, 1000));

            Payments.BuyPackage(boosterPack);
            Assert.Equal(1000, Coins);
            Assert.Equal(0, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));

            Inventory.Process(Score(ScoreType.Coin, 2000));
            Payments.BuyPackage(boosterPack);
            Assert.Equal(3000 - 2500 + 100, Coins);
            Assert.Equal(3, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            Assert.Equal(0, Payments.GetTotalPayment());
        }
    }
}
