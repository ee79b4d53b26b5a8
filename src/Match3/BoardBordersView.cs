/*
 * Builds one border tile for each grid corner of the current level and keeps them so they can be
 * destroyed later. Each tile sits half a square up and right of a square position, and
 * BorderSquareView picks its sprite from the four squares that meet there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class BoardBordersView : MonoBehaviour
    {
        public GameObject borderPrefab;
        public Transform borderRoot;

        int offset = 1;
        private List<GameObject> borders = new List<GameObject>();

        public void SetBorders()
        {
            // This drops references only, so SetBorders should follow ClearBorders or earlier
            // tiles stay in the scene untracked.
            borders.Clear();
            // Starting at -1 also covers the corners along the left and bottom edges; for example,
            // a 2x2 level loops x and y over -1 to 1, giving 9 tiles.
            for (int x = -offset; x < LevelManager.Instance.currentLevel.width; x++)
            {
                for (int y = -offset; y < LevelManager.Instance.currentLevel.height; y++)
                {
                    Vector2 realPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(x, y);
                    Vector3 offsetVec = new Vector3(realPos.x + 0.5f, realPos.y + 0.5f);
                    GameObject borderObj = Instantiate(borderPrefab, offsetVec, Quaternion.identity, borderRoot);
                    BorderSquareView tempBorderSquare = borderObj.GetComponent<BorderSquareView>();
                    tempBorderSquare.SetPos(SquarePosition.New(x, y));
                    tempBorderSquare.SetBorder();
                    borders.Add(borderObj);
                }
            }
        }

        public void ClearBorders()
        {
            foreach (var border in borders)
            {
                Destroy(border);
            }
            borders.Clear();
        }
    }
}
