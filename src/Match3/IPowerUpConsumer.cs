namespace Match3
{
    /// <summary>
    /// Interface for interacting with an entity that consumes power-ups
    /// </summary>
    public interface IPowerUpConsumer
    {
        /// <summary>
        /// Method for clearing the target
        /// </summary>
        void Clear();
    }
}
