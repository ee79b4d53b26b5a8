/*
 * Serializable description of one board cell: its coordinates, square type, starting drop,
 * obstacle list, spawn and exit flags, and spawn pattern.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    [Serializable]
    public class SquareData 
    {
        public int x;
        public int y;
        
        public SquareType squareType;	
        public DropData drop;
        public List<ObstacleData> obstacles = new List<ObstacleData>();
        public bool spawn;
        public bool exitPoint;
        public SpawnPatternData spawnPattern;

        public SquareData() { }

        public SquareData(int x, int y, SquareType type)
        {
            this.x = x;
            this.y = y;
            this.squareType = type;
        }

        public override string ToString()
        {
            // Reads drop.dropType, so this only works once drop has been set.
            return "[" + x + "," + y + "] " + squareType.ToString() + " " + drop.dropType.ToString();
        }


    }
}
