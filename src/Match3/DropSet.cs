/*
 * Holds a weighted pool of drop types and draws from it, where dropProbabilities[i] is the weight
 * of dropTypes[i]. GetRandomDropType works on copies of both lists and draws by weight, or
 * uniformly in additional-drop mode. The other instance methods derive a new set or a shuffled
 * list and leave this one unchanged, and the two static factories build preset pools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class DropSet
    {
        public List<DropType> dropTypes = new List<DropType>();                     // List of the drop types
        public List<float> dropProbabilities = new List<float>();                   // List of the corresponding probabilities for each drop type

        public DropType GetRandomDropType(bool additionalDropMode=false)
        {
            // Make local copies we can rearrange/remove (when done drawing probabilities)
            var domainDropTypes = new List<DropType>();
            domainDropTypes.AddRange(dropTypes);
            var domainProbabilities = new List<float>();
            domainProbabilities.AddRange(dropProbabilities);

            // Are we in AdditionalDrop Mode? If so, treat probabilities equal
            if (additionalDropMode)
            {
                // The integer overload of Random.Range excludes its upper bound, so this yields
                // an index into dropTypes, each entry with an equal chance; a set without entries
                // draws from the six colours, 1 to 6 inclusive.
                if (domainDropTypes.Count > 0)
                    return domainDropTypes[UnityEngine.Random.Range(0, domainDropTypes.Count)];
                return (DropType)UnityEngine.Random.Range(1, 7);
            }
            else
            {
                // How many total probabilities
                float totalProbability = 0;
                foreach (float probability in domainProbabilities)
                {
                    totalProbability += probability;
                }

                // Generate our random probability
                float randomProbability = UnityEngine.Random.Range(0, totalProbability);

                // Work through our probabilities to find where we fall
                var runningCounter = 0f;
                // Walks cumulative weights. With DefaultSet's 100,100,100,100,100,0 the total is
                // 500, and a draw of 250 passes 100 and 200 and stops at 300, returning Color3.
                // The float Random.Range can return its upper bound, so the <= test lets the last
                // positively weighted entry catch a draw equal to the total. A zero weight after
                // it, Color6 here, is never reached. Each type needs a weight at the same index.
                var counter = 0;
                foreach (DropType thisType in domainDropTypes)
                {
                    runningCounter += domainProbabilities[counter];
                    ++counter;
                    if (randomProbability <= runningCounter) return thisType;
                }
            }
            // Reached when the loop picks nothing, for example a set with no types in weighted
            // mode: the total is 0 and the loop never runs.
            return DropType.None;
        }

        public DropSet GetSubDropSet(DropType exclude)
        {
            var result = new DropSet();

            // IndexOf finds only the first occurrence, so later copies of a repeated type are
            // kept. A type that is not present gives -1, and the whole set is copied.
            var excludeIndex = dropTypes.IndexOf(exclude);

            for (var i=0; i<dropTypes.Count; ++i)
            {
                if (i!=excludeIndex)
                {
                    result.dropTypes.Add(dropTypes[i]);
                    result.dropProbabilities.Add(dropProbabilities[i]);
                }
            }

            return result;
        }

        public List<DropType> GetShuffledDropTypes()
        {
            var result = new List<DropType>();

            foreach (var dropType in dropTypes)
            {
                result.Add(dropType);
            }

            // Shuffles the copy, so dropTypes keeps its configured order.
            result.Shuffle();

            return result;
        }

        public List<DropType> GetRandomDropTypes(int count)
        {
            var result = new List<DropType>();

            foreach (var dropType in dropTypes)
            {
                result.Add(dropType);
            }

            result.Shuffle();

            // GetRange throws unless count is between 0 and the number of types, so the result
            // holds count entries from distinct positions of the shuffled copy.
            return result.GetRange(0, count);
        }

        public static DropSet RandomSet()
        {
            DropSet result = new DropSet();
            result.dropTypes.Add(DropType.Color1);
            result.dropTypes.Add(DropType.Color2);
            result.dropTypes.Add(DropType.Color3);
            result.dropTypes.Add(DropType.Color4);
            result.dropTypes.Add(DropType.Color5);
            result.dropProbabilities.Add(10);
            result.dropProbabilities.Add(10);
            result.dropProbabilities.Add(10);
            result.dropProbabilities.Add(10);
            result.dropProbabilities.Add(10);

            return result;
        }

        /// <summary>
        /// Color6 has weight 0, so the weighted draw never returns it from this set.
        /// Additional-drop mode ignores weights and can still pick it.
        /// </summary>
        public static DropSet DefaultSet()
        {
            DropSet result = new DropSet();
            result.dropTypes.Add(DropType.Color1);
            result.dropTypes.Add(DropType.Color2);
            result.dropTypes.Add(DropType.Color3);
            result.dropTypes.Add(DropType.Color4);
            result.dropTypes.Add(DropType.Color5);
            result.dropTypes.Add(DropType.Color6);
            result.dropProbabilities.Add(100);
            result.dropProbabilities.Add(100);
            result.dropProbabilities.Add(100);
            result.dropProbabilities.Add(100);
            result.dropProbabilities.Add(100);
            result.dropProbabilities.Add(0);

            return result;
        }
    }
}
