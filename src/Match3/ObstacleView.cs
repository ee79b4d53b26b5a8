/*
 * Base view for every obstacle. It keeps the model it is given, does nothing on a type change, and
 * sets the draw order on one renderer; subclasses override these two hooks.
 */
using UnityEngine;

namespace Match3
{
	public class ObstacleView : MonoBehaviour
	{
		public SpriteRenderer defaultSpriteRenderer;

		protected ObstacleModel obstacleModel;
		public int baseSortingOrder;

		public void SetModel(ObstacleModel obstacleModel)
		{
			this.obstacleModel = obstacleModel;
		}

		virtual public void SetObstacleType(ObstacleType type)
		{
			
		}
		
		virtual public void SetOrderLayer(int order)
		{
			// Without a default renderer the order is dropped; BreadsterObstacleView overrides
			// this to shift all its child renderers instead.
			if (defaultSpriteRenderer != null)
			{
				defaultSpriteRenderer.sortingOrder = order;
			}
		}
	}
}
