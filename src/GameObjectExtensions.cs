using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains extension methods for Gameobjects and its components
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Sorting game object's children's hierarchy order
    /// according to depth in z axis
    /// </summary>
    public static void SortChildren(this GameObject o)
    {
        // GetComponentsInChildren includes the root itself and inactive objects, so the root is
        // removed before sorting.
        var children = o.GetComponentsInChildren<Transform>(true).ToList();
        children.Remove(o.transform);

        // Lower z comes first; SetSiblingIndex applies to each transform within its own parent, so
        // nested children are reordered among their siblings.
        children.Sort((c1, c2) => c1.position.z.CompareTo(c2.position.z));

        for (int i = 0; i < children.Count; ++i)
        {
            children[i].SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Travels the Transform hierarchy to find the child component with
    /// the provided name, returns Unity standard null value
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        // Checks direct children first, then searches depth-first; the first match found wins.
        Transform result = aParent.Find(aName);
        if (result != null)
        {
            return result;
        }

        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }
}
