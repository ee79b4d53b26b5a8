/*
 * Slides a dialog speaker's background image in and out from the side and scales it to mark it
 * active or idle. Fill loads the sprite and records the resting x. Enter and Exit tween between
 * that x and a point 300 units to one side, and Activate and Deactivate scale to 1 or 0.8.
 * isEntered changes only when the slide tweens finish.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerBackground : BaseDialogElement
{
    public Image image;
    private float positionX;
    private bool isActive;
    private bool isEntered;
    private bool isFilled;
    private string activeSpriteName = string.Empty;

    public void Fill(string spriteName)
    {
        positionX = transform.position.x;
        
        // Swapping to another sprite while shown slides the old one out first, then loads the new
        // one and slides back in; otherwise the sprite changes in place.
        if (activeSpriteName != string.Empty && activeSpriteName != spriteName && isEntered)
        {
            Exit(() =>
            {
                image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
                isFilled = true;
                activeSpriteName = spriteName;
                Enter();
            });
        }
        else
        {
            image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
            isFilled = true;
            activeSpriteName = spriteName;
        }
    }

    public void Hide()
    {
        isActive = false;
        isFilled = false;
        positionX = transform.position.x;
        activeSpriteName = string.Empty;
        Exit();
    }

    public override void Activate()
    {
        if (!isFilled)
            return;
        
        if (!isEntered)
            Enter();

        if (isActive)
            return;
        
        image.transform.DOScale(1, 0.3f).OnComplete(() => { isActive = true; });
    }

    public override void Deactivate()
    {
        // A filled but hidden background is brought in and marked active so the shrink below still
        // runs.
        if (!isEntered && isFilled)
        {
            Enter();
            isActive = true;
        }

        if (!isActive)
            return;
        
        image.transform.DOScale(0.8f, 0.3f).OnComplete(() => { isActive = false; });
    }

    public override void Enter(Action callback = null)
    {
        if (isEntered)
            return;
        
        gameObject.SetActive(true);
        // A side whose numeric value exceeds 15 starts 300 units right of the rest x and the
        // others 300 units left; for example, a rest x of 100 gives 400 or -200.
        image.transform.SetPositionX((int) side > 15 ? 300 + positionX : -300 + positionX);
        image.transform.DOMoveX(positionX, 0.3f).OnComplete(() =>
        {
            isEntered = true;
        });
    }

    public override void Exit(Action callback = null)
    {
        if (!isEntered)
        {
            image.transform.DOKill();
            gameObject.SetActive(false);
            return;
        }
        
        image.transform.DOMoveX((int) side > 15 ? 300 + positionX : -300 + positionX, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            image.transform.SetPositionX(positionX);
            
            isEntered = false;
            callback?.Invoke();
        });
    }
}
