using System;
using System.Collections;
using System.Linq;
using com.calnero.utils;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

/// <summary>
/// At start: asks for a forced update when the backend's "minimumVersion" setting is newer than
/// the installed version; otherwise runs, oldest first, each version patch newer than the version
/// that last ran and not newer than the installed one, once. A failed patch stops the run until the
/// next start.
/// </summary>
public class VersionUpdater : MonoBehaviour
{
    private const string VersionPrefsKey = "VersionUpdater.Version";
    private const string MinimumVersionSetting = "minimumVersion";

    [Inject] private IVersionUpdaterSettings _settings;
    [Inject] private FluxManager _fluxManager;
    [Inject] private DataManager _dataManager;

    private IEnumerator Start()
    {
        yield return new WaitUntil(() => _fluxManager.IsReady() && _dataManager.IsReady());

        var installed = _settings.InstalledVersion;
        if (Version.TryParse(_fluxManager.getSettings(MinimumVersionSetting, string.Empty), out var minimum) && installed < minimum)
        {
            _settings.OnForceUpdate();
            yield break;
        }

        Version.TryParse(PlayerPrefs.GetString(VersionPrefsKey, string.Empty), out var updated);
        var patches = _settings.VersionPatches
            .Where(p => (updated == null || p.PatchVersion > updated) && p.PatchVersion <= installed)
            .OrderBy(p => p.PatchVersion);

        foreach (var patch in patches)
        {
            var success = false;
            yield return StartCoroutine(patch.UpdateRoutine(() => success = true));
            if (!success)
            {
                _settings.OnUpdateFail();
                yield break;
            }

            PlayerPrefs.SetString(VersionPrefsKey, patch.PatchVersion.ToString());
        }

        PlayerPrefs.SetString(VersionPrefsKey, installed.ToString());
    }
}
