/*
 * Passes the win-animation-finished call from the bulbs object on to the serialized SpinPopup.
 */
using FluxCore.Core.Managers.ExchangeManager;
using FluxCore.Core.Surrogates;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

public class SpinBulbs : MonoBehaviour
{
    [SerializeField] private SpinPopup SpinPopup;

    public void OnWinAnimationFinish()
    {
        SpinPopup.OnWinAnimationFinish();
    }
}
