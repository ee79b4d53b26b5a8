/*
 * On each active area change reported by the quest manager, records the area id and unlocks it as
 * an Area unlock if it is not unlocked yet. Events that arrive before the unlock manager is ready
 * are dropped entirely. Initialize subscribes and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.quests;
using UnityEngine;
using Zenject;

public class AreaUnlockListener : MonoBehaviour, IInitializable, IDisposable {
	[Inject]
	private ExtendedQuestManager _extendedQuestManager;
	[Inject]
	private UnlockManager _unlockManager;

	private List<int> _unlockedAreaIds = new List<int>();

	public void Initialize() {
		_extendedQuestManager.OnActiveAreaChanged += OnActiveAreaChanged;
	}

	public void Dispose() {
		if (_extendedQuestManager != null) {
			_extendedQuestManager.OnActiveAreaChanged -= OnActiveAreaChanged;
		}
	}

	private void OnActiveAreaChanged(int activeAreaId, ActiveQuest activeQuest) {
		if (_unlockManager.IsReady() == false) {
			return;
		}

		if (_unlockedAreaIds.Contains(activeAreaId) == false) {
			_unlockedAreaIds.Add(activeAreaId);
		}

		if (_unlockManager.IsUnlocked(UnlockType.Area, activeAreaId) == false) {
			_unlockManager.Unlock(UnlockType.Area, activeAreaId);
		}
	}
}
