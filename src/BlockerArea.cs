/*
 * Slides a blocker image vertically into its resting position and back out with DOTween over half
 * a second, reporting through optional callbacks. The isEntered flag, set only when a tween
 * finishes, makes a repeated Enter, or an Exit while not entered, just run its callback at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockerArea : MonoBehaviour
{
    public Side side;
    private bool isEntered;
    private float positionY;

    public Image image;

    public void Enter(Action callback=null)
    {
        if (isEntered)
        {
            if(callback != null)
                callback();
            return;
        }

        positionY = transform.position.y;

        gameObject.SetActive(true);
        // Start point is 300 units off the recorded resting Y; e.g. resting at 200, a side value
        // of 15 or less starts at -100, any other at 500, then tweens to 200.
        image.transform.SetPositionY(((int)side <= 15 ? -1 : 1)*300 + positionY);

        image.transform.DOMoveY(positionY, .5f, false).OnComplete(() =>
        {
            isEntered = true;
            if (callback != null)
                callback();
        });
    }

    public void Exit(Action callback=null)
    {
        if (!isEntered)
        {
            gameObject.SetActive(false);
            if (callback != null)
                callback();

            return;
        }

        image.transform.DOMoveY(((int)side <= 15 ? -1 : 1) * 300 + positionY, .5f, false).OnComplete(() =>
        {
            gameObject.SetActive(false);
            // Puts the image back at rest while hidden, so the next Enter measures and offsets
            // from the right place.
            image.transform.SetPositionY(positionY);
            isEntered = false;
            if (callback != null)
                callback();
        });
    }
}
