/*
 * Counts one level's play events (power-up and booster uses, shuffles, moves, extra-move
 * purchases, combos and created power-ups) and reports them through LogManager.logAction with
 * numeric action codes. Every Send method attaches the dictionary built by GenerateLogExtras. That
 * dictionary combines these counters with remaining moves from LimitManager, target progress from
 * TargetManager and the try count from Match3ResultTracker. The counters stay in instance fields
 * until Init or Clear resets them. Clear also seeds the booster dictionary that RecordBoosterUse
 * depends on, so it must run before a level starts. Awake publishes the static Instance that other
 * managers call.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using FluxCore;

namespace Match3
{
    public class MetricsManager : MonoBehaviour
    {
        [Inject]
        private com.calnero.managers.inventoryManager.InventoryManager inventoryManager;
        [Inject]
        private LifeManager lifeManager;
        [Inject]
        private LogManager _logManager;
        [Inject]
        private MockScoreManager _mockScoreManager;
        [Inject]
        private Match3ResultTracker _match3ResultTracker;

        /// <summary>
        /// Static handle assigned in Awake; each Awake overwrites it, so the most recently woken
        /// instance is the one other code reaches.
        /// </summary>
        public static MetricsManager Instance;

        /// <summary>
        /// Filled lazily: a power-up type gets its entry only on its first recorded use.
        /// </summary>
        private Dictionary<DropType, int> usedPoweredUpCounts = new Dictionary<DropType, int>();
        /// <summary>
        /// Unlike the power-up map, this one is pre-seeded by Clear with five keys at zero.
        /// </summary>
        private Dictionary<BoosterType, int> usedBoosterCounts = new Dictionary<BoosterType, int>();
        private int shuffleCount;
        private int extraMovesTakenCount;
        private int movesMadeCount;
        private int createdPowerUpCount;
        private int usedComboCount;

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Adds the key with a count of 1 on first use and increments it afterwards, so
        /// GetUsedPowerUpCount sums only the types actually used.
        /// </summary>
        public void RecordPowerUpUse(DropType powerUpType)
        {
            if (usedPoweredUpCounts.ContainsKey(powerUpType))
            {
                usedPoweredUpCounts[powerUpType]++;
            }
            else
            {
                usedPoweredUpCounts.Add(powerUpType, 1);
            }
        }
        
        public void RecordCreatedPowerUp()
        {
            createdPowerUpCount++;
        }
        
        public void RecordShuffle()
        {
            shuffleCount++;
        }

        public void RecordMove()
        {
            movesMadeCount++;
        }
        
        /// <summary>
        /// Uses the indexer directly, so boosterType must be one of the five keys seeded by Clear;
        /// any other type, or a call before Init or Clear has run, throws KeyNotFoundException.
        /// </summary>
        public void RecordBoosterUse(BoosterType boosterType)
        {
            usedBoosterCounts[boosterType]++;
        }

        public void RecordComboUse()
        {
            usedComboCount++;
        }
        
        public void RecordExtraMoveBuy()
        {
            extraMovesTakenCount++;
        }
        
        public int GetExtraMoveBuyCount()
        {
            return extraMovesTakenCount;
        }
        
        public int GetUsedPowerUpCount()
        {
            var totalCount = 0;
            foreach (var kvp in usedPoweredUpCounts)
            {
                totalCount += kvp.Value;
            }

            return totalCount;
        }

        /// <summary>
        /// Rainbow, BombAndFirework and DoublePlanes are logged under one action code and every
        /// other booster under another; in both cases the booster's enum value is sent as the
        /// action value.
        /// </summary>
        public void SendBoosterUseLog(BoosterType boosterType)
        {
            if (boosterType == BoosterType.Rainbow || boosterType == BoosterType.BombAndFirework ||
                boosterType == BoosterType.DoublePlanes)
            {
                _logManager.logAction(100013, (int)boosterType, GenerateLogExtras());
            }
            else
            {
                _logManager.logAction(100014, (int)boosterType, GenerateLogExtras());
            }
        }
        
        public void SendLevelFailLogs()
        {
            _logManager.logAction(100002, _mockScoreManager.GetLevel(), GenerateLogExtras());
        }
        
        /// <summary>
        /// Besides the completion action, this also records a state entry, which the fail and quit
        /// paths do not.
        /// </summary>
        public void SendLevelCompleteLogs()
        {
            _logManager.logAction(100001, _mockScoreManager.GetLevel(), GenerateLogExtras());
            _logManager.logState(100021);
        }
        
        public void SendLevelQuitLogs()
        {
            _logManager.logAction(100003, _mockScoreManager.GetLevel(), GenerateLogExtras());
        }
        
        /// <summary>
        /// Sends nothing when no extra moves were bought; otherwise the purchase count is the
        /// logged value.
        /// </summary>
        public void SendLevelLogs()
        {
            if (extraMovesTakenCount > 0)
            {
                _logManager.logAction(100009, extraMovesTakenCount, GenerateLogExtras());
            }
        }
        
        /// <summary>
        /// Builds a new dictionary on each call. Ratios are formatted as two-decimal strings in the
        /// current culture, while counts stay numeric.
        /// </summary>
        public Dictionary<string, object> GenerateLogExtras()
        {
            var genericLogExtras = new Dictionary<string, object>
            {
                { "anyBoostersUsed", GetTotalUsedBoosterCount() > 0 },
                { "boosterStats", usedBoosterCounts },
                { "extraMovesUsed", extraMovesTakenCount > 0 },
                { "movesLeft", LimitManager.Instance.GetRemainingMoves() },
                { "movesMade", movesMadeCount },
                { "powerupUsed", GetUsedPowerUpCount() },
                { "powerupCombo", usedComboCount }
            };

            // Skipped before the first move to avoid dividing by zero. Example: 3 power-ups
            // created over 12 moves gives "0.25".
            if (movesMadeCount > 0)
            {
                genericLogExtras.Add("powerupRatio", ((float)createdPowerUpCount / movesMadeCount).ToString("0.00"));
            }

            genericLogExtras.Add("shuffle", shuffleCount);

            // Raw current and goal values are summed across targets, so the overall percentage is
            // weighted by goal size. Example: targets at 2/10 and 6/6 give target1 "0.20", target2
            // "1.00" and targetPercentage 8/16 = "0.50".
            var totalPercentageProgress = 0;
            var maxPercentageProgress = 0;
            // With no targets, the per-target keys and targetPercentage are left out entirely.
            if (TargetManager.Instance.currentTargets.Count > 0)
            {
                for (var i = 0; i < TargetManager.Instance.currentTargets.Count; i++)
                {
                    var targetModel = TargetManager.Instance.currentTargets[i];
                    genericLogExtras.Add("target" + (i + 1), ((float)targetModel.current / targetModel.goal).ToString("0.00"));
                    totalPercentageProgress += targetModel.current;
                    maxPercentageProgress += targetModel.goal;
                }
                genericLogExtras.Add("targetPercentage", ((float)totalPercentageProgress / maxPercentageProgress).ToString("0.00"));
            }

            genericLogExtras.Add("tryNumber", _match3ResultTracker.GetTryCount());
            return genericLogExtras;
        }

        private int GetTotalUsedBoosterCount()
        {
            var totalCount = 0;
            foreach (var kvp in usedBoosterCounts)
            {
                totalCount += kvp.Value;
            }

            return totalCount;
        }

        /// <summary>
        /// Resets every counter and re-seeds the booster map with Hammer, RainbowHammer, Rainbow,
        /// BombAndFirework and DoublePlanes at zero. This makes anyBoostersUsed start false and
        /// lets RecordBoosterUse increment those keys.
        /// </summary>
        public void Clear()
        {
            usedPoweredUpCounts.Clear();
            usedBoosterCounts.Clear();
            usedBoosterCounts.Add(BoosterType.Hammer, 0);
            usedBoosterCounts.Add(BoosterType.RainbowHammer, 0);
            usedBoosterCounts.Add(BoosterType.Rainbow, 0);
            usedBoosterCounts.Add(BoosterType.BombAndFirework, 0);
            usedBoosterCounts.Add(BoosterType.DoublePlanes, 0);
            shuffleCount = 0;
            extraMovesTakenCount = 0;
            movesMadeCount = 0;
            createdPowerUpCount = 0;
            usedComboCount = 0;
        }
    }
}
