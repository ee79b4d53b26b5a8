using System.Collections.Generic;

namespace FluxCore
{
    /// <summary>
    /// A receiver of what LogManager logs (e.g. a crash reporter).
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Called once when the logger is added.
        /// </summary>
        void Init();

        /// <summary>
        /// An action: data holds "itemId", "extra" (the caller's extras), "value", "description",
        /// "testGroup".
        /// </summary>
        void CustomLog(int actionId, Dictionary<string, object> data = null);
    }
}
