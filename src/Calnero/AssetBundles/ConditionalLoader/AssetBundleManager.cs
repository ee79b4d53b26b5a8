/*
 * Bundle loading runs through one shared table of entries keyed by bundle name. GetAssetBundle
 * creates or reuses an entry, starts the Open coroutine for a new one and either queues the
 * caller's callback or calls it at once. Start uses the same path to open the start-up bundles one
 * after another, firing the status signal on each state change. LoadAsset and ReleaseBundle also
 * work on these entries, so the lock owners and the shared flag decide when an entry is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Opens the game's asset bundles: folders under &lt;game&gt;/AssetBundles/ (no download
    /// server, so nothing is downloaded). The optional list AssetBundles/bundles.json
    /// ({"bundles":[{"name":..,"level":..}]}) names bundles to have open at start: once the level
    /// provider is ready, every listed bundle whose level is at most the player's level is opened,
    /// with the status signal reporting the progress, and the manager is ready. Other bundles open
    /// on first request. A bundle asked for with a lock owner is unloaded when its last owner
    /// releases it (unless it was also asked for without one).
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        public class StatusInfo
        {
            public AssetBundleManagerState State { get; set; }
            public int ExpectedDownloadSize { get; set; }
            public int RealDownloadedFileSize { get; set; }
            public int BundleCount { get; set; }
            public int LoadedBundleCount { get; set; }

            /// <summary>
            /// Share of the start done, 0..1.
            /// </summary>
            public float GetTotalProgress()
            {
                // Done reports full progress even when BundleCount is zero.
                if (State == AssetBundleManagerState.Done)
                {
                    return 1f;
                }

                // For example, 3 of 4 bundles loaded gives 0.75; with no bundles listed the share
                // stays 0 until Done.
                return BundleCount == 0 ? 0f : (float)LoadedBundleCount / BundleCount;
            }
        }

        private class BundleListEntry
        {
            public string name;
            public int level;
        }

        private class BundleList
        {
            public List<BundleListEntry> bundles = new List<BundleListEntry>();
        }

        /// <summary>
        /// One per bundle name: Loading is true from the open's start until the file request ends,
        /// and Waiting holds the callbacks that arrived meanwhile.
        /// </summary>
        private class OpenBundle
        {
            public AssetBundle Bundle;
            public bool Loading;
            public bool Shared;
            public readonly HashSet<string> Owners = new HashSet<string>();
            public readonly List<Action<AssetBundle>> Waiting = new List<Action<AssetBundle>>();
        }

        [Inject] private AssetBundleManagerSettings _settings;
        [Inject] private ILevelProvider _levelProvider;
        [Inject] private AssetBundleManagerStatusSignal _statusSignal;
        [Inject] private DownloadConfirmFactory _downloadConfirmFactory;

        private readonly StatusInfo _status = new StatusInfo();
        /// <summary>
        /// Keyed by bundle name; an entry stays after a failed open with a null Bundle, and the
        /// next request replaces it.
        /// </summary>
        private readonly Dictionary<string, OpenBundle> _bundles = new Dictionary<string, OpenBundle>();

        private static string BundleRoot => Path.Combine(Application.dataPath, "AssetBundles");

        public bool IsReady()
        {
            return _status.State == AssetBundleManagerState.Done;
        }

        public IEnumerator WaitForActivation()
        {
            while (!IsReady())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Unity runs this as a coroutine, so each stage waits a frame at a time without blocking.
        /// </summary>
        private IEnumerator Start()
        {
            SetState(AssetBundleManagerState.Initializing);
            while (!_levelProvider.IsReady())
            {
                yield return null;
            }

            var level = _levelProvider.GetLevel();
            var listFile = Path.Combine(BundleRoot, "bundles.json");
            // A missing list file gives an empty list, so nothing is opened and the state goes
            // straight to Done once confirmed.
            var list = File.Exists(listFile) ? JsonConvert.DeserializeObject<BundleList>(File.ReadAllText(listFile)) : new BundleList();
            // Only entries at or below the player's level are kept: at level 5, entries of level 3
            // and 7 leave just the first.
            var info = new DownloadInfo { Bundles = list.bundles.Where(b => b.level <= level).Select(b => b.name).ToList() };
            _status.ExpectedDownloadSize = info.ExpectedDownloadSize;
            _status.BundleCount = info.Bundles.Count;

            // Stays null until the confirm callback answers, which may happen at once or frames
            // later.
            bool? confirmed = null;
            _downloadConfirmFactory.Create(info).Confirm(answer => confirmed = answer);
            while (confirmed == null)
            {
                yield return null;
            }

            // A declined confirm leaves the state at Error, so IsReady stays false.
            if (confirmed == false)
            {
                LogManager.sendLogErrorEvent("Bundle download declined", FluxCore.LogPriority.High, nameof(AssetBundleManager));
                SetState(AssetBundleManagerState.Error);
                yield break;
            }

            SetState(AssetBundleManagerState.Loading);
            // Bundles open one at a time, each waited on through its callback; they are asked for
            // without a lock owner, so ReleaseBundle never unloads them.
            foreach (var name in info.Bundles)
            {
                AssetBundle opened = null;
                var done = false;
                GetAssetBundle(name, bundle =>
                {
                    opened = bundle;
                    done = true;
                });
                while (!done)
                {
                    yield return null;
                }

                // A bundle that fails to open stops the start; the rest of the list is not tried.
                if (opened == null)
                {
                    SetState(AssetBundleManagerState.Error);
                    yield break;
                }

                _status.LoadedBundleCount++;
                // Fired again so listeners see the new LoadedBundleCount.
                SetState(AssetBundleManagerState.Loading);
            }

            SetState(AssetBundleManagerState.Done);
        }

        /// <summary>
        /// Opens the bundle (once) and hands it to onLoaded; null when there is no such bundle.
        /// </summary>
        public void GetAssetBundle(string bundleName, Action<AssetBundle> onLoaded, string lockOwner = null)
        {
            OpenBundle open;
            // A fresh open starts when the name is unknown, or when an earlier open has finished
            // with no bundle, so a failed bundle is retried.
            if (!_bundles.TryGetValue(bundleName, out open) || (!open.Loading && open.Bundle == null))
            {
                _bundles[bundleName] = open = new OpenBundle { Loading = true };
                StartCoroutine(Open(bundleName, open));
            }

            // Requests without an owner mark the bundle shared; a shared bundle is never unloaded
            // here.
            if (lockOwner == null)
            {
                open.Shared = true;
            }
            else
            {
                open.Owners.Add(lockOwner);
            }

            // While the file is still loading the callback is queued; otherwise it runs before
            // this method returns.
            if (open.Loading)
            {
                open.Waiting.Add(onLoaded);
            }
            else
            {
                onLoaded(open.Bundle);
            }
        }

        /// <summary>
        /// Loads one asset of the bundle; onLoaded gets null when the bundle or asset is missing.
        /// </summary>
        public void LoadAsset<T>(string bundleName, string assetName, Action<T> onLoaded) where T : Object
        {
            // No lock owner is passed, so a bundle reached this way becomes shared.
            GetAssetBundle(bundleName, bundle =>
            {
                if (bundle == null)
                {
                    onLoaded(null);
                    return;
                }

                // The asset is cast with "as", so an asset of another type also arrives as null.
                bundle.LoadAssetAsync<T>(assetName).completed += request => onLoaded(((AssetBundleRequest)request).asset as T);
            });
        }

        /// <summary>
        /// The owner no longer needs the bundle.
        /// </summary>
        public void ReleaseBundle(string bundleName, string lockOwner)
        {
            OpenBundle open;
            // An unknown bundle or an owner that never asked for it leaves everything unchanged.
            if (!_bundles.TryGetValue(bundleName, out open) || !open.Owners.Remove(lockOwner))
            {
                return;
            }

            // Nothing is unloaded while other owners remain, the bundle is shared, or its open is
            // still running.
            if (open.Owners.Count == 0 && !open.Shared && !open.Loading)
            {
                if (open.Bundle != null)
                {
                    // Unload(false) frees the bundle but keeps assets already loaded from it.
                    open.Bundle.Unload(false);
                }

                _bundles.Remove(bundleName);
            }
        }

        private IEnumerator Open(string bundleName, OpenBundle open)
        {
            var folder = Path.Combine(BundleRoot, bundleName);
            var suffix = _settings != null ? _settings.AssetResolutionSuffix : null;
            // The suffixed variant is used only when a directory of that name exists; otherwise
            // the plain path is opened.
            if (!string.IsNullOrEmpty(suffix) && Directory.Exists(folder + "." + suffix))
            {
                folder += "." + suffix;
            }

            var request = AssetBundle.LoadFromFileAsync(folder);
            yield return request;

            open.Bundle = request.assetBundle;
            // Loading is cleared before the callbacks run, so a callback that asks for the same
            // bundle again gets it at once instead of being queued.
            open.Loading = false;
            if (open.Bundle == null)
            {
                LogManager.sendLogErrorEvent("Asset bundle " + bundleName + " not found", FluxCore.LogPriority.High, nameof(AssetBundleManager));
            }

            foreach (var callback in open.Waiting.ToArray())
            {
                callback(open.Bundle);
            }

            // Emptied after the calls so the queued callbacks do not run twice.
            open.Waiting.Clear();
        }

        private void SetState(AssetBundleManagerState state)
        {
            _status.State = state;
            _statusSignal.Fire(_status);
        }
    }
}
