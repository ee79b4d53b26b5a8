/*
 * Spawns floating UI effects from Resources prefabs chosen by Type and places them under the
 * object named "MainCanvas". Each spawned effect then gets its text, travel and duration, or its
 * booster icon. The components animate and destroy themselves from their own Start. That Start
 * runs after these methods return, so the setup done here is in place before any tween begins.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FluxCore;

public class UITweenHelper : MonoBehaviour
{
    public enum Type
    {
        /// <summary>
        /// The explicit values make each member map to a fixed prefab in CreateUITweenGo.
        /// </summary>
        NotSkinnableItem = 0,
        SkinPurchase = 1,
        Booster = 2,
    }
    public TextTweenComponent CreateUITextTween(Type type, Vector3 position, string text, int yShift, float duration)
    {
        var unitTween = CreateUITweenGo(type);
        unitTween.transform.SetParent(GameObject.Find("MainCanvas").transform);
        // SetParent keeps the world scale by adjusting the local scale, so the local scale is
        // reset to 1 to take on the canvas scale. The position is assigned afterwards as a world
        // position.
        unitTween.transform.localScale = new Vector3(1, 1, 1);
        unitTween.transform.position = position;

        var component = unitTween.GetComponent<TextTweenComponent>();

        component.SetTween(text, yShift, duration);
        return component;
    }

    public void CreateSkinPurchaseTween(Type type, Vector3 position, string text, int yShift, float duration)
    {
        var unitTween = CreateUITweenGo(type);
        unitTween.transform.SetParent(GameObject.Find("MainCanvas").transform);
        unitTween.transform.localScale = new Vector3(1, 1, 1);
        unitTween.transform.position = position;

        var component = unitTween.GetComponent<TextTweenComponent>();

        component.SetTween(text, yShift, duration);

        // GetComponentInChildren also checks the root object, so this fades the first Image found
        // over the same duration as the text.
        var img = unitTween.GetComponentInChildren<Image>();
        var c = img.color;
        c.a = 0;
        img.DOColor(c, duration);
    }

    public void CreateBoosterTween(Match3.BoosterType boosterType, Vector3 position, int boosterAmount)
    {
        var unitTween = CreateUITweenGo(Type.Booster);
        unitTween.transform.SetParent(GameObject.Find("MainCanvas").transform);
        unitTween.transform.localScale = new Vector3(1, 1, 1);
        unitTween.transform.position = position;

        var component = unitTween.GetComponent<BoosterTweenComponent>();
        component.SetTween(boosterType);
    }
    
    /// <summary>
    /// A Type value not handled in the switch returns null.
    /// </summary>
    private GameObject CreateUITweenGo(Type type)
    {
        switch (type)
        {
            case Type.NotSkinnableItem:
                return Instantiate(Resources.Load(@"Prefabs/Tween/UINotSkinnableItemTextTween")) as GameObject;
            case Type.SkinPurchase:
                return Instantiate(Resources.Load(@"Prefabs/Tween/UISkinPurchaseTween")) as GameObject;
            case Type.Booster:
                return Instantiate(Resources.Load(@"Prefabs/Tween/UIBoosterTween")) as GameObject;
        }
        return null;
    }
}
