using System.Collections.Generic;

namespace com.calnero.RateApp
{
    /// <summary>
    /// The rule for the first ask: the actions that earn points and the points needed.
    /// </summary>
    public class RateAppTriggerData
    {
        public readonly List<RateTriggerAction> Actions;
        public readonly int AskPoint;

        public RateAppTriggerData(List<RateTriggerAction> actions, int askPoint)
        {
            Actions = actions;
            AskPoint = askPoint;
        }
    }
}
