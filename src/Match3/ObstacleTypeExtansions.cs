/*
 * Extension helpers on ObstacleType: GetBaseType maps a level to the first value of its block of
 * ten, and IsWall reports whether the type is one of the four wall directions.
 */
namespace Match3
{
	public static class ObstacleTypeExtansions
	{
		public static ObstacleType GetBaseType(this ObstacleType obstacleType)
		{
			if (obstacleType == ObstacleType.None)
			{
				return obstacleType;
			}

			// For a value of 23: 23 % 10 is 3, so it becomes 20 and then 21. A multiple of ten
			// such as 30 gives 31.
			int typeInt = (int)obstacleType;
			typeInt -= typeInt % 10;
			typeInt += 1;

			return (ObstacleType)typeInt;
		}

        public static bool IsWall(this ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.WallLeft || 
                obstacleType == ObstacleType.WallRight || 
                obstacleType == ObstacleType.WallUp || 
                obstacleType == ObstacleType.WallDown)
            {
                return true;
            }

            return false;
        }
	}
}
