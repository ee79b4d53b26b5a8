/*
 * Stores out-of-moves offers as an asset: a list of entries, each with an id, an order, four test
 * group flags, a minimum level, a coin price, and amounts of moves, bombs, fireworks, planes and
 * rainbows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class OutOfMovesOfferCollection : ScriptableObject
    {
        /// <summary>
        /// Starts as an empty list, so a newly created asset holds no offers rather than null.
        /// </summary>
        public List<OutOfMovesOfferInfo> OutOfMovesOffers = new List<OutOfMovesOfferInfo>();
    }

    [System.Serializable]
    public class OutOfMovesOfferInfo
    {
        public int id;
        public int order;

        public bool testGroupA;
        public bool testGroupB;
        public bool testGroupC;
        public bool testGroupD;
        public int minLevel;
        public int coinPrice;
        public int moveAmount;
        public int bombAmount;
        public int fireworkAmount;
        public int planeAmount;
        public int rainbowAmount;
    }
}
