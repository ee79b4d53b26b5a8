using UnityEngine;

public class TorrerenGameObjectExtensions
{
    /// <summary>
    /// Bounds enclosing every enabled collider on the object and its children; at the object's
    /// position when it has none.
    /// </summary>
    public static Bounds GetMaxBoundsByCollider(GameObject gameObject)
    {
        var colliders = gameObject.GetComponentsInChildren<Collider>();
        var found = false;
        var bounds = new Bounds(gameObject.transform.position, Vector3.zero);
        foreach (var collider in colliders)
        {
            if (!collider.enabled)
            {
                continue;
            }

            if (!found)
            {
                bounds = collider.bounds;
                found = true;
            }
            else
            {
                bounds.Encapsulate(collider.bounds);
            }
        }

        return bounds;
    }
}
