using UnityEngine;

/// <summary>
/// Facts written into Resources/BuildMetaInfo by the build (JSON with Unity's field rules).
/// </summary>
public class BuildMetaInfo
{
    private const string ResourcePath = "BuildMetaInfo";

    public string GeneratedVersion;

    /// <summary>
    /// Null when the build wrote no meta info.
    /// </summary>
    public static BuildMetaInfo LoadInfo()
    {
        var asset = Resources.Load<TextAsset>(ResourcePath);
        return asset == null ? null : JsonUtility.FromJson<BuildMetaInfo>(asset.text);
    }
}
