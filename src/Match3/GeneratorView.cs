/*
 * Shows, on a generator, thumbnails of the special drops and obstacles its spawn pattern can
 * produce, and animates one when it spawns. SetPattern collects the distinct generator types in
 * the pattern and picks the placeholder layout for one, two or three items. It then instantiates a
 * thumbnail prefab under each placeholder and records it in a per-type dictionary. Each
 * AnimateSpawn overload looks up that thumbnail, hides it and plays a pooled copy of the same
 * prefab falling from its spot. The thumbnail then returns with a born animation. SetPattern must
 * run before any AnimateSpawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GeneratorView : MonoBehaviour
    {
        /// <summary>
        /// Placeholder lists chosen by item count. Each list needs at least as many transforms as
        /// its count, because thumbnails fill them by index.
        /// </summary>
        public List<Transform> oneItemLayoutPlaceholders;
        public List<Transform> twoItemLayoutPlaceholders;
        public List<Transform> threeItemLayoutPlaceholders;

        /// <summary>
        /// These prefabs serve both as thumbnails and as pooled fall animations, so each needs an
        /// Animator and a GeneratorThumbnailComponent.
        /// </summary>
        public GameObject bomb;
        public GameObject fireworkV;
        public GameObject fireworkH;
        public GameObject plane;
        public GameObject rainbow;
        public GameObject icecream1;
        public GameObject coconut1;
        public GameObject coconut2;
        public GameObject coconut3;

        public Match3SoundComponent actionAudio;

        private SpawnPatternModel spawnPattern;

        /// <summary>
        /// Thumbnail instances keyed by type, rebuilt by SetPattern and read by AnimateSpawn.
        /// </summary>
        private Dictionary<DropType, GameObject> dropThumbnails = new Dictionary<DropType, GameObject>();

        private Dictionary<ObstacleType, GameObject> obstacleThumbnails = new Dictionary<ObstacleType, GameObject>();

        public void SetPattern(SpawnPatternModel spawnPattern)
        {
            this.spawnPattern = spawnPattern;
            // Clearing forgets the previous pattern's entries, so the Add calls below cannot hit
            // an existing key.
            dropThumbnails.Clear();
            obstacleThumbnails.Clear();

            // The sets keep each type once however many pattern items use it, so three bomb items
            // still give one bomb thumbnail.
            HashSet<DropType> visibleDropTypes = new HashSet<DropType>();
            HashSet<ObstacleType> visibleObstacleTypes = new HashSet<ObstacleType>();
            foreach (var patternItem in spawnPattern.patternItems)
            {
                switch (patternItem.dropType)
                {
                    case DropType.Bomb:
                    case DropType.FireworkHorizontal:
                    case DropType.FireworkVertical:
                    case DropType.Rainbow:
                    case DropType.Plane:
                        visibleDropTypes.Add(patternItem.dropType);
                        break;
                    default:
                        break;
                }

                switch (patternItem.obstacleType)
                {
                    case ObstacleType.Coconut1:
                    case ObstacleType.Coconut2:
                    case ObstacleType.Coconut3:
                    case ObstacleType.IceCream1:
                        visibleObstacleTypes.Add(patternItem.obstacleType);
                        break;
                    default:
                        break;
                }
            }

            List<Transform> layoutPlaceholders = oneItemLayoutPlaceholders;
            // Counts distinct types across both sets: one bomb plus two coconut kinds makes 3 and
            // selects the three-item layout. Any other count logs an error and keeps the one-item
            // layout. With zero items the loops below place nothing.
            switch (visibleDropTypes.Count + visibleObstacleTypes.Count)
            {
                case 1:
                    {
                        layoutPlaceholders = oneItemLayoutPlaceholders;
                    }
                    break;

                case 2:
                    {
                        layoutPlaceholders = twoItemLayoutPlaceholders;
                    }
                    break;

                case 3:
                    {
                        layoutPlaceholders = threeItemLayoutPlaceholders;
                    }
                    break;

                default:
                    Debug.LogError("GeneratorView: More than 3 items");
                    break;
            }

            // placeholderIndex counts the thumbnails placed across both loops, so drops take the
            // first slots and obstacles follow. Order within each set follows the set's
            // enumeration.
            GameObject thumbnailObj = null;
            int placeholderIndex = 0;
            foreach (DropType dropType in visibleDropTypes)
            {
                switch (dropType)
                {
                    case DropType.Bomb:
                        // Instantiate with a parent keeps the given world position, so
                        // localPosition is zeroed next to sit the thumbnail on its placeholder.
                        thumbnailObj = Instantiate(bomb, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case DropType.FireworkHorizontal:
                        thumbnailObj = Instantiate(fireworkH, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case DropType.FireworkVertical:
                        thumbnailObj = Instantiate(fireworkV, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case DropType.Plane:
                        thumbnailObj = Instantiate(plane, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case DropType.Rainbow:
                        thumbnailObj = Instantiate(rainbow, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;
                    default:
                        break;
                }

                // Only handled types reach the sets, so each key maps to the thumbnail made in
                // this iteration.
                dropThumbnails.Add(dropType, thumbnailObj);
            }

            foreach (ObstacleType obstacleType in visibleObstacleTypes)
            {
                switch (obstacleType)
                {
                    case ObstacleType.IceCream1:
                        thumbnailObj = Instantiate(icecream1, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case ObstacleType.Coconut1:
                        thumbnailObj = Instantiate(coconut1, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case ObstacleType.Coconut2:
                        thumbnailObj = Instantiate(coconut2, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    case ObstacleType.Coconut3:
                        thumbnailObj = Instantiate(coconut3, Vector3.zero, Quaternion.identity, layoutPlaceholders[placeholderIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        ++placeholderIndex;
                        break;

                    default:
                        break;
                }

                obstacleThumbnails.Add(obstacleType, thumbnailObj);
            }
        }

        public void AnimateSpawn(DropType dropType)
        {
            // Throws KeyNotFoundException unless dropType was in the pattern given to SetPattern.
            GameObject thumbnailObj = dropThumbnails[dropType];
            thumbnailObj.SetActive(false);

            GameObject animationObj = null;
            switch (dropType)
            {
                case DropType.Bomb:
                    // The animated copy is taken from TrashMan at the thumbnail's world position
                    // and is later despawned back rather than destroyed.
                    animationObj = TrashMan.spawn(bomb, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.FireworkHorizontal:
                    animationObj = TrashMan.spawn(fireworkH, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.FireworkVertical:
                    animationObj = TrashMan.spawn(fireworkV, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.Plane:
                    animationObj = TrashMan.spawn(plane, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.Rainbow:
                    animationObj = TrashMan.spawn(rainbow, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                default:
                    break;
            }

            // Restarts the fall state from its beginning and applies it at once through Update(0).
            animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
            animationObj.GetComponent<Animator>().Update(0);

            // When the fall finishes, the copy goes back to TrashMan and the hidden thumbnail
            // reappears and plays its born state.
            animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() =>
            {
                TrashMan.despawn(animationObj);
                thumbnailObj.SetActive(true);

                thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
                thumbnailObj.GetComponent<Animator>().Update(0);

                // Replaces any start-fall callback the thumbnail held with an empty one.
                thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() =>
                {
                });
            });

            // The sound starts together with the fall, not after the completion callback.
            actionAudio.PlayAudio();
        }

        public void AnimateSpawn(ObstacleType obstacleType)
        {
            // Mirrors the drop overload for obstacle thumbnails, so the type must have been placed
            // by SetPattern.
            GameObject thumbnailObj = obstacleThumbnails[obstacleType];
            // Hidden so that only the falling copy shows until the completion callback reactivates
            // it.
            thumbnailObj.SetActive(false);

            GameObject animationObj = null;
            switch (obstacleType)
            {
                case ObstacleType.IceCream1:
                    animationObj = TrashMan.spawn(icecream1, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut1:
                    animationObj = TrashMan.spawn(coconut1, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut2:
                    animationObj = TrashMan.spawn(coconut2, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut3:
                    animationObj = TrashMan.spawn(coconut3, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                default:
                    break;
            }

            animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
            animationObj.GetComponent<Animator>().Update(0);

            animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() =>
            {
                TrashMan.despawn(animationObj);
                thumbnailObj.SetActive(true);

                thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
                thumbnailObj.GetComponent<Animator>().Update(0);

                thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() =>
                {
                });
            });

            actionAudio.PlayAudio();
        }
    }
}
