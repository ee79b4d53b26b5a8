/*
 * Life Manager
 *
 * Description : Handles life timer. Add 1 life per 20 minutes until 5. If time > 20 minutes and life < 5, calculate
 * total number of lives to give and bias of the timer. Also handing end game cases.
 *
 * Timer system is dependent on InventoryManger, InventoryManager should have life currency and maximum value of 5.
 * Life currency should have refresh time of 20 minutes.
 */

using System;
using System.Collections;
using com.calnero.managers;
using com.calnero.managers.assetLoaderManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Core.Signal;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.Data.timemanager;
using UnityEngine;
using Zenject;

/// <summary>
/// Inventory keeps the life count and this manager keeps the refill timer, so both have to be read
/// and updated together.
/// </summary>
public class LifeManager : BaseManager<LifeManager>, ITimeRegister
{
    [Inject] private LogManager _logManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private InventoryManager _inventoryManager;
    
    public event Action OnLifeUpdate;   // Calls OnLifeUpdate when timer value is changed on inventoryManager

    private const string TimerKey = "LifeUpdateTime"; // Used to assign a unique time entry key to timeManager
    private const string LimitlessModeKey = "LimitlessModeTime"; // Used to assign a unique time entry key to timeManager
    public const int LifeAddPeriod = 1200; //Adds a life per 20 minutes.
    private const int MaxLife = 5; // Max life that can be stored
    private bool _isLimitless; // Denotes limitless mode is on

    private DateTime _lastKnownTimerStart; //Is used to calculate new restart date if timer value needs to be updated

    public bool IsLimitless => _isLimitless;
    
    protected override bool IsUseAssetLoader => false;

    protected override bool CanInitialize()
    {
        // Setup reads both the time entries and the life value, so it waits until both managers
        // are ready.
        return base.CanInitialize() && _timeManager.IsReady() && _inventoryManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        _inventoryManager.OnInventoryProcess += OnInventoryProcess;

        if (_timeManager.activeEntryLogExists(this.gameObject, TimerKey)) // Has time data? Life timer was running
        {
            _lastKnownTimerStart = _timeManager.getActiveEntryLog(this.gameObject, TimerKey).beginDate;
            // Gives the lives that built up while the app was closed and sets the timer again from
            // the old start time.
            SetTimerFromKnownStartTime();
        }
        else if (_inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life) < MaxLife)
        {
            // Taken before startTimeEntry so the remaining-time math uses the same start time as
            // the entry.
            _lastKnownTimerStart = Timestamp.GetServerDateTime();
            //No time data and life is below maximum
            _timeManager.startTimeEntry(this.gameObject, TimerKey, LifeAddPeriod);
        }
        
        if (_timeManager.activeEntryLogExists(this.gameObject, LimitlessModeKey)) // Has time data? Limitless mode was running
        {
            // Turns limitless on again after a restart and reattaches the running entry, so
            // onTimeFinish can still end it.
            _isLimitless = true;
            _timeManager.reboundTimeEntry(this.gameObject, LimitlessModeKey);
        }
        else
        {
            _isLimitless = false;
        }
        
        SetManagerReady();
        // Raised once after ready so listeners that subscribed early get the first state.
        if (OnLifeUpdate != null)
            OnLifeUpdate();

        yield break;
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    // Check for event shell change. Used when life currency value is directly manipulated like consuming coins to buy lives
    private void OnInventoryProcess(ExchangeData exchange)
    {
        if (exchange.Type == ExchangeType.Score && exchange.SubType == (int) ScoreType.Life)
        {
            if (OnLifeUpdate != null)
                OnLifeUpdate();
        }
    }

    /// <summary>
    /// withDelete is false when called from the timer callback, since that entry has already
    /// finished.
    /// </summary>
    private void SetTimerFromKnownStartTime(bool withDelete = true)
    {
        // Calculate lives to be given if app kept closed and unable to give even after close
        var totalLives = (int)((Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds / LifeAddPeriod);

        // Give calculated lives.
        _logManager.logAction(LogDataInstance.LogAction.GAIN_LIFE, 0, null, null, 0, String.Empty, LogPriority.LOG_NORMAL);
        // Clamp caps the total at 5, so a long absence cannot go above the maximum.
        _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, totalLives), LogDataInstance.LogAction.GAIN_LIFE);
        
        if (GetLife() < MaxLife)
        {
            // Calculate new timer time and start it
            _lastKnownTimerStart = _lastKnownTimerStart.AddSeconds(totalLives * LifeAddPeriod);
            _timeManager.updateAndReboundTimeEntry(gameObject, TimerKey, _lastKnownTimerStart.AddSeconds(LifeAddPeriod), _lastKnownTimerStart);
        }
        else if (withDelete)
        {
            _timeManager.deleteTimeEntryLog(gameObject, TimerKey);
        }
    }
    
    // Handles life update. If life is changed by user choice even not 1 life is added, create new life update process.
    // If life is changes by time difference, then set timer again, doesn't matter if it is 0 or new life is added
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        // Life timer update is processed with 1 frame delay to process all time events correcly
        if (subscribeKey == TimerKey) // Timer Update Key signals a life update on 20 minute break has passed since the last update
        {
            // Waits one frame so other time events from the same tick are processed before lives
            // are recounted.
            this.CallAfterNFrame(1, () => { SetTimerFromKnownStartTime(false); });
        }
        else if (subscribeKey == LimitlessModeKey) // End of the limitless mode
        {
            EndLimitlessMode();
        }
    }

    // Returns -1 if life operation is not possible, returns remain life if operation is possible
    public int SpendLife(int amount, int reasonId, int reasonItemId = 0)
    {
        if (!IsLimitless)
        {
            var currentLife = _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life);

            // Limitless mode skips this check and spends nothing, but still returns the current
            // life count.
            if (currentLife >= amount)
            {
                // Starts refilling only if no timer is running, so spending again does not reset
                // progress. It starts before the spend, whose OnLifeUpdate reads the refill time.
                if (!_timeManager.activeEntryExists(gameObject, TimerKey))
                {
                    _lastKnownTimerStart = Timestamp.GetServerDateTime();
                    _timeManager.startTimeEntry(gameObject, TimerKey, LifeAddPeriod);
                }
                _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, -1 * amount), reasonId, reasonItemId);
            }
            else
            {
                return -1;
            }
        }
        
        return _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life);
    }

    public int GetLife()
    {
        return _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life);
    }

    public int GainLife(int amount, int reasonId, int reasonItemId = 0, System.Collections.Generic.Dictionary<string,object> extra = null)
    {
        // When the gain fills lives to the maximum, the refill timer is removed because nothing is
        // left to refill.
        if (amount >= GetMaxGainAmount())
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, GetMaxGainAmount()), reasonId, reasonItemId);
            if (_timeManager.activeEntryExists(gameObject, TimerKey))
            {
                _timeManager.deleteTimeEntry(gameObject, TimerKey);
            }
        }
        else
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, amount), reasonId, reasonItemId);
        }

        return _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life);
    }

    public bool HasLife()
    {
        return IsLimitless || GetLife() > 0;
    }

    public int GetMaxGainAmount()
    {
        return MaxLife - _inventoryManager.GetValue(ExchangeType.Score, (int) ScoreType.Life);
    }

    public bool StartOrExtendLimitlessMode(int duration)
    {
        if (!_isLimitless)
        {
            _isLimitless = true;
            _timeManager.startTimeEntry(gameObject, LimitlessModeKey, duration);
        }
        else
        {
            // Extending adds to the time that is left, not the time at the start; for example 300
            // seconds left plus 600 gives a 900 second entry.
            var currentRemainTime = GetLimitlessRemainTime();
            _timeManager.deleteTimeEntryLog(gameObject, LimitlessModeKey);
            _timeManager.startTimeEntry(gameObject, LimitlessModeKey, currentRemainTime + duration);
        }

        if (OnLifeUpdate != null)
            OnLifeUpdate();
        return true;
    }

    public bool EndLimitlessMode()
    {
        _isLimitless = false;
        if (_timeManager.activeEntryLogExists(gameObject, LimitlessModeKey))
        {
            _timeManager.deleteTimeEntryLog(gameObject, LimitlessModeKey);
        }

        // Fills lives to the maximum when limitless mode ends.
        GainLife(GetMaxGainAmount(), 0);
        if (OnLifeUpdate != null)
            OnLifeUpdate();
        return true;
    }

    public int GetLimitlessRemainTime()
    {
        if (_isLimitless && _timeManager.activeEntryLogExists(gameObject, LimitlessModeKey))
        {
            var log = _timeManager.getActiveEntryLog(gameObject, LimitlessModeKey);
            // Can come out negative if the entry has already ended, since it is not clamped.
            return (int)(log.beginDate.AddSeconds(log.durationSeconds) - Timestamp.GetServerDateTime()).TotalSeconds;
        }

        return 0;
    }
    
    public int GetNextUpdateRemainingTime()
    {
        int result = 0;

        if (GetMaxGainAmount() > 0)
        {
            // For example, 1500 seconds after the start gives 1200 - 300 = 900 seconds. Returns 0
            // when lives are full.
            result = (int)(LifeAddPeriod - ((Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds % LifeAddPeriod));
        }

        return result < 0 ? 0 : result;
    }
}
