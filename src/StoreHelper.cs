using UnityEngine;

/// <summary>
/// Opens this app's page in the store, found by the app's identifier.
/// </summary>
public static class StoreHelper
{
    public static void OpenStoreLink()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
