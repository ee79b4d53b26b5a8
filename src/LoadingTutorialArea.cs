/*
 * Sets one sprite on every Image under DropsRoot, including inactive ones, and collects the list
 * again on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTutorialArea : MonoBehaviour
{
    [SerializeField]
    Transform DropsRoot;

    List<Image> _drops;

    public void SetSprites(Sprite sprite)
    {
        _drops = new List<Image>(DropsRoot.GetComponentsInChildren<Image>(true));
        foreach (Image drop in _drops)
        {
            drop.sprite = sprite;
        }
    }
}
