/*
 * Brings a container's drop and obstacle visuals into line with its model. With obstacles present,
 * any obstacle flagged hideDrop hides and clears the drop, and any flagged haltDropAnimation
 * freezes it. With no obstacles, the drop is shown idling, and an empty container is left
 * untouched.
 */
using UnityEngine;

namespace Match3
{
	public class ContainerView : MonoBehaviour
	{
		public ContainerModel model;

		public ContainerController controller;

		public void SetModel(ContainerModel model, ContainerController controller)
		{
			this.model = model;
			this.controller = controller;
		}

		/// <summary>
		/// Updates the view.
		/// </summary>
		public void UpdateView()
		{
			if (model.HasObstacle())
			{
				ObstacleModel priorObstacle = model.GetPriorObstacle();
				if (model.HasDrop())
				{
					controller.dropController.gameObject.SetActive(true);
					bool hideDrop = false;
					foreach (var obstacleModel in model.obstacles)
					{
						if (obstacleModel.hideDrop)
						{
							hideDrop = true;
							break;
						}
					}
					// A frozen drop stays frozen even when shown, because idle resumes only when
					// no obstacle halted it.
					bool isFrozen = false;
					if (controller.dropController.gameObject.activeSelf)
					{
						foreach (var obstacleModel in model.obstacles)
						{
							if (obstacleModel.haltDropAnimation)
							{
								controller.dropController.FreezeAnimation();
								isFrozen = true;
								break;
							}
						}
					}
					else
					{
						controller.dropController.ContinueIdle();
					}
					if (hideDrop)
					{
						controller.dropController.Clear();
						controller.dropController.gameObject.SetActive(false);
					}
					else
					{
						controller.dropController.gameObject.SetActive(true);
						if (!isFrozen)
						{
							controller.dropController.ContinueIdle();
						}
					}
				}
				// Among obstacles flagged haltAnimationWhenNotPrior, only the prior one keeps
				// idling and the rest freeze. Obstacles without a registered controller are
				// skipped.
				foreach (var obstacleModel in model.obstacles)
				{
					if (obstacleModel.haltAnimationWhenNotPrior && controller.obstacleControllers.ContainsKey(obstacleModel))
					{
						if (obstacleModel != priorObstacle)
						{
							controller.obstacleControllers[obstacleModel].FreezeAnimation();
						}
						else
						{
							controller.obstacleControllers[obstacleModel].ContinueIdle();
						}
					}
				}
			}
			else if (model.HasDrop())
			{
				controller.dropController.gameObject.SetActive(true);
				controller.dropController.ContinueIdle();
			}
		}
	}
}
