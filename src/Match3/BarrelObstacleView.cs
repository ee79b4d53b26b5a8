/*
 * Picks the barrel's sprite for its level: each of Barrel1, Barrel2 and Barrel3 gets its own
 * sprite on the one renderer.
 */
using UnityEngine;

namespace Match3
{
	public class BarrelObstacleView : ObstacleView
	{
		public SpriteRenderer spriteRenderer;

		public Sprite barrel1Sprite;
		public Sprite barrel2Sprite;
		public Sprite barrel3Sprite;

		public override void SetObstacleType(ObstacleType type)
		{
			// Any type other than the three barrel levels leaves the current sprite as it is.
			switch (type)
			{
				case ObstacleType.Barrel1:
				{
					spriteRenderer.sprite = barrel1Sprite;
					break;
				}
				case ObstacleType.Barrel2:
				{
					spriteRenderer.sprite = barrel2Sprite;
					break;
				}
				case ObstacleType.Barrel3:
				{
					spriteRenderer.sprite = barrel3Sprite;
					break;
				}
			}
		}
	}
}
