/*
 * Decides when a returning player earns a coin reward and grants it. The time of the last check or
 * claim is kept in PlayerPrefs. IsRewardReady compares that time with server time against an
 * interval from configuration, and GiveReward restarts the clock and commits and submits a coin
 * exchange. When cheats are allowed and a PlayerPrefs flag is set, the interval comes from
 * PlayerPrefs and is counted in seconds.
 */
using System;
using System.Collections;
using com.calnero.localization;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using FluxCore;
using FluxCore.Adaptors;
using Match3;
using UnityEngine;
using Zenject;

public class ComebackManager : BaseManager<ComebackManager>
{
    [Inject]
    private ExchangeManager _exchangeManager;
    [Inject]
    private GameConfigurationManager _configurationManager;
    [Inject]
    private LogManager _logManager;
    [Inject]
    private com.calnero.managers.cheatManager.CheatManager _cheatManager;
    
    private const string PlayerPrefName = "LastComebackTime";
    private const string ComebackCheat = "ComebackCheat";
    private const string ComebackCheatInterval = "ComebackCheatInterval";

    private bool _comebackCheatActive = false;
    private int _interval;
    private int _coinNumber;

    /// <summary>
    /// Initialization waits until the exchange, configuration and log managers all report ready.
    /// </summary>
    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _exchangeManager.IsReady() && _configurationManager.IsReady() &&
                _logManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        yield return new WaitWhile(IsWaitingAnyAsset);

        // The default of 168 hours is one week.
        _interval = _configurationManager.GetIntConfiguration("Comeback.Interval", 168);     //hours
        if (_cheatManager.CanCheat() && PlayerPrefs.GetInt(ComebackCheat) == 1)
        {
            _comebackCheatActive = true;
            _interval = PlayerPrefs.GetInt(ComebackCheatInterval);
        }
        
        _coinNumber = _configurationManager.GetIntConfiguration("Comeback.Coin", 1000);
        
        SetManagerReady();
    }
    

    public override void AddDelegate(ISubscriber subscriber)
    {
        throw new NotImplementedException();
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Any check that does not pay out stores the current time, so the interval counts from the
    /// last such check. With no stored time, the first call only records the time and returns
    /// false.
    /// </summary>
    public bool IsRewardReady()
    {
        var currentTime = Timestamp.GetServerDateTime();
        if (PlayerPrefs.HasKey(PlayerPrefName))
        {
            var lastLoginTime = GetLastLoginTime();

            var passedTime = (currentTime - lastLoginTime);

            // In cheat mode an interval of 30 means 30 seconds, and the hours test below still
            // applies as well.
            if (_comebackCheatActive && passedTime.TotalSeconds >= _interval)
            {
                return true;
            }

            if (passedTime.TotalHours >= _interval)
            {
                return true;
            }
        }

        SetLastLoginTime(currentTime);

        return false;
    }

    public void GiveReward()
    {
        SetLastLoginTime(Timestamp.GetServerDateTime());

        _logManager.logAction(400000, 0);
        var exchangeData = new ExchangeData(ExchangeType.Coin, (int)ScoreType.Instant, _coinNumber);
        _exchangeManager.CommitExchange(exchangeData, 400000, 0);
        _exchangeManager.SubmitExchange(exchangeData, 400000, 0);
    }

    private DateTime GetLastLoginTime()
    {
        // Reads back the DateTime.ToBinary value written by SetLastLoginTime. Int64.Parse throws
        // if the stored string is not a number.
        var ticks = Int64.Parse(PlayerPrefs.GetString(PlayerPrefName));

        return DateTime.FromBinary(ticks);
    }

    private void SetLastLoginTime(DateTime current)
    {
        PlayerPrefs.SetString(PlayerPrefName, current.ToBinary().ToString());
    }
}
