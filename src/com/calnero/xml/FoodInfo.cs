/*
 * Serializable description of one food item, with a comparer for ordering by cumulative weight.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.calnero.xml
{
    [Serializable]
    public class FoodInfo
    {
        public string Id;

        public string Name;

        public string Description;

        public string Title;

        public List<string> Tips;

        public AtlasManager.SpritePath Thumbnail;

        public int Order;

        /// <summary>
        /// The weights are runtime values that serialization skips.
        /// </summary>
        [NonSerialized]
        public int Weight;
        [NonSerialized]
        public int CumulativeWeight;

        /// <summary>
        /// Ascending comparison for List.Sort: 5 against 3 returns 1, placing x after y, and equal
        /// weights return 0.
        /// </summary>
        public static int CumulativeWeightAscending(FoodInfo x, FoodInfo y)
        {
            if (x.CumulativeWeight > y.CumulativeWeight)
                return 1;
            if (x.CumulativeWeight == y.CumulativeWeight)
                return 0;

            return -1;
        }
    }
}
