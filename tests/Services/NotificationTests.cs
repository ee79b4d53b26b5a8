using System.Linq;
using com.calnero.notification;
using Device;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class NotificationTests : ServicesTest
    {
        [Fact]
        public void RescheduledReminderReplacesTheOldOneAndSwitchingOffIsKept()
        {
            Start();
            // Each time the app goes to the background the 3- and 7-day reminders are set again.
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
            EngineLoop.Pause(true);
            var scheduled = LocalNotifications.Scheduled;
            Assert.Equal(new[] { 1, 2 }, scheduled.Select(n => n.Id).OrderBy(id => id));
            Assert.Equal("We miss you!", scheduled.Single(n => n.Id == 1).Title);

            Get<NotificationManager>().NotificationEnabled = false;
            Assert.Empty(LocalNotifications.Scheduled);

            Start(restart: true);
            Assert.False(Get<NotificationManager>().NotificationEnabled);
            EngineLoop.Pause(true);
            Assert.Empty(LocalNotifications.Scheduled);
        }
    }
}
