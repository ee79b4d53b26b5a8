/*
 * Provides a public OnHudReady method that does nothing when called.
 */
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class OnHudReadyAnimationEventListener : MonoBehaviour
{
    public void OnHudReady()
    {    
    }
}
