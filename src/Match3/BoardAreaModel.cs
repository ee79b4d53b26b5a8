/*
 * Holds a rectangular board area in two forms. BoardAreaData keeps plain int corner fields that
 * Unity can serialize and edit in the Inspector. BoardAreaModel keeps the same values as
 * SquarePosition start and end points. Neither class converts to the other here; each only stores
 * what its constructor or setters are given.
 */
using UnityEngine;
namespace Match3
{
    [System.Serializable]
    public class BoardAreaData
    {
        [SerializeField] public int index;
        [SerializeField] public int startX;
        [SerializeField] public int startY;
        [SerializeField] public int endX;
        [SerializeField] public int endY;
        [SerializeField] public bool isSeparated;

        public BoardAreaData()
        {

        }

        /// <summary>
        /// Values are stored exactly as passed, with no ordering or range check between the start
        /// and end corners.
        /// </summary>
        public BoardAreaData(int index, int inX, int inY, int outX, int outY, bool isSeparated)
        {
            this.index = index;
            startX = inX;
            startY = inY;
            endX = outX;
            endY = outY;
            this.isSeparated = isSeparated;
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        public void SetStartPosition(int inX, int inY)
        {
            startX = inX;
            startY = inY;
        }

        public void SetEndPosition(int outX, int outY)
        {
            endX = outX;
            endY = outY;
        }

        public void SetSeperated(bool isSeparated)
        {
            this.isSeparated = isSeparated;
        }
    }

    public class BoardAreaModel
    {
        public int index;
        public SquarePosition startPosition;
        public SquarePosition endPosition;
        public bool isSeparated = false;

        public BoardAreaModel()
        {

        }

        public BoardAreaModel(int index, SquarePosition startPosition, SquarePosition endPosition, bool isSeparated)
        {
            this.index = index;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            this.isSeparated = isSeparated;
        }

        public override string ToString()
        {
            // For index 2 this gives "[2: " followed by both positions' own ToString text
            // separated by a comma, then "]".
            return "[" + index + ": " + startPosition + "," + endPosition + "]";
        }
    }
}
