using System;
using System.Collections;

namespace com.calnero.utils
{
    /// <summary>
    /// One migration of saved data, run once by VersionUpdater when the data was last saved by a
    /// version older than PatchVersion. UpdateRoutine calls success only when the patch is done.
    /// </summary>
    public abstract class VersionPatchBase
    {
        public abstract Version PatchVersion { get; }

        public abstract IEnumerator UpdateRoutine(Action success);
    }
}
