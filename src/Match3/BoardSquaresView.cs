/*
 * Spawns a SquareView for every Base square of the current level, keyed by position, and adds a
 * pooled idle animation on each exit point. ClearSquareObjects removes them all. Each square's
 * debug overlay is destroyed unless the cheat manager allows cheating. When cheating is allowed,
 * the overlay is shown or hidden according to the DebugManager square-debug flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BoardSquaresView : MonoBehaviour
    {
        public GameObject squarePrefab;
        public GameObject offsetSquarePrefab;
        public GameObject exitPointAnimationPrefab;
        public Transform squareRoot;

        /// <summary>
        /// AnimateSquare reads this by indexer, so it must be given the position of a Base square
        /// added by SetSquares, or the lookup throws.
        /// </summary>
        public Dictionary<SquarePosition, SquareView> squareObjects = new Dictionary<SquarePosition, SquareView>();
        Dictionary<SquarePosition, GameObject> offsetObjects = new Dictionary<SquarePosition, GameObject>();
        List<GameObject> exitPointAnimations = new List<GameObject>();

        public void SetSquares()
        {
            // Only references are cleared here, so call ClearSquareObjects first to remove the
            // previous level's objects.
            squareObjects.Clear();
            offsetObjects.Clear();
            foreach (var square in LevelManager.Instance.currentLevel.squares.Values)
            {
                Vector3 globalPos = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);

                // Squares of any other type get no view object and no exit point animation.
                if (square.type == SquareType.Base)
                {
                    GameObject go = Instantiate(squarePrefab, globalPos, Quaternion.identity);
                    go.transform.SetParent(squareRoot);
                    SquareView sq = go.GetComponent<SquareView>();
                    sq.SetSquare(square);
                    // Add throws if two Base squares share the same position.
                    squareObjects.Add(square.pos, sq);
                    if (square.isExitPoint)
                    {
                        AnimateExitPoint(globalPos);
                    }

                    var squareDebugView = sq.squareDebugView;

                    // Without cheat rights the debug view's object is destroyed so it never shows.
                    // With them it receives the square, and its enabled flag follows the debug
                    // setting.
                    if (!FluxCore.SingletonComponent<com.calnero.managers.cheatManager.CheatManager>.Instance.CanCheat())
                    {
                        Destroy(squareDebugView.gameObject);
                    }
                    else
                    {
                        squareDebugView.SetSquare(square);

                        if (DebugManager.Instance.enableSquareDebug)
                        {
                            squareDebugView.enabled = true;
                        }
                        else
                        {
                            squareDebugView.enabled = false;
                        }
                    }

                    // The debug action component is given the square in both branches, whatever
                    // the cheat rights.
                    var squareDebugAction = go.GetComponent<SquareDebugActionComponent>();
                    squareDebugAction.SetSquare(square);
                }
            }
        }

        public void AnimateSquare(SquarePosition position)
        {
            squareObjects[position].AnimateShine();
        }

        void AnimateExitPoint(Vector3 position)
        {
            // The animation comes from the TrashMan pool, so ClearSquareObjects returns it with
            // despawn instead of Destroy.
            GameObject go = TrashMan.spawn(exitPointAnimationPrefab, position, Quaternion.identity);
            go.transform.SetParent(squareRoot);
            go.GetComponent<Animator>().Play("Idle");

            exitPointAnimations.Add(go);
        }

        /// <summary>
        /// Each collection is emptied right after its loop, so the next SetSquares starts with no
        /// stale entries.
        /// </summary>
        public void ClearSquareObjects()
        {
            foreach (var squareObject in squareObjects.Values)
            {
                Destroy(squareObject.gameObject);
            }
            squareObjects.Clear();
            foreach (var offsetObject in offsetObjects.Values)
            {
                Destroy(offsetObject.gameObject);
            }
            offsetObjects.Clear();
            foreach (var exitPointAnimation in exitPointAnimations)
            {
                TrashMan.despawn(exitPointAnimation);
            }
            exitPointAnimations.Clear();
        }
    }
}
