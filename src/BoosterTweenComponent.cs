/*
 * Flies a booster icon from where it was spawned to the "PlayButton" object, then destroys itself.
 * SetTween must run before Start, because Start relies on the target, button and animator that
 * SetTween looks up. The Y and X moves run in parallel with separate eases, so the icon follows a
 * curved path. The play button is disabled while the icon is in flight.
 */
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class BoosterTweenComponent : MonoBehaviour
{
    public Sprite hammer;
    public Sprite rainbowHammer;
    public Sprite rainbow;
    public Sprite bombAndFirework;
    public Sprite doublePlanes;


    public Image image;

    public Ease xEaseType = Ease.InSine;
    public Ease yEaseType = Ease.Linear;

    public float startInterval = 0.5f;
    public float easeTime = 0.75f;
    public float endInterval = 0.5f;

    private Match3.BoosterType boosterType;
    private Vector3 target;
    private Button playButton;
    private Animator playButtonAnimator;

    private void Start()
    {
        var rt = transform.GetComponent<RectTransform>();
        playButton.enabled = false;
        // The X move is inserted at startInterval, the same moment the Y move starts, so both
        // moves share easeTime. The total length is startInterval + easeTime + endInterval, which
        // is 1.75 s with the defaults.
        DOTween.Sequence()
            .PrependInterval(startInterval)
            .Append(rt.DOMoveY(target.y, easeTime).SetEase(yEaseType).OnComplete(() =>
            {
                // The play button is re-enabled and its "BoosterAdd" trigger is fired only when
                // the HUD holder reports a Hud.
                if (SceneResourceHolder.Instance.Hud != null)
                {
                    playButtonAnimator.SetTrigger("BoosterAdd");
                    playButton.enabled = true;
                }
            }))
            .Insert(startInterval, rt.DOMoveX(target.x, easeTime).SetEase(xEaseType))
            .AppendInterval(endInterval)
            .OnComplete(() => { Destroy(gameObject); });
    }

    public void SetTween(Match3.BoosterType boosterType)
    {
        this.boosterType = boosterType;
        // GameObject.Find returns null when no active object has this name, and the next line then
        // throws.
        var playButtonGo = GameObject.Find("PlayButton");
        target = playButtonGo.transform.position;
        playButtonAnimator = playButtonGo.GetComponent<Animator>();
        playButton = playButtonGo.GetComponent<Button>();
        // Booster types not listed here keep whatever sprite the prefab's Image already had.
        switch (boosterType)
        {
            case Match3.BoosterType.Hammer:
                image.sprite = hammer;
                break;
            case Match3.BoosterType.RainbowHammer:
                image.sprite = rainbowHammer;
                break;
            case Match3.BoosterType.Rainbow:
                image.sprite = rainbow;
                break;
            case Match3.BoosterType.DoublePlanes:
                image.sprite = doublePlanes;
                break;
            case Match3.BoosterType.BombAndFirework:
                image.sprite = bombAndFirework;
                break;
        }
    }
}
