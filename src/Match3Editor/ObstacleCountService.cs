using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor
{
    /// <summary>
    /// Counts how many placed items carry each obstacle type, as DropCountService does for drops.
    /// </summary>
    public class ObstacleCountService : MonoBehaviour
    {
        private Dictionary<ObstacleType, int> _obstacleCount = new Dictionary<ObstacleType, int>();

        /// <summary>
        /// Every obstacle type starts at 0, so GetCount works before any increase.
        /// </summary>
        void Start()
        {
            foreach (var obstacleType in System.Enum.GetValues(typeof(ObstacleType)))
            {
                _obstacleCount[(ObstacleType)obstacleType] = 0;
            }
        }

        public int GetCount(ObstacleType ot)
        {
            return _obstacleCount[ot];
        }

        public void Increase(ObstacleType ot)
        {
            _obstacleCount[ot]++;
        }

        public void Decrease(ObstacleType ot)
        {
            _obstacleCount[ot]--;
        }
    }
}
