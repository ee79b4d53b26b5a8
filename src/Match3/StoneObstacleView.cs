/*
 * Shows a stone obstacle by swapping its sprite rather than by animating.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class StoneObstacleView : ObstacleView
    {
        public SpriteRenderer spriteRenderer;
        public Sprite stone1Sprite;
        public Sprite stone2Sprite;
        public Sprite stone3Sprite;

        /// <summary>
        /// Maps Stone1, Stone2 and Stone3 to their sprites. Any other type matches no case and
        /// leaves the current sprite in place, so passing a non-stone type changes nothing.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            switch (type)
            {
                case ObstacleType.Stone1:
                    spriteRenderer.sprite = stone1Sprite;
                    break;
                case ObstacleType.Stone2:
                    spriteRenderer.sprite = stone2Sprite;
                    break;
                case ObstacleType.Stone3:
                    spriteRenderer.sprite = stone3Sprite;
                    break;
            }
        }
    }
}
