using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A point in the tutorial canvas given by level data as x and y, e.g. where a bubble sits.
    /// </summary>
    public class BoardPosition
    {
        public float x;
        public float y;

        public BoardPosition(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator BoardPosition(Vector2 v)
        {
            return new BoardPosition(v.x, v.y);
        }

        public static explicit operator Vector3(BoardPosition position)
        {
            return new Vector3(position.x, position.y, 0f);
        }
    }
}
