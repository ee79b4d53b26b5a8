/*
 * Common base for dialog UI pieces placed on a Side: each subclass supplies animated Enter and
 * Exit with optional completion callbacks, plus Activate and Deactivate hooks.
 */
using System;
using UnityEngine;

public abstract class BaseDialogElement : MonoBehaviour
{
    public const string DialogFolderName = "Dialog/";
    public const string SpritesFolderName = "Dialog/Sprites/";
    public const string EmotionsFolderName = "Dialog/Emotions/";

    public Side side;
    
    public abstract void Enter(Action callback=null);
    public abstract void Exit(Action callback=null);

    public abstract void Activate();
    public abstract void Deactivate();
}
