using System;
using com.calnero.core.assetloader;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Reads collections from one asset bundle (the installer's "collections"): the asset
    /// "&lt;name&gt;.json" holds the collection's fields as JSON, read with Newtonsoft
    /// ([JsonProperty]/[JsonIgnore] apply) into a new instance of the collection class;
    /// OnAfterDeserialize then runs on every object read that has it.
    /// </summary>
    public class AssetLoader : IAssetLoader
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CallbackContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private readonly string _bundleName;
        private readonly AssetBundleManager _assetBundleManager;

        public AssetLoader(string bundleName, AssetBundleManager assetBundleManager)
        {
            _bundleName = bundleName;
            _assetBundleManager = assetBundleManager;
        }

        public bool IsReady()
        {
            return _assetBundleManager.IsReady();
        }

        public void Load<T>(string name, Action<T> onLoaded) where T : ScriptableObject
        {
            _assetBundleManager.LoadAsset<TextAsset>(_bundleName, name, text =>
            {
                if (text == null)
                {
                    LogManager.sendLogErrorEvent("Collection " + name + " not found in bundle " + _bundleName, FluxCore.LogPriority.High, nameof(AssetLoader), nameof(Load));
                    return;
                }

                var collection = ScriptableObject.CreateInstance<T>();
                collection.name = name;
                JsonConvert.PopulateObject(text.text, collection, Settings);
                onLoaded(collection);
            });
        }

        /// <summary>
        /// Runs ISerializationCallbackReceiver.OnAfterDeserialize on each object once its fields
        /// are read, as Unity does.
        /// </summary>
        private class CallbackContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnDeserializedCallbacks.Add((value, context) => ((ISerializationCallbackReceiver)value).OnAfterDeserialize());
                }

                return contract;
            }
        }
    }
}
