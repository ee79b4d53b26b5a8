/*
 * Editor-side component that finds this object's NavMeshSurface and assigns its baked NavMeshData.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;

public class NavMeshLocator : MonoBehaviour
{
    [SerializeField]
    private string NavMeshDataPath;
    [SerializeField, ReadOnly]
    private NavMeshSurface NavMeshSurface;
    [SerializeField, ReadOnly]
    private NavMeshData NavMeshData;


    [Button("Validate")]
    private void OnValidate()
    {
        if (NavMeshSurface == null)
        {
            NavMeshSurface = GetComponent<NavMeshSurface>();
        }

        if (NavMeshData == null)
        {
            LocateNavMeshData();
        }

        NavMeshSurface.navMeshData = NavMeshData;
    }


    [Button("Locate")]
    private void LocateNavMeshData()
    {

    }
}
