using System;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Asks whether a download may go ahead; answer(true) lets it.
    /// </summary>
    public interface IDownloadConfirm
    {
        void Confirm(Action<bool> answer);
    }
}
