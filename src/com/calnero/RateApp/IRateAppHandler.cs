using UnityEngine.Events;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The game's side of the rate prompt: its rules per ask (cooldownIndex counts the asks so
    /// far), its popups, the store page and the server time.
    /// </summary>
    public interface IRateAppHandler
    {
        RateAppTriggerData GetTriggerParameters(int cooldownIndex);
        RateAppCooldownData GetCooldownParameters(int cooldownIndex);
        void ShowLikeConfirmationPopup(UnityAction yesCallback, UnityAction noCallback);
        void ShowRateConfirmationPopup(UnityAction yesCallback, UnityAction noCallback);
        void RedirectToStorePage();
        int GetServerTimeInSec();
    }
}
