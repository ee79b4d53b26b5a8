/*
 * One skin variant of an item: PreProcess collects all ItemVisualBase under it, inactive ones
 * included, and the two methods apply either an animated appear or disappear or a direct state
 * change to each, joined into one promise.
 */
using RSG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapItemSkinComponent : MonoBehaviour
{
    [SerializeField] private List<ItemVisualBase> _visualList = new();

    public List<ItemVisualBase> GetVisualList()
    {
        return _visualList;
    }

    public IPromise AppearDisappear(SetItemVisualState command)
    {
        var promiseList = new List<IPromise>();
        for (var i = 0; i < _visualList.Count; i++)
        {
            // Only Visible and Invisible add promises; any other state adds none.
            if (command.data.visualState == MapItemVisualStates.Visible)
            {
                // Each visual receives its position in the list.
                promiseList.Add(_visualList[i].Appear(i));
                continue;
            }
            if (command.data.visualState == MapItemVisualStates.Invisible)
            {
                promiseList.Add(_visualList[i].Disappear(i));
                continue;
            }
        }
        return Promise.All(promiseList);
    }

    public IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        // Showing activates the object first; hiding does not deactivate it.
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
