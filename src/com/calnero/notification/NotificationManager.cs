using System.Collections;
using com.calnero.localization;
using com.calnero.managers;
using Device;
using UnityEngine;
using Zenject;

namespace com.calnero.notification
{
    /// <summary>
    /// Schedules the game's local notifications on the device, in the active language. A
    /// notification added again under the same id replaces the one scheduled before. With
    /// notifications switched off (kept across restarts) nothing is scheduled and the scheduled
    /// ones are cancelled.
    /// </summary>
    public class NotificationManager : BaseManager<NotificationManager>
    {
        private const string EnabledPrefsKey = "Notification.Enabled";

        [Inject] private LocalizationManager _localizationManager;

        protected override bool IsUseAssetLoader => false;

        public bool NotificationEnabled
        {
            get => PlayerPrefs.GetInt(EnabledPrefsKey, 1) == 1;
            set
            {
                PlayerPrefs.SetInt(EnabledPrefsKey, value ? 1 : 0);
                if (!value)
                {
                    LocalNotifications.CancelAll();
                }
            }
        }

        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _localizationManager.IsReady();
        }

        public void AddNotification(NotificationData data)
        {
            LocalNotifications.Cancel(data.Id);
            if (!NotificationEnabled)
            {
                return;
            }

            LocalNotifications.Schedule(data.Id, _localizationManager.GetLocalizedString(data.TitleText),
                _localizationManager.GetLocalizedString(data.BodyText), data.Delay);
        }

        public void EndNotification(int id)
        {
            LocalNotifications.Cancel(id);
        }
    }
}
