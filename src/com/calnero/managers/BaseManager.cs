using System;
using System.Collections;
using System.Collections.Generic;
using Calnero.AssetBundles.ConditionalLoader;
using com.calnero.core.assetloader;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace com.calnero.managers
{
    /// <summary>
    /// Base of the game's managers. Once awake it waits until CanInitialize() holds (by default:
    /// the collection loader is ready, when the manager uses it), then runs InitializeManager(),
    /// which calls SetManagerReady() when its data is in. Subclasses override Awake only by calling
    /// base.Awake().
    /// </summary>
    public abstract class BaseManager<T> : SingletonComponent<T> where T : MonoBehaviour
    {
        /// <summary>
        /// Subscribers added through the base AddDelegate.
        /// </summary>
        protected readonly List<ISubscriber> Subscribers = new List<ISubscriber>();

        private DiContainer _container;
        private IAssetLoader _assetLoader;
        private AssetBundleManager _assetBundleManager;
        private readonly List<string> _bundleLocks = new List<string>();
        private bool _isReady;
        private int _waitingAssetCount;

        /// <summary>
        /// False: the manager belongs to the scene it is made in and goes with it; true: it is kept
        /// across scene loads.
        /// </summary>
        protected virtual bool IsPersistent => true;

        /// <summary>
        /// Whether the manager reads collections, so initialization waits for the collection
        /// loader.
        /// </summary>
        protected virtual bool IsUseAssetLoader => true;

        /// <summary>
        /// Set once the application is quitting: teardown order is undefined from then on.
        /// </summary>
        protected bool IsQuitting { get; private set; }

        public static bool IsManagerActiveAndReady()
        {
            var manager = ExistingInstance as BaseManager<T>;
            return manager != null && manager.isActiveAndEnabled && manager.IsReady();
        }

        /// <summary>
        /// Waits until the manager exists and is ready, then calls onReady.
        /// </summary>
        public static IEnumerator WaitForActivation(Action onReady = null)
        {
            while (!IsManagerActiveAndReady())
            {
                yield return null;
            }

            onReady?.Invoke();
        }

        [Inject]
        private void InjectContainer(DiContainer container)
        {
            _container = container;
        }

        protected virtual void Awake()
        {
            if (transform.parent == null)
            {
                if (IsPersistent)
                {
                    DontDestroyOnLoad(gameObject);
                }
                else if (gameObject.scene.name == "DontDestroyOnLoad")
                {
                    SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
                }
            }

            StartCoroutine(Initialize());
        }

        private IEnumerator Initialize()
        {
            while (!CanInitialize())
            {
                yield return null;
            }

            yield return StartCoroutine(InitializeManager());
        }

        protected virtual bool CanInitialize()
        {
            return !IsUseAssetLoader || (AssetLoader != null && AssetLoader.IsReady());
        }

        /// <summary>
        /// Loads what the manager needs and calls SetManagerReady(); a manager with nothing to load
        /// is ready at once.
        /// </summary>
        protected virtual IEnumerator InitializeManager()
        {
            SetManagerReady();
            yield break;
        }

        protected void SetManagerReady()
        {
            _isReady = true;
        }

        public bool IsReady()
        {
            return _isReady;
        }

        /// <summary>
        /// Base subscriber list; managers with their own events override both methods.
        /// </summary>
        public virtual void AddDelegate(ISubscriber subscriber)
        {
            if (subscriber != null && !Subscribers.Contains(subscriber))
            {
                Subscribers.Add(subscriber);
            }
        }

        public virtual void RemoveDelegate(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>Reads the named collection through the "collections" loader; the manager waits
        /// for it (IsWaitingAnyAsset) until onLoaded has run. The returned routine ends when this
        /// read is done.</summary>
        protected IEnumerator ReadCollection<TCollection>(string path, Action<TCollection> onLoaded) where TCollection : ScriptableObject
        {
            var done = false;
            _waitingAssetCount++;
            AssetLoader.Load<TCollection>(path, collection =>
            {
                try
                {
                    onLoaded?.Invoke(collection);
                }
                finally
                {
                    _waitingAssetCount--;
                    done = true;
                }
            });
            return new WaitUntil(() => done);
        }

        /// <summary>
        /// Opens a bundle held for lockOwner until this manager is destroyed.
        /// </summary>
        protected void GetAssetBundleLocked(string bundleName, string lockOwner, Action<AssetBundle> onLoaded)
        {
            _waitingAssetCount++;
            _bundleLocks.Add(bundleName + "\n" + lockOwner);
            BundleManager.GetAssetBundle(bundleName, bundle =>
            {
                try
                {
                    onLoaded?.Invoke(bundle);
                }
                finally
                {
                    _waitingAssetCount--;
                }
            }, lockOwner);
        }

        protected void LoadAsset<TAsset>(string bundleName, string assetName, Action<TAsset> onLoaded) where TAsset : Object
        {
            _waitingAssetCount++;
            BundleManager.LoadAsset<TAsset>(bundleName, assetName, asset =>
            {
                try
                {
                    onLoaded?.Invoke(asset);
                }
                finally
                {
                    _waitingAssetCount--;
                }
            });
        }

        protected bool IsWaitingAnyAsset()
        {
            return _waitingAssetCount > 0;
        }

        protected IEnumerator WaitForAssets()
        {
            return new WaitWhile(IsWaitingAnyAsset);
        }

        /// <summary>
        /// Reads the manager's saved data from DataManager.
        /// </summary>
        protected virtual void LoadFluxData()
        {
            LogManager.sendLogWarningEvent(typeof(T).Name + " keeps no saved data to load", LogPriority.Standard, typeof(T).Name, nameof(LoadFluxData));
        }

        /// <summary>
        /// Hands the manager's data to DataManager; isImmediate sends it to the server at once.
        /// </summary>
        protected virtual void SaveFluxData(bool isImmediate)
        {
            LogManager.sendLogWarningEvent(typeof(T).Name + " keeps no saved data to save", LogPriority.Standard, typeof(T).Name, nameof(SaveFluxData));
        }

        public void Save()
        {
            SaveFluxData(false);
        }

        protected virtual void OnApplicationQuit()
        {
            IsQuitting = true;
        }

        protected virtual void OnDestroy()
        {
            if (_assetBundleManager != null)
            {
                foreach (var bundleLock in _bundleLocks)
                {
                    var parts = bundleLock.Split('\n');
                    _assetBundleManager.ReleaseBundle(parts[0], parts[1]);
                }
            }

            _bundleLocks.Clear();
            Subscribers.Clear();
        }

        private IAssetLoader AssetLoader
        {
            get
            {
                if (_assetLoader == null && _container != null)
                {
                    _assetLoader = (IAssetLoader)_container.Resolve(typeof(IAssetLoader));
                }

                return _assetLoader;
            }
        }

        private AssetBundleManager BundleManager
        {
            get
            {
                if (_assetBundleManager == null && _container != null)
                {
                    _assetBundleManager = (AssetBundleManager)_container.Resolve(typeof(AssetBundleManager));
                }

                return _assetBundleManager;
            }
        }
    }
}
