/*
 * Runtime copy of a spawn pattern that hands out items one at a time through PopItem. counter is
 * the read position, and the pattern type decides whether the list wraps, reshuffles or empties at
 * the end.
 */
using System.Collections.Generic;

namespace Match3
{
    public class SpawnPatternModel
    {
        public SpawnPatternType type;
        public List<SpawnPatternItem> patternItems = new List<SpawnPatternItem>();
        public bool isImmediateSpawnAvailable;
        public bool isGenerator;

        //Internal variable for pattern handling.
        public int counter = 0;

        public SpawnPatternModel()
        { 
            
        }

        /// <summary>
        /// The list is new but holds the same item objects as data.patternItems, so reordering it
        /// here leaves the data list unchanged.
        /// </summary>
        public SpawnPatternModel(SpawnPatternData data)
        {
            type = data.type;

            foreach (var item in data.patternItems)
            {
                patternItems.Add(item);
            }

            if (type == SpawnPatternType.ShuffleFirst)
            {
                patternItems.Shuffle();
            }

            isImmediateSpawnAvailable = data.isImmediateSpawnAvailable;
            isGenerator = data.isGenerator;
        }

        /// <summary>
        /// An empty list yields a fresh item with default values, so callers always get a non-null
        /// result.
        /// </summary>
        public SpawnPatternItem PopItem()
        {
            if (patternItems.Count > 0)
            {
                var result = patternItems[counter];
                IncreaseCounter();
                return result;
            }
            else
            {
                return new SpawnPatternItem();
            }            
        }

        void IncreaseCounter()
        {
            counter++;

            // With Once and items [A, B], pops return A, then B; the list is then cleared, and
            // every later pop returns a default item.
            if (counter >= patternItems.Count)
            {
                if (type != SpawnPatternType.Once)
                {
                    ResetCounter();
                }
                else
                {
                    patternItems.Clear();
                }
            }
        }

        void ResetCounter()
        {
            counter = 0;

            // Shuffle and ShuffleFirst get a new order on each pass, while other repeating types
            // replay the same order.
            if (type == SpawnPatternType.Shuffle || type == SpawnPatternType.ShuffleFirst)
            {
                patternItems.Shuffle();
            }
        }
    }
}
