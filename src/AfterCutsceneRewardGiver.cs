/*
 * Defers reward feedback until the HUD can show it. AddRewards commits each exchange to the
 * ExchangeManager at once and queues it. OnHudReady then starts a coroutine that waits Delay
 * seconds, plays the HUD coin animation for positive money rewards of subtype 1, submits every
 * queued exchange and empties the queue. Instance is set in Awake, so the last instance to awake
 * is the one the static field reaches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RSG;
using BabyFood.Scripts.Core.Data;
using BabyFood.Scripts.Core;
using com.calnero.managers.exchangeManager;
using Zenject;

public class AfterCutsceneRewardGiver : MonoBehaviour
{
    [Inject]
    private ExchangeManager _exchangeManger;

    [SerializeField]
    private HudController HudController;

    public static AfterCutsceneRewardGiver Instance;

    [SerializeField]
    private float Delay = 2f;

    /// <summary>
    /// Queue filled by AddRewards and drained only by GiveRewards. Rewards added during the delay
    /// are still included in the same pass.
    /// </summary>
    private List<ExchangeData> _rewards = new List<ExchangeData>();

    private void Awake()
    {
        Instance = this;
    }

    public void AddRewards(List<ExchangeData> rewards)
    {
        _exchangeManger.CommitExchanges(rewards);
        _rewards.AddRange(rewards);
    }

    public void OnHudReady()
    {
        StartCoroutine(GiveRewards());
    }


    /// <summary>
    /// With the default Delay of 2, rewards appear two seconds after OnHudReady. A reward of Money
    /// subtype 1 with value 500 plays the coin animation once before it is submitted. A value of 0
    /// or any other subtype is submitted silently.
    /// </summary>
    private IEnumerator GiveRewards()
    {
        yield return new WaitForSeconds(Delay);
        foreach (ExchangeData exchange in _rewards)
        {
            if (exchange.Type == ExchangeType.Money && exchange.SubType == 1 && exchange.Value > 0)
            {
                HudController.PlayCoinAnimation();
            }
            _exchangeManger.SubmitExchange(exchange);
        }
        _rewards.Clear();
    }

    [ContextMenu("AddRewards")]
    public void DebugAddRewards()
    {
        // Goes through the static Instance rather than this, so it needs an awakened instance in
        // the scene. It queues a single Money reward of subtype 1 with value 500.
        Instance.AddRewards(new List<ExchangeData>() { new ExchangeData(ExchangeType.Money,1,500)});
    }
}
