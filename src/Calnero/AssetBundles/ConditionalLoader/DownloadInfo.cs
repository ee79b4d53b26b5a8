using System.Collections.Generic;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// What the manager is about to fetch: the bundles and their size in bytes.
    /// </summary>
    public class DownloadInfo
    {
        public List<string> Bundles = new List<string>();
        public int ExpectedDownloadSize;
    }
}
