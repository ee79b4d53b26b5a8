/*
 * Checks the local notifications the game keeps on the device. Each test starts the game through
 * EconomyTest, drives one manager (lives, spin, payments, pausing, the notification switch) and
 * reads LocalNotifications.Scheduled through the Scheduled helper. That helper turns an entry's
 * fire time into whole seconds from now, so the asserted delays can be compared exactly.
 */
using System;
using System.Linq;
using Billing;
using com.calnero.notification;
using Device;
using FluxCore;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E20–E23: the local notifications the game keeps scheduled on the device.</summary>
    public class NotificationJobTests : EconomyTest
    {
        /// <summary>In how many seconds the notification of that id fires, and its title; null when none is scheduled.</summary>
        private static (int Seconds, string Title)? Scheduled(int id) =>
            LocalNotifications.Scheduled.SingleOrDefault(n => n.Id == id) is ScheduledNotification n
                ? ((int)Math.Round((n.FireTime - DateTime.UtcNow).TotalSeconds), n.Title) : ((int, string)?)null;

        [Fact]
        public void LivesFullIsSetForWhenTheLastLifeIsBackAndCancelledOnceLivesAreFull()
        {
            StartAt(2);
            Assert.Null(Scheduled(1001));
            Lives.SpendLife(2, 0);
            // Two lives short, at 1200 s each: 2 × 1200 = 2400 s until full.
            Assert.Equal((2400, "Lives are full!"), Scheduled(1001));
            // Refilling both lives cancels the pending 1001 entry.
            Lives.GainLife(2, 0);
            Assert.Null(Scheduled(1001));
        }

        [Fact]
        public void AnUnusedSpinIsRemindedAfterAnHourAndTheNextSpinAnnouncedWhenReady()
        {
            StartAt(5);
            // An unused spin at start has its reminder, id 1003, due in 3600 s.
            Assert.Equal((3600, "Don't forget your spin!"), Scheduled(1003));
            Assert.Null(Scheduled(1002));
            Get<SpinManager>().OnSpin();
            // After OnSpin the reminder goes away, and id 1002 fires when the next spin is ready,
            // 43200 s (12 h) later.
            Assert.Equal((43200, "Spin is ready!"), Scheduled(1002));
            Assert.Null(Scheduled(1003));
        }

        [Fact]
        public void ASpecialOfferIsRemindedAnHourBeforeItEndsUntilItIsBought()
        {
            StartAt(2);
            // 86400 − 3600 = 82800 s: an hour before an offer that ends a day from now.
            Assert.Equal((86400 - 3600, "Last hour!"), Scheduled(1004));
            var payments = Get<FluxPaymentManager>();
            // The purchase is marked paid first so that BuyPackage completes; the bought offer
            // then loses its reminder.
            BillingStore.MarkNextPurchasePaid("big_pack");
            payments.BuyPackage(payments.GetPackages().Find(p => p.referenceId == "big_pack"));
            Assert.Null(Scheduled(1004));
        }

        [Fact]
        public void LeavingTheGameSetsTheComeBackRemindersAgainUnlessNotificationsAreOff()
        {
            StartAt(2);
            // Each time the app goes to the background the 3- and 7-day reminders are set again.
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
            EngineLoop.Pause(true);
            Assert.Equal((3 * 86400, "We miss you!"), Scheduled(1));
            // 7 × 86400 = 604800 s; only the delay is checked for id 2.
            Assert.Equal(7 * 86400, Scheduled(2)?.Seconds);

            // Turning notifications off clears every entry at once. The switch survives Restart,
            // and a later pause schedules nothing.
            Get<NotificationManager>().NotificationEnabled = false;
            Assert.Empty(LocalNotifications.Scheduled);
            Restart();
            Assert.False(Get<NotificationManager>().NotificationEnabled);
            EngineLoop.Pause(true);
            Assert.Empty(LocalNotifications.Scheduled);
        }
    }
}
