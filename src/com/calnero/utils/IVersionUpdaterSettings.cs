using System;
using System.Collections.Generic;

namespace com.calnero.utils
{
    public interface IVersionUpdaterSettings
    {
        Version InstalledVersion { get; }

        List<VersionPatchBase> VersionPatches { get; }

        /// <summary>
        /// Called when the installed version is older than the oldest version the backend accepts.
        /// </summary>
        void OnForceUpdate();

        /// <summary>
        /// Called when a version patch did not succeed; the remaining patches wait for the next
        /// start.
        /// </summary>
        void OnUpdateFail();
    }
}
