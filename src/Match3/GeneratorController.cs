/*
 * Drives a generator tile. SetPattern hands the spawn pattern to GeneratorView, which builds
 * thumbnails from it. AnimateSpawn plays the generator's action state and asks the view to animate
 * the spawned item's thumbnail. Only the drop and obstacle types accepted by the IsGeneratorType
 * overloads trigger this, and they are the same types GeneratorView makes thumbnails for.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GeneratorController : MonoBehaviour
    {
        public GeneratorView generatorView;
        public Animator animator;

        private SpawnPatternModel spawnPattern;

        public void SetPattern(SpawnPatternModel spawnPattern)
        {
            this.spawnPattern = spawnPattern;

            generatorView.SetPattern(spawnPattern);
        }

        /// <summary>
        /// A generator drop takes priority over obstacles; otherwise only the first generator
        /// obstacle in the list animates. The chosen type must be in the pattern given to
        /// SetPattern, because the view looks up its thumbnail by key.
        /// </summary>
        public void AnimateSpawn(DropType selectedDrop, List<ObstacleType> selectedObstacles)
        {
            if (IsGeneratorType(selectedDrop))
            {
                // Layer -1 with normalized time 0 restarts the state from its beginning, and
                // Update(0) applies that pose in the same frame.
                animator.Play("Generator_Action", -1, 0);
                animator.Update(0);
                generatorView.AnimateSpawn(selectedDrop);
            }
            else
            {
                foreach (ObstacleType obstacleType in selectedObstacles)
                {
                    if (IsGeneratorType(obstacleType))
                    {
                        animator.Play("Generator_Action", -1, 0);
                        animator.Update(0);
                        generatorView.AnimateSpawn(obstacleType);
                        return;
                    }
                }
            }
        }

        public bool IsGeneratorType(DropType dropType)
        {
            switch (dropType)
            {
                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsGeneratorType(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Coconut1:
                case ObstacleType.Coconut2:
                case ObstacleType.Coconut3:
                case ObstacleType.IceCream1:
                    return true;
                default:
                    return false;
            }
        }
    }
}
