/*
 * Tracks the spin cooldown as a time-manager entry under "Spin" on this object, using an interval
 * from configuration and an unlock level check. OnSpin starts the cooldown, and a spin is ready
 * when it is unlocked and no entry is active. ISpinSubscriber subscribers get a bool on each
 * change: false when a spin starts, true when the timer finishes, and the current readiness after
 * the entry is deleted or replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Constants;
using Core.Model;
using com.calnero.managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using BabyFood.Scripts.Core.Data;

public class SpinManager : BaseManager<SpinManager>, ITimeRegister
{
	[Inject]
	private TimeManager _timeManager;

	[Inject]
	private MockScoreManager _levelManager;

	[Inject]
	private GameConfigurationManager _configurationManager;

	[Inject]
	private LogManager _logManager;

	private int _timeInterval;

	private const string CollectionPath = "SpinPackages";
	private const string TimeKey = "Spin";

	public SpinPackageCollection SpinPackageCollection;

	private event Action<bool> SpinStateChange;
	
	protected override bool CanInitialize()
	{
		// Waits until the configuration, level and time managers are all ready, since
		// InitializeManager reads from each.
		return base.CanInitialize() && _configurationManager.IsReady() && 
			_levelManager.IsReady() && _timeManager.IsReady();
	}

	protected override IEnumerator InitializeManager()
	{
		ReadCollection<SpinPackageCollection>(CollectionPath, collection => SpinPackageCollection = collection); 
		// Blocks until every pending asset read, including this collection, completes.
		yield return new WaitWhile(IsWaitingAnyAsset);

		_timeInterval = _configurationManager.GetIntConfiguration("Spin.TimeInterval", 12 * 60 * 60); //default 12 hours
		
		if(IsSpinUnlocked())
			_timeManager.reboundAllUnboundedTimeEntries(gameObject);

		// Marked ready only after the collection and the interval are set.
		SetManagerReady();
	}

	public void OnSpin()
	{
		// Uses the interval current at call time, so SetTimeInterval only affects spins started
		// afterwards.
		_timeManager.startTimeEntry(gameObject, TimeKey, GetTimeInterval());
		if (SpinStateChange != null)
			SpinStateChange.Invoke(false);
	}
	
	public bool IsSpinUnlocked()
	{
		// With the default unlock level of 5, a player at level 4 is locked and a player at level
		// 5 is unlocked.
		return _levelManager.GetLevel() >= _configurationManager.GetIntConfiguration("UnlockLevel.Spin", 5);
	}

	public bool IsSpinReady()
	{
		return IsSpinUnlocked() && !_timeManager.activeEntryLogExists(gameObject, TimeKey);
	}

	public double GetRemainingTime()
	{
		var entry = _timeManager.getActiveEntry(gameObject, TimeKey);
		// With no active entry the result is 0 seconds.
		return entry != null ? entry.GetSecondsToFinish() : 0;
	}

	/// <summary>
	/// Only replaces an existing entry. Without a running cooldown, nothing starts. Subscribers are
	/// notified from inside DeleteTimeEntry and again once the new entry starts.
	/// </summary>
	public void SetRemainingTime(float timeInSeconds)
	{
		var entry = _timeManager.getActiveEntry(gameObject, TimeKey);
		if (entry != null)
		{
			DeleteTimeEntry();
			_timeManager.startTimeEntry(gameObject, TimeKey, timeInSeconds);
			if (SpinStateChange != null)
				SpinStateChange.Invoke(IsSpinReady());
		}
		else
		{
			Debug.LogWarning("Spin does not have a time entry.");
		}
	}

	public void DeleteTimeEntry()
	{
		_timeManager.deleteTimeEntry(gameObject, TimeKey);
		if (SpinStateChange != null)
			SpinStateChange.Invoke(IsSpinReady());
	}

	public void SetTimeInterval(int interval)
	{
		_timeInterval = interval;
	}

	public int GetTimeInterval()
	{
		return _timeInterval;
	}
	
	public override void AddDelegate(ISubscriber subscriber)
	{
		var spinRegister = subscriber as ISpinSubscriber;
		// Subscribers that are not ISpinSubscriber are ignored. Adding the same one twice makes it
		// receive each change twice.
		if (spinRegister != null)
			SpinStateChange += spinRegister.OnSpinStateChange;
	}

	public override void RemoveDelegate(ISubscriber subscriber)
	{
		var spinRegister = subscriber as ISpinSubscriber;
		if (spinRegister != null)
			SpinStateChange -= spinRegister.OnSpinStateChange;
	}

	public void onTimeFinish(string subscribeKey, int callTimes = 1)
	{
		// Notifies ready whichever subscribeKey finished.
		_logManager.logAction(200002);

		if (SpinStateChange != null)
			SpinStateChange.Invoke(true);
	}
}
