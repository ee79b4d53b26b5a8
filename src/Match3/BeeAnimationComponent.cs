/*
 * Flies a pooled bee along one of four editor-drawn paths, extends that path in straight steps out
 * to a far corner, keeps the bee facing its direction of travel, and despawns it when the flight
 * ends. A counter shared by all bees picks the next corner on each spawn, so successive bees cycle
 * through top-left, top-right, bottom-left and bottom-right. OnEnable starts the flight and
 * OnDisable stops it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BeeAnimationComponent : AnimationCompleteComponent
    {
        public GameObject beeObject;

        [Header("Paths")]
        public DOTweenPath topLeftPath;
        public DOTweenPath topRightPath;
        public DOTweenPath bottomLeftPath;
        public DOTweenPath bottomRightPath;

        [Header("Bee parameters")]
        public float speed = 10f;
        public Ease curveEaseType = Ease.InSine;

        /// <summary>
        /// Static, so every bee shares it; each spawn reads it modulo 4 and then adds one. Example:
        /// a value of 5 gives 5 % 4 = 1, the top-right path and an end point of (20, 20).
        /// </summary>
        static int pathIndex = 0;

        Vector3 initialLocalPosition;
        Quaternion initialLocalRotation;
        bool initialPoseStored;

        void OnEnable()
        {
            // Runs on every spawn from the pool; a reused bee starts again from its original pose.
            if (!initialPoseStored)
            {
                initialLocalPosition = beeObject.transform.localPosition;
                initialLocalRotation = beeObject.transform.localRotation;
                initialPoseStored = true;
            }
            else
            {
                beeObject.transform.localPosition = initialLocalPosition;
                beeObject.transform.localRotation = initialLocalRotation;
            }
            Vector3 end;
            DOTweenPath path = topLeftPath;
            if (pathIndex % 4 == 0)
            {
                path = topLeftPath;
                end = new Vector3(-20f, 20f);
            }
            else if (pathIndex % 4 == 1)
            {
                path = topRightPath;
                end = new Vector3(20f, 20f);
            }
            else if (pathIndex % 4 == 2)
            {
                path = bottomLeftPath;
                end = new Vector3(-20f, -20f);
            }
            else
            {
                path = bottomRightPath;
                end = new Vector3(20f, -20f);
            }

            pathIndex++;
            beeObject.transform.Rotate(0, 0, 45f);

            List<Vector3> waypoints = new List<Vector3>();

            var oldEnd = path.wps[path.wps.Count - 1];

            foreach (var wypoint in path.wps)
            {
                waypoints.Add(wypoint);
            }

            var start = waypoints[waypoints.Count - 1];
            
            // About one extra waypoint every 2 units. Example: from (0, 0) to (-20, 20) the
            // distance is about 28.3, so steps is about 14.1 and vec has length 2. The loop adds
            // 14 points, and the exact end is appended after it. When start equals end, steps is 0
            // and the loop adds nothing.
            var steps = (end - start).magnitude / 2;
            var vec = (end - start) / steps;

            for (int i = 0; i < (int)steps; i++)
            {
                waypoints.Add(start + vec);
                start += vec;
            }
            
            waypoints.Add(end);

            Vector2 oldPosition = beeObject.transform.position;

            // Takes the heading from the previous update's position to the current one, measured
            // from +x, and makes it the local z rotation; if the bee did not move, the angle is 0.
            System.Action lookAt = () =>
            {
                var newPosition = (Vector2)beeObject.transform.position;
                var v = newPosition - oldPosition;
                var angle = Vector2.SignedAngle(Vector2.right, v);

                beeObject.transform.localRotation = Quaternion.identity;
                beeObject.transform.Rotate(0, 0, angle);

                oldPosition = newPosition;
            };

            // Speed-based, so speed is units per second along the path, not a duration; DOPath
            // moves the world position, so the corner end points are world coordinates.
            beeObject.transform.DOPath(waypoints.ToArray(), speed, PathType.CatmullRom, PathMode.Full3D, 10, Color.white)
                .SetSpeedBased()
                .SetEase(curveEaseType)
                .SetOptions(false, AxisConstraint.None, AxisConstraint.None)
                .OnUpdate(() => lookAt())
                .OnComplete(() => TrashMan.despawn(gameObject));
        }

        void OnDisable()
        {
            // A bee put back in the pool stops its flight, so only the flight of its next spawn
            // moves or despawns it.
            if (beeObject != null) beeObject.transform.DOKill();
        }
    }
}
