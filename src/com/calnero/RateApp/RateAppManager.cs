using System.Collections.Generic;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.RateApp
{
    /// <summary>
    /// Asks the player to rate the game once they have earned enough points with the handler's
    /// trigger actions. The first ask follows the handler's trigger rule; every later one its
    /// cooldown rule (points again, and the cooldown passed since the last ask). An ask shows the
    /// "do you like it" popup and, on yes, the "rate us" popup whose yes opens the store; once the
    /// player went to the store nobody asks again. The progress is kept across restarts.
    /// </summary>
    public class RateAppManager : BaseManager<RateAppManager>
    {
        private const string PrefsKey = "RateApp";

        private class State
        {
            public int Points;
            public int AskCount;
            public int LastAskTime;
            public bool RedirectedToStore;
            public Dictionary<string, int> ActionCounts = new Dictionary<string, int>();
            public Dictionary<string, int> LastTraceTimes = new Dictionary<string, int>();
        }

        [Inject] private IRateAppHandler _handler;

        private State _state;

        protected override bool IsUseAssetLoader => false;

        public bool IsActivatedOnce => Progress.AskCount > 0;

        public bool IsActiveAndEnabled => IsReady() && !Progress.RedirectedToStore;

        private State Progress => _state ?? (_state = JsonConvert.DeserializeObject<State>(PlayerPrefs.GetString(PrefsKey, "{}")));

        /// <summary>
        /// Counts one trace of the action; with trigger, asks right away if the rule is met.
        /// </summary>
        public void TraceTriggerAction(string actionName, bool trigger)
        {
            if (!IsActiveAndEnabled)
            {
                return;
            }

            var action = GetTriggerData().Actions.Find(a => a.Name == actionName);
            if (action == null)
            {
                return;
            }

            var now = _handler.GetServerTimeInSec();
            if (Progress.LastTraceTimes.TryGetValue(actionName, out var lastTime) && now - lastTime < action.Cooldown)
            {
                return;
            }

            Progress.LastTraceTimes[actionName] = now;
            Progress.ActionCounts.TryGetValue(actionName, out var count);
            count++;
            if (count >= action.Threshold)
            {
                count = 0;
                Progress.Points++;
            }

            Progress.ActionCounts[actionName] = count;
            Save();

            if (trigger)
            {
                RequestTrigger(false);
            }
        }

        /// <summary>
        /// Asks when the rule is met; force asks regardless (cheat).
        /// </summary>
        public void RequestTrigger(bool force)
        {
            if (!IsReady() || (!force && (!IsActiveAndEnabled || !IsRuleMet())))
            {
                return;
            }

            Progress.Points = 0;
            Progress.AskCount++;
            Progress.LastAskTime = _handler.GetServerTimeInSec();
            Save();

            _handler.ShowLikeConfirmationPopup(() => _handler.ShowRateConfirmationPopup(RedirectedToStore, null), null);
        }

        /// <summary>
        /// Opens the store page; the player is not asked again.
        /// </summary>
        public void RedirectedToStore()
        {
            Progress.RedirectedToStore = true;
            Save();
            _handler.RedirectToStorePage();
        }

        private RateAppTriggerData GetTriggerData()
        {
            return Progress.AskCount == 0 ? _handler.GetTriggerParameters(0) : _handler.GetCooldownParameters(Progress.AskCount);
        }

        private bool IsRuleMet()
        {
            var data = GetTriggerData();
            var cooldownPassed = !(data is RateAppCooldownData cooldownData) || _handler.GetServerTimeInSec() - Progress.LastAskTime >= cooldownData.Cooldown;
            return cooldownPassed && Progress.Points >= data.AskPoint;
        }

        private void Save()
        {
            PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(Progress));
        }
    }
}
