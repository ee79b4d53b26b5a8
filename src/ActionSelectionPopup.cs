/*
 * Debug popup that picks what the next board action does. Each public handler writes one
 * DebugActionMode value into the shared DebugManager.Instance.actionMode field and then calls
 * CloseButtonClick, so the mode is already set when the popup goes away. The popup keeps no state
 * of its own: whatever later reads actionMode decides what the mode does, and picking a new button
 * simply overwrites the previous mode. The show and hide animation overrides make the popup appear
 * and disappear without any tween.
 */
using System;
using DG.Tweening;
using FluxCore;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActionSelectionPopup : BasePopup
{
    /// <summary>
    /// Empty override: no animation plays and the callback passed in is not called here.
    /// </summary>
    public override void PlayShowAnimation(Action callback = null)
    {
    }

    /// <summary>
    /// Runs the callback at once, inside this call, so the code that hides the popup carries on
    /// without waiting for a tween.
    /// </summary>
    public override void PlayHideAnimation(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Writes the mode first and closes second. Every handler below keeps this same two-step order
    /// and differs only in the enum value it writes. EraseAll here and EraseDrop in the next
    /// handler are separate modes.
    /// </summary>
    public void EraseButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.EraseAll;
        CloseButtonClick();
    }

    public void EraseDropButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.EraseDrop;
        CloseButtonClick();
    }

    public void SwapButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Swap;
        CloseButtonClick();
    }


    /// <summary>
    /// Hammer and RainbowHammer are distinct enum values. Each button maps to exactly one mode, so
    /// adding a tool means adding a handler and its enum value.
    /// </summary>
    public void HammerButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Hammer;
        CloseButtonClick();
    }


    public void RainbowHammerButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.RainbowHammer;
        CloseButtonClick();
    }


    public void PlaneButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Plane;
        CloseButtonClick();
    }

    /// <summary>
    /// The two firework handlers differ only in the H or V variant of the mode.
    /// </summary>
    public void FireworkHButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.FireworkH;
        CloseButtonClick();
    }

    public void FireworkVButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.FireworkV;
        CloseButtonClick();
    }

    public void BombButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Bomb;
        CloseButtonClick();
    }

    public void RainbowButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Rainbow;
        CloseButtonClick();
    }

    public void RandomDropButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.RandomDrop;
        CloseButtonClick();
    }

    public void ObstacleButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Obstacle;
        CloseButtonClick();
    }

    public void IceCubeButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.IceCube;
        CloseButtonClick();
    }

    public void ChainButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Chain;
        CloseButtonClick();
    }

    public void CoconutButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Coconut;
        CloseButtonClick();
    }

    public void StoneButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Stone;
        CloseButtonClick();
    }

    public void BarrelButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Barrel;
        CloseButtonClick();
    }

    public void BreadsterDoubleButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.BreadsterDouble;
        CloseButtonClick();
    }

    public void BreadsterSingleButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.BreadsterSingle;
        CloseButtonClick();
    }

    public void HoneyButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Honey;
        CloseButtonClick();
    }

    public void AlmondButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Almond;
        CloseButtonClick();
    }

    public void CandleButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Candle;
        CloseButtonClick();
    }

    public void IceCreamButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.IceCream;
        CloseButtonClick();
    }

    /// <summary>
    /// The four wall handlers each select one side: left, right, bottom or up.
    /// </summary>
    public void WallLeftButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.WallLeft;
        CloseButtonClick();
    }

    public void WallRightButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.WallRight;
        CloseButtonClick();
    }

    public void WallBottomButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.WallBottom;
        CloseButtonClick();
    }

    public void WallUpButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.WallUp;
        CloseButtonClick();
    }

    public void JamButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Jam;
        CloseButtonClick();
    }

    public void CarpetButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Carpet;
        CloseButtonClick();
    }
    
    public void GarlandButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.Garland;
        CloseButtonClick();
    }

    public void BlackBoxButtonClick()
    {
        DebugManager.Instance.actionMode = DebugActionMode.BlackBox;
        CloseButtonClick();
    }
    
    /// <summary>
    /// Hides the popup by type through the static PopupManager.Hide call. All of the mode handlers
    /// above end by calling this, and the close button can call it directly without changing
    /// actionMode.
    /// </summary>
    public void CloseButtonClick()
    {
        PopupManager.Hide<ActionSelectionPopup>();
    }
}
