/*
 * Data for a weighted spin wheel. The collection asset keeps its packages sorted by Order whenever
 * the asset is validated in the editor. Each package reports its Weight to a weighted picker, but
 * drops to 0 while any booster among its rewards is still locked according to the UnlockManager
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using FluxCore;
using UnityEngine;

namespace BabyFood.Scripts.Core.Data
{
    public class SpinPackageCollection : ScriptableObject
    {
        public List<SpinPackage> Packages;

        private void OnValidate()
        {
            // OrderBy is stable, so packages with equal Order keep their relative positions after
            // sorting.
            Packages = Packages
                .OrderBy(p => p.Order)
                .ToList();
        }
    }

    [Serializable]
    public class SpinPackage : IWeighted
    {
        public string Name;
        public string Text;
        public int Weight;
        public int Order;
        public List<ExchangeData> Rewards;

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns 0 instead of the configured weight when IsValid fails. For example, a package
        /// with Weight 10 that rewards a locked booster reports 0 until that booster unlocks.
        /// </summary>
        public int GetWeight()
        {
            if (!IsValid())
                return 0;

            return Weight;
        }

        /// <summary>
        /// Only Booster rewards are checked; every other reward type passes. An empty Rewards list
        /// returns true.
        /// </summary>
        public bool IsValid()
        {
            foreach (var exchange in Rewards)
            {
                if (exchange.Type == ExchangeType.Booster)
                {
                    if (!SingletonComponent<UnlockManager>.Instance.IsUnlocked(UnlockType.Booster, exchange.SubType))
                        return false;
                }
            }

            return true;

        }

        /// <summary>
        /// A package is a jackpot exactly when it holds five rewards, whatever those rewards are.
        /// </summary>
        public bool IsJackpot()
        {
            return Rewards.Count == 5;
        }
    }
}
