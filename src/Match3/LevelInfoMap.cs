/*
 * Indexes level entries by type, then by level number, then by test-group variant. Init creates
 * the Master, Test and QA buckets, and Prepare creates a number's list before entries are added to
 * it through Get. A lookup returns the first entry whose test group includes the active one, or
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    public class LevelListByTestGroup
    {
        public List<LevelInfo> list = new List<LevelInfo>();

        public void Add(LevelInfo levelInfo)
        {
            list.Add(levelInfo);
        }

        /// <summary>
        /// Entries are scanned in the order they were added. HasFlag is true when every flag of the
        /// active group is set in the entry's testGroup.
        /// </summary>
        public LevelInfo GetActiveLevelInfo()
        {
            TestGroup activeTestGroup = TestGroupUtility.GetActiveTestGroup();
            foreach (var item in list)
            {
                if (item.testGroup.HasFlag(activeTestGroup))
                {
                    return item;
                }
            }
            return null;
        }
    }

    public class LevelMapByNumber
    {
        public Dictionary<int, LevelListByTestGroup> map = new Dictionary<int, LevelListByTestGroup>();

        public void Prepare(int levelNumber)
        {
            if (!map.ContainsKey(levelNumber))
            {
                map.Add(levelNumber, new LevelListByTestGroup());
            }
        }

        public LevelListByTestGroup Get(int levelNumber)
        {
            if (map.ContainsKey(levelNumber))
            {
                return map[levelNumber];
            }
            return null;
        }
    }

    public class LevelMapByType
    {
        public Dictionary<LevelType, LevelMapByNumber> map = new Dictionary<LevelType, LevelMapByNumber>();

        public void Init()
        {
            map = new Dictionary<LevelType, LevelMapByNumber>();
            map.Add(LevelType.Master, new LevelMapByNumber());
            map.Add(LevelType.Test, new LevelMapByNumber());
            map.Add(LevelType.QA, new LevelMapByNumber());
        }

        /// <summary>
        /// Indexes the dictionary directly, so a type that Init didn't add, or any type before Init
        /// runs, throws KeyNotFoundException.
        /// </summary>
        public LevelMapByNumber Get(LevelType type)
        {
            return map[type];
        }

        /// <summary>
        /// Null both when the number has no list and when no entry matches the active test group.
        /// </summary>
        public LevelInfo Get(LevelType type, int levelNo)
        {
            if (Get(type).Get(levelNo) != null)
            {
                return Get(type).Get(levelNo).GetActiveLevelInfo();
            }
            return null;
        }
    }
}
