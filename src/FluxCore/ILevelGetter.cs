namespace FluxCore
{
    /// <summary>
    /// Gives the framework the player's current level (added to inventory logs).
    /// </summary>
    public interface ILevelGetter
    {
        int GetLevel();
    }
}
