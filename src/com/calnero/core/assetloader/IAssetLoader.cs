using System;
using UnityEngine;

namespace com.calnero.core.assetloader
{
    /// <summary>
    /// Reads named data assets (collections) into ScriptableObjects.
    /// </summary>
    public interface IAssetLoader
    {
        bool IsReady();

        /// <summary>
        /// Reads the asset called name; onLoaded gets it once read (not called when there is no
        /// such asset).
        /// </summary>
        void Load<T>(string name, Action<T> onLoaded) where T : ScriptableObject;
    }
}
