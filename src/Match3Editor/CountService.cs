using System.Collections.Generic;

namespace Match3Editor
{
    /// <summary>
    /// Counts per key. A key never increased counts 0.
    /// </summary>
    public class CountService<T>
    {
        private readonly Dictionary<T, int> _counts = new Dictionary<T, int>();

        public int GetCount(T item)
        {
            int count;
            _counts.TryGetValue(item, out count);
            return count;
        }

        public void Increase(T item)
        {
            _counts[item] = GetCount(item) + 1;
        }

        public void Decrease(T item)
        {
            _counts[item] = GetCount(item) - 1;
        }
    }
}
