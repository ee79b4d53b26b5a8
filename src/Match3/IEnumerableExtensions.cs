/*
 * Extension method that shuffles a list in place using one shared Random.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    public static class IEnumerableExtensions
    {
        private static Random rng = new System.Random();

        /// <summary>
        /// Fisher–Yates shuffle working from the end: each slot n is swapped with a random index
        /// from 0 to n, since Next(n+1) excludes n+1. Lists of 0 or 1 items are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var n = list.Count;
            while (n > 1)
            {
                --n;
                var k = rng.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
