/*
 * Gives the version updater the installed app version, the injected patch list, and a popup that
 * OnForceUpdate places under a Canvas found in the scene.
 */
using System;
using System.Collections.Generic;
using com.calnero.utils;
using UnityEngine;
using Zenject;

public class VersionUpdaterSettings : IVersionUpdaterSettings
{
    [Inject] private GameObject VersionUpdatePopup;
    [Inject] private List<VersionPatchBase> _versionPatches;

    public Version InstalledVersion => _installedVersion;

    /// <summary>
    /// System.Version needs at least major.minor, so 1.2.0 parses, while a one-part version string
    /// throws during construction.
    /// </summary>
    private readonly Version _installedVersion = new Version(Application.version);

    
    public List<VersionPatchBase> VersionPatches => _versionPatches;

    public void OnForceUpdate()
    {
        var canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        UnityEngine.Object.Instantiate(VersionUpdatePopup, canvas.transform);
    }

    public void OnUpdateFail()
    {
    }
}
