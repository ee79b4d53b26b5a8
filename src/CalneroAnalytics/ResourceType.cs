namespace CalneroAnalytics
{
    /// <summary>
    /// Score subtypes under the Resource spelling of the Score exchange type.
    /// </summary>
    public enum ResourceType
    {
        Coin = ScoreType.Coin,
    }
}
