/*
 * Temporarily changes how sprite hierarchies render. ChangeAllLayerNames moves the SpriteRenderers
 * on a transform and its active descendants to one sorting layer and returns their previous layer
 * names, which ApplyPreviousLayers puts back. IncreaseAllSortingOrders shifts the same renderers'
 * sorting orders by an amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortingLayerUtils
{
	public static Dictionary<SpriteRenderer, string> ChangeAllLayerNames(Transform t, string name)
	{
        Dictionary<SpriteRenderer, string> previousLayerNamesDict = new Dictionary<SpriteRenderer, string>();
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();

		if (sr != null)
		{
            previousLayerNamesDict.Add(sr, sr.sortingLayerName);
			sr.sortingLayerName = name;
		}

		SpriteRenderer[] renderers = t.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer renderer in renderers)
		{
            // GetComponentsInChildren also returns the root's own renderer, and this check keeps
            // it from being added twice, which Dictionary.Add would reject.
            if (previousLayerNamesDict.ContainsKey(renderer)) {
                continue;
            }
            previousLayerNamesDict.Add(renderer, renderer.sortingLayerName);
			renderer.sortingLayerName = name;
		}

        return previousLayerNamesDict;
	}

    public static void ApplyPreviousLayers(Dictionary<SpriteRenderer, string> previousLayers) {
        foreach (SpriteRenderer sr in previousLayers.Keys) {
            sr.sortingLayerName = previousLayers[sr];
        }
    }

	/// <summary>
	/// Example: with amount 10, an order of 3 becomes 13; a negative amount lowers orders.
	/// </summary>
	public static void IncreaseAllSortingOrders(Transform t, int amount)
	{
        SpriteRenderer sr = t.GetComponent<SpriteRenderer>();

        if (sr != null)
        {
            sr.sortingOrder = sr.sortingOrder + amount;
        }

        SpriteRenderer[] renderers = t.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
        {
            // Skips the root's renderer, already shifted above, so it is not shifted twice.
            if (renderer == sr) {
                continue;
            }
            renderer.sortingOrder = renderer.sortingOrder + amount;
        }
	}
}
