using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// JSON reading and writing (Newtonsoft), also of files under Application.persistentDataPath.
/// Writing can be switched off (full disk) for the installation, that is the current data folder.
/// </summary>
public static class JsonSupport
{
    private static string _writeDisabledFor;

    public static bool EnableWrite
    {
        get { return _writeDisabledFor != Application.persistentDataPath; }
        set { _writeDisabledFor = value ? null : Application.persistentDataPath; }
    }

    public static T LoadFromString<T>(string json)
    {
        return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }

    public static string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    /// <summary>Reads path (relative to persistentDataPath, with or without ".json"); a new, empty
    /// T when there is no such file (a device that never saved one, as the 1.2.0 save patch
    /// expects).</summary>
    public static T LoadFromPersistent<T>(string path)
    {
        var file = PersistentFile(path);
        if (!File.Exists(file))
        {
            file += ".json";
        }

        return File.Exists(file) ? LoadFromString<T>(File.ReadAllText(file)) : Activator.CreateInstance<T>();
    }

    /// <summary>
    /// Writes obj as JSON to path (relative to persistentDataPath) unless writing is off. When the
    /// disk is full a block of the DiskUtils buffer is given up and the write tried again. False
    /// when nothing was written.
    /// </summary>
    public static bool WriteToPersistent(string path, object obj)
    {
        if (!EnableWrite)
        {
            return false;
        }

        var file = PersistentFile(path);
        var json = Serialize(obj);
        while (true)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, json);
                return true;
            }
            catch (IOException e) when (DiskUtils.IsDiskFull(e) && DiskUtils.AllocatedBlockCount() > 0)
            {
                DiskUtils.FreeBlock();
                if (!EnableWrite)
                {
                    return false;
                }
            }
        }
    }

    private static string PersistentFile(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }
}
