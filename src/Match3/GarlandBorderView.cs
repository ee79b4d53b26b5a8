/*
 * Draws a border piece across each edge between two orthogonally neighbouring squares whose
 * GetPriorObstacle results are both garlands. Pieces sit in a two-level map keyed by one square
 * and then the other. Each edge is filed under only one of its two orders, so the same edge never
 * gets two pieces. Updating a square rechecks its four edges, creating or destroying pieces.
 * ClearBorders destroys all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GarlandBorderView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;

        /// <summary>
        /// Outer key is the square a piece is filed under, inner key the neighbour on the other
        /// side of that edge.
        /// </summary>
        private Dictionary<SquarePosition, Dictionary<SquarePosition, GameObject>> borders = new Dictionary<SquarePosition, Dictionary<SquarePosition, GameObject>>();

        public GarlandBorderView() : base()
        {
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            UpdateBordersAt(position, position + SquarePosition.Up);
            UpdateBordersAt(position, position + SquarePosition.Down);
            UpdateBordersAt(position, position + SquarePosition.Right);
            UpdateBordersAt(position, position + SquarePosition.Left);
        }

        public void UpdateBordersAt(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            var from = primaryPosition;
            var to = secondaryPosition;

            // Picks the order to file this edge under. It keeps primary→secondary when that entry
            // exists or when the reverse entry cannot exist. Otherwise it uses secondary→primary
            // when secondary has a map, and otherwise it starts a map for primary. Example: an
            // edge stored as B→A is checked with (A, B) while A has a map; A lacks B and B has A,
            // so from becomes B.
            if (borders.ContainsKey(primaryPosition) && (borders[primaryPosition].ContainsKey(secondaryPosition) || !borders.ContainsKey(secondaryPosition) || !borders[secondaryPosition].ContainsKey(primaryPosition)))
            {
            }
            else if (borders.ContainsKey(secondaryPosition))
            {
                from = secondaryPosition;
                to = primaryPosition;
            }
            else
            {
                borders.Add(primaryPosition, new Dictionary<SquarePosition, GameObject>());
            }

            if (CheckPositions(primaryPosition, secondaryPosition))
            {
                if (borders[from].ContainsKey(to))
                {
                    return;
                }

                var fromWorld = BoardManager.Instance.SquarePositionToRealGlobalPosition(from);
                var toWorld = BoardManager.Instance.SquarePositionToRealGlobalPosition(to);

                var border = Instantiate(borderPrefab, (fromWorld + toWorld) / 2f, Quaternion.identity, borderRoot);
                border.transform.localRotation = Quaternion.identity;
                borders[from].Add(to, border);

                // An edge between rows keeps the prefab's rotation; an edge between columns turns
                // it 90 degrees about z.
                var dif = to - from;
                if (dif.col != 0)
                {
                    border.transform.Rotate(0, 0, 90f);
                }
            }
            else
            {
                if (!borders[from].ContainsKey(to))
                {
                    return;
                }

                Destroy(borders[from][to]);
                borders[from].Remove(to);
            }
        }

        public void ClearBorders()
        {
            // The map is emptied only after the loop, because a Dictionary cannot be changed while
            // it is being enumerated.
            foreach (var pos in borders.Keys)
            {
                foreach (var border in borders[pos].Values)
                {
                    Destroy(border);
                }
            }

            borders.Clear();
        }

        /// <summary>
        /// Both squares need obstacles; a garland counts only if GetPriorObstacle returns it.
        /// </summary>
        public bool CheckPositions(SquarePosition primaryPosition, SquarePosition secondaryPosition)
        {
            if (primaryPosition.squareModel.HasObstacle() && secondaryPosition.squareModel.HasObstacle())
            {
                var primaryObstacle = primaryPosition.squareModel.container.GetPriorObstacle();
                if (ObstacleManager.Instance.IsGarland(primaryObstacle.type))
                {
                    var secondaryObstacle = secondaryPosition.squareModel.container.GetPriorObstacle();
                    if (ObstacleManager.Instance.IsGarland(secondaryObstacle.type))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
