/*
 * Holds the item's visual controller; PreProcess finds it among the children, inactive ones
 * included, and then preprocesses it.
 */
using UnityEngine;

public class MapItemBase : MonoBehaviour
{
    [SerializeField] private MapItemVisualController _visualController;

    public MapItemVisualController VisualController => _visualController;

    public void PreProcess()
    {
        _visualController = gameObject.GetComponentInChildren<MapItemVisualController>(true);
        _visualController.PreProcess();
    }
}
