/*
 * Keeps a running count for each drop type, which Item raises and lowers as drops are placed,
 * changed, shown or hidden. Start seeds every enum value with zero.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor
{
    public class DropCountService: MonoBehaviour
    {
        private Dictionary<DropType, int> _dropCount = new Dictionary<DropType, int>();

        void Start()
        {
            // Because seeding happens here, a GetCount, Increase or Decrease call made before
            // Start runs throws KeyNotFoundException.
            foreach (var dropType in System.Enum.GetValues(typeof(DropType)))
            {
                _dropCount[(DropType)dropType] = 0;
            }
        }

        public int GetCount(DropType ot)
        {
            return _dropCount[ot];
        }

        public void Increase(DropType ot)
        {
            _dropCount[ot]++;
        }
        
        public void Decrease(DropType ot)
        {
            _dropCount[ot]--;
        }
    }
}
