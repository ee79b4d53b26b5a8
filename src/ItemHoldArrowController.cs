/*
 * Fades each image in partList to full opacity one after another, 0.15 seconds apiece, and
 * resolves the returned promise when the last fade ends. EndAnimation stops those tweens and
 * destroys this object.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using RSG;
using UnityEngine.UI;

public class ItemHoldArrowController : MonoBehaviour
{
    public List<Image> partList = new List<Image>();
    
    [ContextMenu("StartAnimation")]
    public IPromise StartAnimation()
    {
        var promise = new Promise();
        var tList = new List<Tweener>();
        for (int i = 0; i < partList.Count; i++)
        {
            // Each fade is only created here. It runs in list order because it is appended to the
            // sequence below, which then drives it.
            var t = partList[i].DOFade(1, 0.15f);
            tList.Add(t);
        }

        var seq = DOTween.Sequence();
        for (int i = 0; i < tList.Count; i++)
        {
            seq.Append(tList[i]);
        }

        seq.OnComplete(() => { promise.Resolve(); });

        return promise;
    }
    
    public void EndAnimation()
    {
        for (int i = 0; i < partList.Count; i++)
        {
            // Kills the tweens whose target is this image, which DOFade sets as its target.
            DOTween.Kill(partList[i]);
        }

        Destroy(this.gameObject);
    }
}
