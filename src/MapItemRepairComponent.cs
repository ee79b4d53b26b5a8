/*
 * One repair stage: PreProcess collects all ItemVisualBase under it, inactive ones included, and
 * SetVisualState applies a state to each, returning one promise for them all.
 */
using RSG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapItemRepairComponent : MonoBehaviour
{
    [SerializeField] private List<ItemVisualBase> _visualList = new();

    public List<ItemVisualBase> GetVisualList()
    {
        return _visualList;
    }

    public IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        // Showing activates the object first; hiding leaves it active and only changes the
        // visuals' state.
        if (visualState == MapItemVisualStates.Visible)
            gameObject.SetActive(true);

        var promiseList = new List<IPromise>();
        for (var i = 0; i < _visualList.Count; i++)
        {
            promiseList.Add(_visualList[i].SetVisualState(visualState, instant));
        }

        return Promise.All(promiseList);
    }

    public void PreProcess()
    {
        _visualList = gameObject.GetComponentsInChildren<ItemVisualBase>(true).ToList();
    }
}
