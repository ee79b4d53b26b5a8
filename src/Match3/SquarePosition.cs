/*
 * Grid coordinate type whose instances are interned. Init allocates one object per cell of the
 * level, padded by allocationOffset on every side, and New, Contains and the arithmetic operators
 * index that table instead of allocating. Each interned position caches its flat index in hash and
 * its board area in boardIndex. Init must run before New or any operator, and again for a new
 * level, because the table and its dimensions are static. Direction constants and PosFromVector2
 * build uninterned objects whose hash, boardIndex and squareModel keep default values.
 */
using UnityEngine;

namespace Match3
{
    public class SquarePosition 
    {
        /// <summary>
        /// Used until Init replaces them with the level's padded size.
        /// </summary>
        static int allocationWidth = 24;
        static int allocationHeight = 24;
        static int allocationOffset = 6;

        static SquarePosition[] positions;
        
        public readonly int col;
        public readonly int row;
        public int hash;
        public int boardIndex;

        public SquareModel squareModel;
        
        /// <summary>
        /// Unit offsets for neighbour lookups; adding one to an interned position returns the
        /// interned neighbour.
        /// </summary>
        public static readonly SquarePosition Self = new SquarePosition(0, 0);
        public static readonly SquarePosition Up = new SquarePosition(0, 1);
        public static readonly SquarePosition Down = new SquarePosition(0, -1);
        public static readonly SquarePosition Left = new SquarePosition(-1, 0);
        public static readonly SquarePosition Right = new SquarePosition(1, 0);
        public static readonly SquarePosition TopLeft = new SquarePosition(-1, 1);
        public static readonly SquarePosition TopRight = new SquarePosition(1, 1);
        public static readonly SquarePosition BottomLeft = new SquarePosition(-1, -1);
        public static readonly SquarePosition BottomRight = new SquarePosition(1, -1);

        private SquarePosition(int col, int row)
        {
            this.col = col;
            this.row = row;
        }
        
        public static void Init(LevelData levelData, int allocationOffset)
        {
            // Example: a 9 by 9 level with offset 6 gives w = h = 21 and coordinates from -6 to 14
            // on each axis, and (0, 0) lands at 6 + 6 * 21 = 132.
            int w = levelData.width + 2*allocationOffset;
            int h = levelData.height + 2*allocationOffset;

            allocationWidth = w;
            allocationHeight = h;
            SquarePosition.allocationOffset = allocationOffset;

            positions = new SquarePosition[w*h];          
            
            for (int x = -allocationOffset; x < w-allocationOffset; x++)
            {
                for (int y = -allocationOffset; y < h-allocationOffset; y++)
                {
                    var hash = x + allocationOffset + (y + allocationOffset)*w;
                    positions[hash] = new SquarePosition(x, y);
                    positions[hash].hash = hash;
                    positions[hash].boardIndex = GetActiveBoardIndex(x, y, levelData);
                }
            }
        }

        public static SquarePosition New(int col, int row)
        {
            // Uses the same flat index as Init, so coordinates that may leave the padded range
            // should be checked with Contains first.
            return positions[(col + allocationOffset) + (row + allocationOffset)*allocationWidth]; 
        }
        
        public static bool Contains(int col, int row)
        {
            var hashIndex = (col + allocationOffset) + (row + allocationOffset)*allocationWidth;
            // Checks the column against the allocated width as well as the flat index range.
            return col + allocationOffset >= 0 && col + allocationOffset < allocationWidth
                && hashIndex < positions.Length && hashIndex >= 0;
        }

        static int GetActiveBoardIndex(int col, int row, LevelData levelData)
        {
            // With several board areas, the result is the 1-based index of the first area
            // containing the cell, or -1; a cell inside only the second area yields 2. With one
            // area or none, the result is 0 inside the level rectangle and -1 outside.
            if (levelData.boardAreas.Count > 1)
            {
                for (int i = 0; i < levelData.boardAreas.Count; i++)
                {
                    if (col >= levelData.boardAreas[i].startX 
                        && col <= levelData.boardAreas[i].endX
                        && row >= levelData.boardAreas[i].startY 
                        && row <= levelData.boardAreas[i].endY)
                    {                        
                        return i + 1;
                    }
                }

                return -1;                
            }            
            else if( col >= 0 && col <= levelData.width-1 && row >= 0  && row <= levelData.height-1)
            {
                return 0;
            }
            return -1;
        }

        public static SquarePosition PosFromVector2(Vector2 vector)
        { 
            // Rounds each component, so (1.6, -0.4) becomes [2,0]; the result is a new object
            // rather than the interned one.
            return new SquarePosition(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y));
        }

        public Vector2 ToVector2()
        {
            return new Vector2(col, row);            
        }

        public Vector2 ToVector3()
        {
            // The Vector3 converts implicitly to the Vector2 return type, so z is dropped.
            return new Vector3(col, row, 0);
        }

        public override string ToString()
        {
            return "[" + col + "," + row + "]";
        }

        public override int GetHashCode()
        {
            // Derived from col and row only, so it agrees with Equals for interned and uninterned
            // instances.
            return unchecked((col * 397) ^ row);
        }

        public override bool Equals(object obj)
        {
            // Compares by value, so an uninterned position equals the interned one with the same
            // coordinates.
            var o = (SquarePosition)obj;
            return o.col == col && o.row == row;
        }

        public static SquarePosition operator + (SquarePosition c1, SquarePosition c2)
        { 
            // Results come from the interned table, so sums such as Up + Up must stay inside the
            // padded range.
            return SquarePosition.New(c1.col + c2.col, c1.row + c2.row);
        }

        public static SquarePosition operator - (SquarePosition c1, SquarePosition c2)
        { 
            return SquarePosition.New(c1.col - c2.col, c1.row - c2.row);
        }

        public static SquarePosition operator *(SquarePosition c1, int x)
        {
            return SquarePosition.New(c1.col * x, c1.row * x);
        }

        // distance
        public float Magnitude()
        {
            return Mathf.Sqrt(col * col + row * row);
        }        

        // angle
        public float Angle()
        {
            // Atan2(0, 0) is 0, so the result is the direction of (col, row) in degrees from the
            // positive x axis, wrapped to -180..180; Up gives 90, Down gives -90 and Left gives
            // 180.
            float angle = Mathf.Atan2(0, 0); 
            float angle2 = Mathf.Atan2(row, col); 
            
            angle *= Mathf.Rad2Deg;
            angle2 *= Mathf.Rad2Deg;
            
            return Mathf.DeltaAngle(angle, angle2);            
        }

        public float EuclideanDistanceTo(SquarePosition distanceTo)
        {
            var difx = col - distanceTo.col;
            var dify = row - distanceTo.row;

            return Mathf.Sqrt(difx * difx + dify * dify);
        }

        public static float EuclideanDistanceBetween(SquarePosition a, SquarePosition b)
        {
            var difx = a.col - b.col;
            var dify = a.row - b.row;

            return Mathf.Sqrt(difx * difx + dify * dify);
        }
        
        public float SingleDistanceTo(SquarePosition distanceTo)
        {
            // The larger of the two axis differences, counting diagonal steps as one; [0,0] to
            // [2,-3] is 3.
            return Mathf.Max(Mathf.Abs(col - distanceTo.col), Mathf.Abs(row - distanceTo.row));
        }
    }
}
