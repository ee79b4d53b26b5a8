using System.Collections.Generic;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The rule for asking again: the actions that earn points, the points needed, and the seconds
    /// that must pass since the last ask.
    /// </summary>
    public class RateAppCooldownData : RateAppTriggerData
    {
        public readonly int Cooldown;

        public RateAppCooldownData(List<RateTriggerAction> actions, int askPoint, int cooldown) : base(actions, askPoint)
        {
            Cooldown = cooldown;
        }
    }
}
