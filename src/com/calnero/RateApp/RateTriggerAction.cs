namespace com.calnero.RateApp
{
    /// <summary>
    /// A player action that earns rate points: every Threshold traces of it give one point, and a
    /// trace within Cooldown seconds of the last counted one is ignored.
    /// </summary>
    public class RateTriggerAction
    {
        public readonly string Name;
        public readonly int Threshold;
        public readonly int Cooldown;

        public RateTriggerAction(string name, int threshold, int cooldown)
        {
            Name = name;
            Threshold = threshold;
            Cooldown = cooldown;
        }
    }
}
