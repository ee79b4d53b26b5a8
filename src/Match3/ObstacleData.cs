/*
 * Serializable holder for one obstacle type, None unless set.
 */
using UnityEngine;

namespace Match3
{
	[System.Serializable]
	public class ObstacleData
	{
		public ObstacleType obstacleType = ObstacleType.None;

		public ObstacleData() { }
		public ObstacleData(ObstacleType type) { obstacleType = type; }
	}
}
