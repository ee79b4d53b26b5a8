/*
 * Puts sprites from texture atlases onto SpriteRenderers, loading each atlas on demand from
 * Resources or from an asset bundle and unloading it once no renderer references it.
 * Initialization waits for the atlas index collection, then records the template names of
 * completed areas plus the active area. SetSprite works out which atlas holds a sprite. It serves
 * the sprite from an atlas that is already loaded, or else queues the request and starts the load.
 * When a load finishes, OnAtlasLoaded moves the atlas into the loaded list and the request queue
 * applies it to every renderer waiting for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public sealed class AtlasManager : com.calnero.managers.BaseManager<AtlasManager>
{
    [Inject]
    private Calnero.AssetBundles.ConditionalLoader.AssetBundleManager _assetBundleManager;

    [Inject]
    private ExtendedQuestManager _extendedQuestManager;

    [Inject]
    private AreaDataManager _areaDataManager;
    
    /// <summary>
    /// Renderers waiting for an atlas, keyed by renderer instance ID; it is created in
    /// InitializeManager, so it is null until initialization runs.
    /// </summary>
    private SpriteRequestQueue _requestQueue = null;

    private AtlasIndexCollection _atlasIndexCollection = null;

    private List<AtlasInfo> _loadedAtlases = new List<AtlasInfo>();

    /// <summary>
    /// An atlas sits here from the start of its load until OnAtlasLoaded moves it to
    /// _loadedAtlases; CheckAndStartAtlasLoading checks this list so the same group/path pair is
    /// not loaded twice at once.
    /// </summary>
    private List<AtlasInfo> _loadingAtlases = new List<AtlasInfo>();

    /// <summary>
    /// Caches names built by GetBundleName under the key "atlasGroup/atlasPath", so each pair is
    /// split and lowercased only once.
    /// </summary>
    private Dictionary<string, string> _bundleNameLookUp = new Dictionary<string, string>();

    /// <summary>
    /// FillAtlasPath matches the first segment of a sprite path against these template names to
    /// choose the atlas group.
    /// </summary>
    private List<string> _unlockedAreas;

    protected override bool IsPersistent => false;

    protected override bool CanInitialize()
    {
        // The asset bundle manager is needed to read the atlas index, and the quest manager
        // supplies the completed and active areas.
        return base.CanInitialize() && _assetBundleManager.IsReady() && _extendedQuestManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        _requestQueue = new SpriteRequestQueue(this);

        bool isGroupIndexLoaded = false;

        // The index arrives through a callback, so the coroutine polls the flag below; every atlas
        // name lookup depends on this collection.
        _assetBundleManager.LoadAsset<AtlasIndexCollection>("atlasindexcollection", "AtlasIndexCollection.asset", (collection) =>
        {
            if (collection == null)
            {
                LogManager.sendLogErrorEvent("Cannot read atlas index cache", FluxCore.LogPriority.High);
                return;
            }

            this._atlasIndexCollection = collection;
            isGroupIndexLoaded = true;
        });

        yield return new WaitUntil(() => isGroupIndexLoaded);

        // The active area ID is appended to the completed ones, so completed {1, 2} with active 3
        // yields the template names of areas 1, 2 and 3.
        _unlockedAreas = _extendedQuestManager.CompletedAreas.Concat(new List<int>() { _extendedQuestManager.ActiveAreaId})
            .Select((id) => _areaDataManager.GetAreaById(id))
            .Select((area) => area.templateName).ToList();


        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {

    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {

    }

    /// <summary>
    /// Calls made before the manager is ready are replayed once IsReady turns true. The SpritePath
    /// object is filled in place, so the caller's atlasGroup and atlasPath are overwritten.
    /// </summary>
    public void SetSprite(SpriteRenderer renderer, SpritePath spritePath)
    {
        if (!IsReady())
        {
            this.WaitUntilWithCallback(() => this.IsReady(), () => SetSprite(renderer, spritePath));
            return;
        }

        if (renderer == null)
        {
            return;
        }

        FillAtlasPath(ref spritePath);

        if (string.IsNullOrEmpty(spritePath.atlasPath))
        {
            UnityEngine.Debug.LogError($"Index not found for : group = {spritePath.atlasGroup} sprite = {spritePath.spritePath}");
            return;
        }

        // A hit needs a loaded atlas whose group and path match; otherwise the request waits for a
        // load.
        Sprite newSprite = GetFromCache(spritePath);

        if (newSprite != null)
        {
            var atlasInfo = GetAtlasInfo(spritePath);

            // The renderer is registered so that ReleaseReference can later count it and unload
            // the atlas when the count drops to zero.
            atlasInfo.AddReferences(renderer);
            
            // A sliced renderer's size is saved before the sprite changes and written back
            // afterwards, so the swap keeps its current dimensions.
            Vector2 originalSpriteSize = Vector2.one;

            if (renderer.drawMode == SpriteDrawMode.Sliced)
            {
                originalSpriteSize = renderer.size;
            }

            renderer.sharedMaterial = atlasInfo.atlasMaterial;
            renderer.sprite = newSprite;

            if (renderer.drawMode == SpriteDrawMode.Sliced)
            {
                renderer.size = originalSpriteSize;
            }

            return;
        }

        // Requests are keyed by renderer, so a second request for the same renderer before the
        // load ends replaces the first.
        _requestQueue.Add(new SpriteRequest()
        {
            renderer = renderer,
            spritePath = spritePath
        });

        CheckAndStartAtlasLoading(spritePath);
    }

    void OnAtlasLoaded(AtlasInfo atlasInfo)
    {
        // The handler is detached first, so the same atlas cannot complete twice through it. The
        // atlas joins _loadedAtlases before Consume runs, because Consume finds it again through
        // GetAtlasInfo.
        atlasInfo.OnLoadingComplete -= OnAtlasLoaded;

        _loadedAtlases.Add(atlasInfo);

        _loadingAtlases.Remove(atlasInfo);

        _requestQueue.Consume(atlasInfo);
    }

    public int GetLoadingAtlasCount()
    {
        return _loadingAtlases.Count;
    }

    private void CheckAndStartAtlasLoading(SpritePath spritePath)
    {
        // If the same atlas is already loading, the request just waits in the queue for that load.
        foreach (var loadingAtlas in _loadingAtlases)
        {
            if (loadingAtlas.atlasGroup == spritePath.atlasGroup &&
                loadingAtlas.atlasPath == spritePath.atlasPath)
            {
                return;
            }
        }

        var source = _atlasIndexCollection.GetAtlasLoadSource(spritePath);

        var atlasInfo = new AtlasInfo()
        {
            source = source,
            atlasGroup = spritePath.atlasGroup,
            atlasPath = spritePath.atlasPath
        };

        _loadingAtlases.Add(atlasInfo);

        // A Resources load runs synchronously inside StartLoading, so the handler is attached
        // before the call, and OnAtlasLoaded runs before this method returns.
        if (atlasInfo.source == AtlasLoadSource.Resources)
        {
            atlasInfo.OnLoadingComplete += OnAtlasLoaded;
            atlasInfo.StartLoading();
        }
        else if (atlasInfo.source == AtlasLoadSource.AssetBundles)
        {
            // For bundles, the sprites load asynchronously, and the material is loaded from the
            // same bundle under the name atlasPath + "_SpriteDefault".
            var bundleName = GetBundleName(spritePath);
            _assetBundleManager.GetAssetBundle(bundleName, (bundle) =>
            {
                if (bundle == null)
                {
                    LogManager.sendLogErrorEvent("Atlas bundle is null " + bundleName, FluxCore.LogPriority.High, nameof(AtlasManager), nameof(CheckAndStartAtlasLoading));
                    return;
                }

                bundle.LoadAllAssetsAsync<Sprite>().completed += (request) =>
                {
                    var loadedAssets = (request as AssetBundleRequest).allAssets;
                    atlasInfo.SetAtlasSprites(loadedAssets.Cast<Sprite>().ToArray());
                    atlasInfo.atlasMaterial = bundle.LoadAsset<Material>(spritePath.atlasPath + "_SpriteDefault");
                    OnAtlasLoaded(atlasInfo);
                };

            }, nameof(CheckAndStartAtlasLoading));
        }
    }

    void ReleaseAtlas(AtlasInfo atlasInfo)
    {
        // Called only from ReleaseReference, and only for an atlas whose reference list has become
        // empty.
        _loadedAtlases.Remove(atlasInfo);
        atlasInfo.Release();
    }
    /// <summary>
    /// Keeps the first two underscore-separated parts of atlasPath. For example, group "MapAtlases"
    /// with atlasPath "Area_1_messy_2" gives "Area_1", and so the bundle name "mapatlases_area_1".
    /// </summary>
    private string GetBundleName(SpritePath spritePath)
    {
        
        string bundleName = null;

        string lookUpKey = spritePath.atlasGroup + "/" + spritePath.atlasPath;

        if (!_bundleNameLookUp.TryGetValue(lookUpKey, out bundleName))
        {
            string path = string.Join("_", spritePath.atlasPath.Split('_').Take(2).ToArray());
            bundleName = spritePath.atlasGroup.ToLowerInvariant() + "_" + path.ToLowerInvariant();
            _bundleNameLookUp[lookUpKey] = bundleName;
        }

        return bundleName;
    }

    /// <summary>
    /// When the sprite's area is locked, the "MapAtlasesMessy" group is tried first and
    /// "MapAtlases" is the fallback. When the area is unlocked, the caller's group is kept. For
    /// "area1/Area_1_messy_items/OldChairType1_2", the area checked is "area1".
    /// </summary>
    private void FillAtlasPath(ref SpritePath spritePath)
    {
        var areaTemplateName = spritePath.spritePath.Split('/')[0];

        if (!_unlockedAreas.Contains(areaTemplateName))
        {
            spritePath.atlasGroup = "MapAtlasesMessy";
            spritePath.atlasPath = _atlasIndexCollection.GetAtlasName(spritePath);

            if (string.IsNullOrEmpty(spritePath.atlasPath))
            {
                spritePath.atlasGroup = "MapAtlases";
                spritePath.atlasPath = _atlasIndexCollection.GetAtlasName(spritePath);
            }
        }
        else
        {
            spritePath.atlasPath = _atlasIndexCollection.GetAtlasName(spritePath);
        }
    }

    /// <summary>
    /// Returns the sprite from the first loaded atlas matching group and path; GetSprite then looks
    /// the name up by indexer.
    /// </summary>
    private Sprite GetFromCache(SpritePath spritePath)
    {
        foreach (var atlasInfo in _loadedAtlases)
        {
            if (atlasInfo.Includes(spritePath))
            {
                return atlasInfo.GetSprite(spritePath.spritePath);
            }
        }

        return null;
    }

    private AtlasInfo GetAtlasInfo(SpritePath spritePath)
    {
        foreach (var atlasInfo in _loadedAtlases)
        {
            if (atlasInfo.Includes(spritePath))
            {
                return atlasInfo;
            }
        }

        return null;
    }

    public void ReleaseReference(Component comp)
    {
        if (IsQuitting)
        {
            return;
        }
        
        // The sprite is cleared before the reference is dropped, so the renderer no longer points
        // into an atlas that may be unloaded below.
        if (comp is SpriteRenderer)
        {
            (comp as SpriteRenderer).sprite = null;
        }

        // Empty atlases are collected first and released afterwards, because ReleaseAtlas removes
        // entries from _loadedAtlases, and that list cannot change while it is being enumerated.
        var readyForUnload = new List<AtlasInfo>();

        foreach (var atlas in _loadedAtlases)
        {
            if (atlas.referenceList.Contains(comp.GetInstanceID()))
            {
                if (atlas.RemoveReferences(comp))
                {
                    readyForUnload.Add(atlas);
                }
            }
        }

        for (int i = readyForUnload.Count - 1; i >= 0; i--)
        {
            ReleaseAtlas(readyForUnload[i]);
        }
    }

    public class SpriteRequestQueue
    {
        private AtlasManager atlasManager;
        private Dictionary<int, SpriteRequest> requestList = new Dictionary<int, SpriteRequest>();

        public SpriteRequestQueue(AtlasManager atlasManager)
        {
            this.atlasManager = atlasManager;
        }

        public void Add(SpriteRequest request)
        {
            requestList[request.renderer.GetInstanceID()] = request;
        }

        public void Consume(AtlasInfo atlasInfo)
        {
            var originalSpriteSize = Vector2.zero;

            // The keys are copied because matched and destroyed entries are removed during the
            // loop.
            var requestKeys = new List<int>(requestList.Keys);
            foreach (int key in requestKeys)
            {
                var request = requestList[key];

                // Renderers destroyed while waiting compare equal to null through Unity's object
                // check, and they are dropped.
                if (request.renderer == null)
                {
                    requestList.Remove(key);
                    continue;
                }

                if (request.IsAtlasMatches(atlasInfo))
                {
                    // The atlas is looked up in _loadedAtlases rather than taken from the
                    // parameter; after OnAtlasLoaded has added it, this lookup finds that same
                    // group/path entry.
                    var newAtlasInfo = atlasManager.GetAtlasInfo(request.spritePath);

                    newAtlasInfo.AddReferences(request.renderer);

                    if (request.renderer.drawMode == SpriteDrawMode.Sliced)
                    {
                        originalSpriteSize = request.renderer.size;
                    }

                    request.renderer.sharedMaterial = newAtlasInfo.atlasMaterial;
                    request.renderer.sprite = newAtlasInfo.GetSprite(request.spritePath.spritePath);

                    requestList.Remove(key);

                    if (request.renderer.drawMode == SpriteDrawMode.Sliced)
                    {
                        request.renderer.size = originalSpriteSize;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One atlas: where it loads from, its material, its sprites keyed by sprite path, and the
    /// instance IDs of the renderers using it.
    /// </summary>
    public class AtlasInfo
    {
        public Action<AtlasInfo> OnLoadingComplete;

        public AtlasLoadSource source;
        public string atlasGroup;
        public string atlasPath;
        public Material atlasMaterial;
        public List<int> referenceList = new List<int>();
        public Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public AtlasInfo()
        {

        }

        /// <summary>
        /// Unloads the texture behind the first stored sprite, then clears the sprites and
        /// references; with no sprites stored, it does nothing.
        /// </summary>
        public void Release()
        {
            if (sprites.Count > 0)
            {
                var spritelist = new List<string>(sprites.Keys);
                var first = sprites[spritelist[0]];

                if (first != null)
                {
                    UnityEngine.Resources.UnloadAsset(first.texture);
                }

                sprites.Clear();
                referenceList.Clear();
            }
        }

        public Sprite GetSprite(string name)
        {
            // Uses the dictionary indexer, so an unknown name throws KeyNotFoundException.
            return sprites[name];
        }

        public bool Includes(SpritePath spritePath)
        {
            return atlasGroup == spritePath.atlasGroup && atlasPath == spritePath.atlasPath;
        }

        public void SetAtlasSprites(Sprite[] loadedSprites)
        {
            foreach (var sprite in loadedSprites)
            {
                // Sprite names use '-' where sprite paths use '/', so "area1-Items-Chair" is
                // stored as "area1/Items/Chair"; a later sprite with the same key overwrites an
                // earlier one.
                sprites[sprite.name.Replace("-", "/")] = sprite;
            }
        }

        public void StartLoading()
        {
            if (source == AtlasLoadSource.Resources)
            {
                // The Resources path is group/atlasPath with ".png" removed, e.g. "MapAtlases" and
                // "Area_1.png" give "MapAtlases/Area_1". Other sources do nothing here and never
                // raise OnLoadingComplete.
                var loadedSprites = UnityEngine.Resources.LoadAll<Sprite>(atlasGroup + '/' + atlasPath.Replace(".png", string.Empty));
                SetAtlasSprites(loadedSprites);

                OnLoadingComplete?.Invoke(this);
            }
        }

        public void AddReferences(Component comp)
        {
            var instanceId = comp.GetInstanceID();

            if (!referenceList.Contains(instanceId))
            {
                referenceList.Add(instanceId);
            }
        }

        /// <summary>
        /// Returns true whenever the list ends up empty, including when the component was never
        /// registered and the list was already empty.
        /// </summary>
        public bool RemoveReferences(Component comp)
        {
            var instanceId = comp.GetInstanceID();

            if (referenceList.Contains(instanceId))
            {
                referenceList.Remove(instanceId);
            }

            return referenceList.Count == 0;
        }
    }

    public class SpriteRequest
    {
        public SpriteRenderer renderer;
        public SpritePath spritePath;

        public bool IsAtlasMatches(AtlasInfo atlasInfo)
        {
            return atlasInfo.atlasGroup == spritePath.atlasGroup && atlasInfo.atlasPath == spritePath.atlasPath;
        }
    }

    /// <summary>
    /// atlasGroup and atlasPath are filled by FillAtlasPath. spritePath gives both the area (its
    /// first segment) and the sprite key.
    /// </summary>
    public class SpritePath
    {
        public string atlasGroup;
        public string atlasPath;
        public string spritePath;
    }
}
