using System;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Lets every download go ahead without asking the player.
    /// </summary>
    public class DownloadConfirmAlways : IDownloadConfirm
    {
        public void Confirm(Action<bool> answer)
        {
            answer(true);
        }
    }
}
