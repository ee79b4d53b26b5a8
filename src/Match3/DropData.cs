/*
 * Serializable wrapper around one DropType; the parameterless constructor leaves it at the enum's
 * zero value.
 */
using UnityEngine;

namespace Match3
{
    [System.Serializable]
    public class DropData
    {
        public DropType dropType;

        public DropData()
        {
            
        }

        public DropData(DropType type)
        {
            dropType = type;
        }
    }
}
