/*
 * Editor context-menu tool that spawns a grid of prefab copies under this object.
 */
using UnityEngine;

public class LocatorTiler : MonoBehaviour
{
    public int CountX;
    public int CountZ;
    public float OffsetX;
    public float OffsetZ;
    public GameObject Prefab;
    public string NamePrefix;


    /// <summary>
    /// Makes CountX by CountZ instances, each shifted by x*OffsetX and z*OffsetZ from where it
    /// spawns and named with a counter that starts at 1; for 2 by 3, names run from prefix1 to
    /// prefix6 with z changing fastest.
    /// </summary>
    [ContextMenu("Tile!")]
    public void Tile()
    {
        int id = 0;

        for (int x = 0; x < CountX; x++)
        {
            for (int z = 0; z < CountZ; z++)
            {
                ++id;

                var instance = Object.Instantiate(Prefab, transform);
                instance.transform.position += new Vector3(x * OffsetX, 0, z * OffsetZ);
                instance.name = NamePrefix + id;
            }
        }
    }
}
