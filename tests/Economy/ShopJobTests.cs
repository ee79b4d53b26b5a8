/*
 * Drives the economy screens through their buttons, then checks coins, boosters, store prices and
 * payment records after each step. Each test starts a session at a level and opens a popup by
 * pressing a HUD or popup control. It then asserts on texts read from the display and on the
 * inventory. The nested Watcher joins the payment manager's subscribers so it can sample the
 * screen in the middle of a purchase, and Texts gathers label texts by object name under one
 * display path. Restart checks what must survive a new session.
 */
using System;
using System.Linq;
using Billing;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Economy
{
    /// <summary>E1, E2, E3, E5: the booster shop, booster unlocks, the bank and the special offer, from their buttons.</summary>
    public class ShopJobTests : EconomyTest
    {
        /// <summary>Sees the bank while the store purchase runs (it is told before the bank, which subscribed later).</summary>
        private class Watcher : IPaymentSubscriber
        {
            /// <summary>
            /// Must be set before a purchase starts, because both callbacks call it.
            /// </summary>
            public Func<bool> Check;
            /// <summary>
            /// Stays null until a payment callback runs, so asserting it true also proves that a
            /// callback came.
            /// </summary>
            public bool? Seen;
            public void OnPaymentSuccess(Package package) => Seen = Check();
            public void OnPaymentFailed(Package package, bool isUserCanceled) => Seen = Check();
        }

        /// <summary>
        /// Returns the text of each Text component named name under the object Display.Find(under)
        /// gives, in the order GetComponentsInChildren yields them, or an empty array if none
        /// match.
        /// </summary>
        private static string[] Texts(string under, string name) =>
            Display.Find(under).GetComponentsInChildren<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();

        [Fact]
        public void TheBoosterShopSellsAPackForCoinsOrOpensTheBank()
        {
            StartAt(2);
            // Rainbow is unlocked by hand and 500 coins are given, so the first buy falls short of
            // the 900 price.
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
            Inventory.Process(Score(ScoreType.Coin, 500));
            Press("Hud/PlayButton");
            var enter = Opened<LevelEnterPopup>();
            enter.rainbowBoosterItem.OnButtonClick();
            var shop = Opened<BoosterShopPopup>();
            Assert.Equal(new[] { "Rainbow", "x3", "900" }, new[] { shop.popupTitle.text, shop.amountText.text, shop.priceText.text });
            // The coin strip over the shop.
            var strip = Object.FindObjectOfType<BoosterShopHud>();
            Assert.Equal("500", strip.Coin.text);

            // 500 coins against a price of 900: the buy opens the bank instead and charges
            // nothing.
            shop.BuyButtonClicked();
            Assert.NotNull(Opened<BankPopup>());
            Assert.Equal(500, Coins);
            Press("BankPopup/CloseButton");
            // At 1500 coins, the strip follows the inventory while the shop stays open.
            Inventory.Process(Score(ScoreType.Coin, 1000));
            Assert.Equal("1500", strip.Coin.text);

            // 1500 - 900 leaves 600, and the pack of three Rainbow boosters is added.
            shop.BuyButtonClicked();
            Assert.Equal(600, Coins);
            Assert.Equal(3, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            // The cast needs the extra payload to be stored as exactly a Dictionary<string,
            // object>.
            var extras = (System.Collections.Generic.Dictionary<string, object>)Actions.Last(a => a.Id == 100011).Data["extra"];
            Assert.Equal(new object[] { 2, 5 }, new[] { extras["level"], extras["life"] });
            // The strip slides away with the shop; the level entry counts the new boosters up.
            EngineLoop.RunSeconds(1.5f);
            Assert.False(Popups.IsOpen<BoosterShopPopup>());
            // Unity's overloaded == reports a destroyed component as null, so this proves the
            // strip was destroyed, which Assert.Null would not detect.
            Assert.True(strip == null);
            Assert.Equal("3", enter.rainbowBoosterItem.boosterCountText.text);
        }

        [Fact]
        public void ABoosterUnlocksAtItsLevelWithOneFreeAndItsClaimPopupGivesAPackOnce()
        {
            // The start that activates the level's quest checks no boosters; the next one does.
            StartAt(6);
            Restart();
            Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Booster, (int)BoosterType.Rainbow));
            // One free Rainbow booster, and no claim popup at this start.
            Assert.Equal(1, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            Assert.False(Popups.IsOpen<BoosterClaimPopup>());

            // The committed level moves on by one, so the next start shows the claim popup.
            Get<MockScoreManager>().IncreaseAndCommitLevel();
            Restart();
            var claim = Opened<BoosterClaimPopup>();
            Assert.Equal("x3", claim.amountText.text);
            claim.ClaimButtonClick();
            EngineLoop.Frame();
            // 1 free plus the pack of 3 gives 4, once a frame has applied the claim.
            Assert.Equal(4, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            Assert.Contains(Actions, a => a.Id == 100017);
            Assert.NotNull(GameObject.Find("UIBoosterTween(Clone)"));
            // Marking the claim tutorial complete keeps the popup from coming back, as the next
            // restart checks.
            Assert.True(Get<com.calnero.puzzlecafe.TutorialManager>().IsTutorialComplete(TutorialDataType.BoosterRainbowClaim));
            Restart();
            Assert.False(Popups.IsOpen<BoosterClaimPopup>());
        }

        [Fact]
        public void ASpecialOfferCountsDownOnTheHudOutlastsARestartAndEndsWhenBought()
        {
            StartAt(2);
            var offers = Get<SpecialOfferManager>();
            Assert.Equal("big_pack", offers.GetActiveSpecialOffer().PaymentPackage.referenceId);
            EngineLoop.RunSeconds(2);
            // The countdown starts from 24 hours, so after 2 seconds it reads 23:59:58 or
            // thereabouts, hence the prefix check.
            Assert.StartsWith("23:59:5", Display.Find("Hud/SpecialOfferCountdownUi").GetComponent<Text>().text);

            // After a restart the same offer runs on (its countdown waits while the game is closed).
            Restart();
            // A restart builds new services, so the manager is fetched again.
            offers = Get<SpecialOfferManager>();
            Assert.Equal(1, offers.GetActiveSpecialOffer().Id);
            // 86400 seconds less those already run: the upper bound proves that at least two
            // seconds were counted, and the range allows for frame timing.
            Assert.InRange(offers.GetActiveOfferTimeLeft(), 86390, 86398);
            Press("Hud/SpecialOfferButton");
            Opened<SpecialOfferPopup>();
            Assert.Equal("$14.99", Display.Find("SpecialOfferPopup/NewPrice").GetComponent<Text>().text);
            // The price before the 50% off, in the device's currency format.
            Assert.EndsWith("29.98", Display.Find("SpecialOfferPopup/OldPrice").GetComponent<Text>().text);

            // Without this mark the store fails the purchase, as the unpaid bank purchase below
            // shows.
            BillingStore.MarkNextPurchasePaid("big_pack");
            Press("SpecialOfferPopup/BuyButton");
            Assert.Equal(10000, Coins);
            // Buying ends the offer at once and removes the HUD button, and the ended offer stays
            // ended after a restart.
            Assert.False(offers.HaveActiveOffer());
            Assert.Null(Display.Find("Hud/SpecialOfferButton"));
            Restart();
            Assert.False(Get<SpecialOfferManager>().HaveActiveOffer());
        }

        [Fact]
        public void TheBankShowsTheStorePackagesAndAPaidBundleIsGrantedWithItsArt()
        {
            StartAt(2);
            var watcher = new Watcher();
            // Registered here so that Check runs inside the payment callback, before the bank
            // handles the result.
            Get<FluxPaymentManager>().AddDelegate(watcher);
            Press("Hud/CoinButton");
            Opened<BankPopup>();
            // Half a second for the bank's package layouts to fill in.
            EngineLoop.RunSeconds(0.5f);

            // The starter pack and one pack, and four coin packages, at the store's prices, with their badges.
            Assert.Equal(new[] { "Starter Pack", "Booster Pack" }, Texts("SpecialPackageLayout", "NameLabel"));
            // The starter pack is priced in store currency, the booster pack in coins.
            Assert.Equal(new[] { "$1.99", "2500" }, Texts("SpecialPackageLayout", "PriceLabel"));
            Assert.Equal(new[] { "$1.99", "$9.99", "$19.99", "$49.99" }, Texts("BankPackageLayout", "PriceLabel"));
            Assert.Equal(new[] { "x2", "x2", "x2" }, Texts("SpecialPackageOrangePrefab(Clone)", "ItemAmount"));
            Assert.All(new[] { "BadgeSale", "BadgeMostPopular", "BadgeBestPrice" }, badge => Assert.NotNull(Display.Find(badge)));
            // The HUD shows only the coins meanwhile.
            Assert.Null(Display.Find("Hud/LifeArea"));
            Assert.NotNull(Display.Find("Hud/CoinButton"));

            BillingStore.MarkNextPurchasePaid("starter");
            var buy = Display.Find("SpecialPackageOrangePrefab(Clone)/BuyButton").GetComponent<Button>();
            // While the purchase runs, the loading panel must be on screen and the buy button
            // disabled.
            watcher.Check = () => Display.Find("LoadingPanel(Clone)") != null && !buy.enabled;
            Press("SpecialPackageOrangePrefab(Clone)/BuyButton");
            Assert.True(watcher.Seen);
            // The starter pack gives 2000 coins and two of each of the three boosters checked
            // next.
            Assert.Equal(2000, Coins);
            Assert.All(new[] { BoosterType.BombAndFirework, BoosterType.DoublePlanes, BoosterType.Rainbow },
                booster => Assert.Equal(2, Inventory.GetValue(ExchangeType.Booster, booster)));
            Assert.Equal("starter_pack", Opened<PaymentSuccessPopup>().GetComponentsInChildren<Image>().Single(i => i.name == "PackageImage").sprite.name);
            // Once the payment finishes, the button is enabled again and the loading panel is
            // gone.
            Assert.True(buy.enabled);
            Assert.Null(Display.Find("LoadingPanel(Clone)"));
            // 199 for the $1.99 starter pack, so the total is kept in cents.
            Assert.Equal(199, Get<FluxPaymentManager>().GetTotalPayment());
            // Buy counts are kept per package id in the saved payment data.
            Assert.Equal(1, Get<DataManager>().GetFluxData<FluxPaymentData>("Payment").PackageBuyCounts["starter"]);

            // An unpaid purchase tells the player so, and gives nothing.
            Press("PaymentSuccessPopup/OkButton");
            // No purchase is marked paid this time, so this coin package's purchase fails.
            Press("BankPackagePrefab(Clone)#2/BuyButton");
            Assert.NotNull(Opened<PaymentFailPopup>());
            Assert.Equal(2000, Coins);
            // Still 199: a failed payment adds nothing to the total.
            Assert.Equal(199, Get<FluxPaymentManager>().GetTotalPayment());

            // Closed, the HUD shows all again.
            Popups.Hide<PaymentFailPopup>();
            // One frame for the fail popup to go before the bank's close button is pressed; the
            // second that follows lets the HUD bring back its life area.
            EngineLoop.Frame();
            Press("BankPopup/CloseButton");
            EngineLoop.RunSeconds(1);
            Assert.NotNull(Display.Find("Hud/LifeArea"));
        }
    }
}
