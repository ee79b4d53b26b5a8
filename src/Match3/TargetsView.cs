/*
 * Top bar container that shows either one view per level target or a single coin counter. Each
 * setup method first destroys all children, so only one mode exists at a time. Target views are
 * kept in a dictionary by target type for lookups. In coin mode, AddToCoinItem adds configured
 * rewards for special drops to both the displayed amount and extraCoinAmount.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TargetsView : MonoBehaviour
    {
        public GameObject targetViewPrefab;
        public GameObject coinItemPrefab;

        /// <summary>
        /// Holds one view per target type; Add throws if currentTargets contains the same type
        /// twice.
        /// </summary>
        Dictionary<TargetType, TargetView> targetViews = new Dictionary<TargetType, TargetView>();

        private CoinItemView coinItemView;

        /// <summary>
        /// Coins earned on top of the starting amount during the level, reset to 0 by
        /// SetCoinItemView.
        /// </summary>
        public int extraCoinAmount;

        public void SetTargetsView(List<TargetModel> currentTargets)
        {
            Clear();
            foreach (var target in currentTargets)
            {
                GameObject tempViewGO = Instantiate(targetViewPrefab, Vector3.zero, Quaternion.identity, transform);
                tempViewGO.transform.localPosition = Vector3.zero;
                var tempView = tempViewGO.GetComponent<TargetView>();
                tempView.SetTargetView(target);
                targetViews.Add(target.targetType, tempView);
            }

            UpdateViews();
        }

        public void SetCoinItemView()
        {
            Clear();
            GameObject tempViewGo = Instantiate(coinItemPrefab, Vector3.zero, Quaternion.identity, transform);
            coinItemView = tempViewGo.GetComponent<CoinItemView>();

            // Starting coins are 100 on a hard Master level and 50 otherwise.
            if(SingletonComponent<LevelManager>.Instance.IsHardLevel(SingletonComponent<LevelManager>.Instance.currentLevelNo, LevelType.Master))
            {
                coinItemView.amount = 100;
            }
            else
            {
                coinItemView.amount = 50;
            }
            this.extraCoinAmount = 0;
            coinItemView.UpdateView();
        }

        public void AddToCoinItem(DropType selectedType)
        {
            // Drop types not listed in the switch earn 0 coins.
            var prizeCoin = 0;

            switch (selectedType)
            {
                case DropType.Plane:
                    // Each reward is looked up by key in the game configuration.
                    prizeCoin = SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("CoinReward.Plane", 1);
                    break;
                case DropType.Bomb:
                    prizeCoin = SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("CoinReward.Bomb", 1);
                    break;
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                    prizeCoin = SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("CoinReward.Firework", 1);
                    break;
                case DropType.Rainbow:
                    prizeCoin = SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("CoinReward.Rainbow", 1);
                    break;
                default:
                    break;
            }

            if (SingletonComponent<LevelManager>.Instance.IsHardLevel(SingletonComponent<LevelManager>.Instance.currentLevelNo, LevelType.Master))
            {
                // Example: a bomb worth 1 coin on a hard Master level with a multiplier of 2 adds
                // 2 coins.
                prizeCoin *= SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("CoinReward.HardLevelMultiplier", 2);
            }

            this.extraCoinAmount += prizeCoin;
            // SetCoinItemView must run first, since coinItemView is null after Clear and in target
            // mode.
            coinItemView.amount += prizeCoin;
            coinItemView.UpdateView();
        }

        void Clear()
        {
            foreach (Transform child in transform)
            {
                // Object.Destroy takes effect at the end of the frame, so the old children still
                // exist while the new ones are created in the same call.
                GameObject.Destroy(child.gameObject);
            }

            targetViews.Clear();

            this.coinItemView = null;
        }

        public TargetView GetTargetViewFor(DropType type)
        {
            // Casts by numeric value, so a target is found only where the DropType value equals a
            // TargetType value.
            return GetTargetViewFor((TargetType)type);
        }

        public TargetView GetTargetViewFor(TargetType type)
        {
            if (targetViews.ContainsKey(type))
            {
                return targetViews[type];
            }

            // Returns null when no view exists for the type, which includes coin mode.
            return null;                
        }

        public CoinItemView GetCoinItemView()
        {
            return this.coinItemView;
        }

        public void UpdateViews()
        {
            foreach (var targetView in targetViews.Values)
            {
                targetView.UpdateView();
            }
        }
    }
}
