// Stand-in for the TrashMan object pool (prime31): recycle bins per prefab over
// Instantiate/SetActive
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled instances of one prefab: despawned ones wait inactive under the TrashMan object.
/// </summary>
public class TrashManRecycleBin
{
    public GameObject prefab;
    public int instancesToPreallocate = 1;

    internal readonly Stack<GameObject> pooled = new Stack<GameObject>();

    /// <summary>
    /// Creates instancesToPreallocate pooled instances.
    /// </summary>
    public void initialize()
    {
        for (int i = 0; i < instancesToPreallocate; i++) pooled.Push(TrashMan.CreateInstance(this));
    }

    /// <summary>
    /// Forgets the pooled instances, destroying them if asked; instances in use stay managed.
    /// </summary>
    public void clearBin(bool shouldDestroyAllManagedObjects)
    {
        while (pooled.Count > 0)
        {
            var go = pooled.Pop();
            TrashMan.owner.Remove(go);
            if (shouldDestroyAllManagedObjects && go != null) Object.Destroy(go);
        }
    }

    internal GameObject Take()
    {
        while (pooled.Count > 0)
        {
            var go = pooled.Pop();
            // skip instances destroyed meanwhile (scene unloaded)
            if (go != null) return go;
            TrashMan.owner.Remove(go);
        }
        return TrashMan.CreateInstance(this);
    }
}

public class TrashMan : MonoBehaviour
{
    private static readonly List<TrashManRecycleBin> bins = new List<TrashManRecycleBin>();
    internal static readonly Dictionary<GameObject, TrashManRecycleBin> owner = new Dictionary<GameObject, TrashManRecycleBin>();
    private static TrashMan holder;

    private static Transform Holder
    {
        get
        {
            if (holder == null) holder = new GameObject("TrashMan").AddComponent<TrashMan>();
            return holder.transform;
        }
    }

    internal static GameObject CreateInstance(TrashManRecycleBin bin)
    {
        var go = Instantiate(bin.prefab, Holder);
        go.SetActive(false);
        owner[go] = bin;
        return go;
    }

    /// <summary>
    /// Adds a bin for its prefab and preallocates its instances.
    /// </summary>
    public static void manageRecycleBin(TrashManRecycleBin recycleBin)
    {
        if (recycleBin.prefab == null || recycleBinForGameObject(recycleBin.prefab) != null) return;
        bins.Add(recycleBin);
        recycleBin.initialize();
    }

    /// <summary>
    /// A pooled instance of go (a new one when none waits), active at position/rotation.
    /// </summary>
    public static GameObject spawn(GameObject go, Vector3? position = null, Quaternion? rotation = null)
    {
        var bin = recycleBinForGameObject(go);
        if (bin == null)
        {
            bin = new TrashManRecycleBin { prefab = go, instancesToPreallocate = 0 };
            bins.Add(bin);
        }
        var instance = bin.Take();
        instance.transform.SetParent(null);
        instance.transform.position = position ?? Vector3.zero;
        instance.transform.rotation = rotation ?? Quaternion.identity;
        instance.SetActive(true);
        return instance;
    }

    /// <summary>
    /// Deactivates a spawned instance and keeps it for the next spawn; other objects are destroyed.
    /// </summary>
    public static void despawn(GameObject go)
    {
        if (go == null) return;
        if (!owner.TryGetValue(go, out var bin)) { Destroy(go); return; }
        if (bin.pooled.Contains(go)) return;
        go.SetActive(false);
        go.transform.SetParent(Holder);
        bin.pooled.Push(go);
    }

    public static TrashManRecycleBin recycleBinForGameObject(GameObject go)
    {
        bins.RemoveAll(b => b.prefab == null);
        return bins.Find(b => b.prefab == go);
    }

    public static TrashManRecycleBin recycleBinForGameObjectName(string gameObjectName)
    {
        bins.RemoveAll(b => b.prefab == null);
        return bins.Find(b => b.prefab.name == gameObjectName);
    }
}
