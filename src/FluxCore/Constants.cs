namespace FluxCore
{
    public static class Constants
    {
        /// <summary>
        /// Monetization currencies; their numbers are the keys of the inventory's Score dictionary.
        /// </summary>
        public enum FluxMonetize
        {
            Gold = 1
        }
    }
}
