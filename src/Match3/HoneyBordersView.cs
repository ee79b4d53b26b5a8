/*
 * Keeps one HoneyBorderView per grid point, keyed by the position's hash. The first request for a
 * point creates the piece, and later requests only recompute its sprite. ClearBorders destroys
 * every piece and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class HoneyBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;

        int offset = 1;

        private Dictionary<int, HoneyBorderView> borders = new Dictionary<int, HoneyBorderView>();

        public HoneyBordersView() : base()
        {
        }

        public void UpdateBordersAt(SquarePosition position)
        {
            // Positions with equal hash values share a single piece.
            if (borders.ContainsKey(position.hash))
            {
                var innerFake = borders[position.hash];
                innerFake.SetBorder();
                return;
            }
            else
            {
                var fromWorld1 = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                // Half a unit up and right of the square, toward the Up, Right and TopRight
                // squares that SetBorder also inspects.
                var delta = new Vector3(fromWorld1.x + 0.5f, fromWorld1.y + 0.5f);

                var gameObj = Instantiate(borderPrefab, delta, Quaternion.identity, borderRoot);
                var fake = gameObj.GetComponent<HoneyBorderView>();
                // SetBorder reads the stored position, so SetPos must run before it.
                fake.SetPos(position);
                fake.SetBorder();
                borders.Add(position.hash, fake);
            }
        }

        public void ClearBorders()
        {
            foreach (var border in borders.Values)
            {
                Destroy(border.gameObject);
            }

            borders.Clear();
        }
    }
}
