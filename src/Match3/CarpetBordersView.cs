/*
 * Keeps one carpet border tile per position hash. It creates the tile on its first update and only
 * recomputes the sprite on later updates. ClearBorders destroys every tile and empties the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class CarpetBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;

        Dictionary<int, CarpetBorderView> borders = new Dictionary<int, CarpetBorderView>();

        public void UpdateBordersAt(SquarePosition position)
        {
            if (borders.ContainsKey(position.hash))
            {
                var carpetBorderView = borders[position.hash];
                carpetBorderView.SetBorder();
            }
            else
            {
                Vector2 realPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                // The tile sits half a square up and right, at the corner it shares with the upper
                // and right cells that CarpetBorderView samples.
                Vector3 offsetVec = new Vector3(realPos.x + 0.5f, realPos.y + 0.5f);
                GameObject borderObj = Instantiate(borderPrefab, offsetVec, Quaternion.identity, borderRoot);
                CarpetBorderView tempBorderSquare = borderObj.GetComponent<CarpetBorderView>();
                tempBorderSquare.SetPos(position);
                tempBorderSquare.SetBorder();
                // Once stored, later updates for this position only re-run SetBorder on this tile.
                borders.Add(position.hash, tempBorderSquare);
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
