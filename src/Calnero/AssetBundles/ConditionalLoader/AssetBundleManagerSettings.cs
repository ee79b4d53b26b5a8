using System;

namespace Calnero.AssetBundles.ConditionalLoader
{
    [Serializable]
    public class AssetBundleManagerSettings
    {
        /// <summary>
        /// Variant of the resolution-dependent bundles ("hd"/"sd"): folder
        /// "&lt;bundle&gt;.&lt;suffix&gt;" is used when there is one.
        /// </summary>
        public string AssetResolutionSuffix { get; set; }
    }
}
