using System;
using System.Collections.Generic;

namespace Match3
{
	public class ContainerModel
	{
		public Guid guid;

		public DropModel drop;

		public List<ObstacleModel> obstacles = new List<ObstacleModel>();

		ObstacleModel priorObstacle;

		public bool stable;

		public bool blockSwap;

		public ContainerModel()
		{
			guid = Guid.NewGuid();
		}

		/// <summary>
		/// Determines whether this instance has drop.
		/// </summary>
		/// <returns><c>true</c> if this instance has drop; otherwise, <c>false</c>.</returns>
        public bool HasDrop()
		{
			return drop != null;
		}

		/// <summary>
		/// Determines whether this instance has obstacle.
		/// </summary>
		/// <returns><c>true</c> if this instance has obstacle; otherwise, <c>false</c>.</returns>
		public bool HasObstacle()
		{
			return obstacles.Count > 0;
		}

		/// <summary>
		/// Determines whether this instance can move obstacle.
		/// </summary>
		/// <returns><c>true</c> if this instance can move obstacle; otherwise, <c>false</c>.</returns>
		public bool CanMoveObstacle()
		{
			foreach (ObstacleModel obstacleModel in obstacles)
			{
                if (!obstacleModel.isMovable)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether this instance is swapable.
		/// </summary>
		/// <returns><c>true</c> if this instance is swapable; otherwise, <c>false</c>.</returns>
		public bool IsSwapable()
		{
			foreach (ObstacleModel obstacleModel in obstacles)
			{
				if (!obstacleModel.isSwapable)
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Adds the obstacle model.
		/// </summary>
		/// <param name="obstacleModel">Obstacle model.</param>
		public void AddObstacleModel(ObstacleModel obstacleModel)
		{
			obstacles.Add(obstacleModel);
			RefreshPriorObstacle();
		}

		/// <summary>
		/// Removes the obstacle model.
		/// </summary>
		/// <param name="obstacleModel">Obstacle model.</param>
		public void RemoveObstacleModel(ObstacleModel obstacleModel)
		{
			obstacles.Remove(obstacleModel);
			RefreshPriorObstacle();
		}

		/// <summary>
		/// Replaces the obstacle model.
		/// </summary>
		/// <param name="oldModel">Old model.</param>
		/// <param name="newModel">New model.</param>
		public void ReplaceObstacleModel(ObstacleModel oldModel, ObstacleModel newModel)
		{
			// The new model goes to the end of the list, so the order of obstacles[0] can change.
			obstacles.Remove(oldModel);
			obstacles.Add(newModel);
			RefreshPriorObstacle();
		}

		/// <summary>
		/// Refreshs the prior obstacle.
		/// </summary>
		void RefreshPriorObstacle()
		{
			// The first obstacle with the highest priority wins on ties. Priorities below 0 are
			// never picked, and an empty list gives null.
			int maxPriority = -1;
			ObstacleModel newPriorObstacle = null;
			if (obstacles != null)
			{
				foreach (ObstacleModel obstacleModel in obstacles)
				{
					if (obstacleModel.priority > maxPriority)
					{
						maxPriority = obstacleModel.priority;
						newPriorObstacle = obstacleModel;
					}
				}
			}
			priorObstacle = newPriorObstacle;
		}

		/// <summary>
		/// Gets the prior obstacle.
		/// </summary>
		/// <returns>The prior obstacle.</returns>
		public ObstacleModel GetPriorObstacle()
		{
			return priorObstacle;
		}
	}
}
