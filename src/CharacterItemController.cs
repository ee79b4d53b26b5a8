/*
 * Turns the renderers of a character's held items on and off by list index. OnValidate hides them
 * all whenever the component is edited in the inspector.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class CharacterItemController : MonoBehaviour
{
    [SerializeField]
    [ReorderableList]
    private List<SkinnedMeshRenderer> Items;

    private void OnValidate()
    {
        HideAll();
    }

    public void ShowItem(int index)
    {
        var item = Items[index];
        item.enabled = true;
    }

    public void HideAll()
    {
        Items.ForEach(i => i.enabled = false);
    }
}
