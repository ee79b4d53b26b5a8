using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Makes the confirmation asked for a download (bound by the installer to its
    /// IDownloadConfirm).
    /// </summary>
    public class DownloadConfirmFactory : Factory<DownloadInfo, IDownloadConfirm>
    {
    }
}
