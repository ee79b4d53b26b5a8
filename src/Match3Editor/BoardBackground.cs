/*
 * Builds a background grid of width+1 by height+1 cells (8 by 10 for a 7 by 9 board), placing each
 * cell at x and y times its size. It then passes the table to Board.InitBoard, which keeps it for
 * border updates and builds the squares.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
	public class BoardBackground : MonoBehaviour {
		[SerializeField] private SquareBackground SquareBackgroundPrefab = null;
		[SerializeField] private Board Board = null;
		[SerializeField] private GridLayoutGroup GridLayoutGroup = null;
		private SquareBackground[,] _squareBackgroundTable = null;

		public void InitBoard(int width, int height) {
			GridLayoutGroup.constraintCount = height + 1;
			_squareBackgroundTable = new SquareBackground[width + 1, height + 1];
			for (int j = 0; j < width + 1; j++) {
				for (int i = 0; i < height + 1; i++) {
					SquareBackground square = Instantiate(SquareBackgroundPrefab, transform, false);
					square.Init(j, i);
					RectTransform rt = square.GetComponent<RectTransform>();
					rt.anchoredPosition = new Vector3(j * rt.sizeDelta.x, i * rt.sizeDelta.y, 0);
					square.name = string.Format("Background {0},{1}", j, i);
					_squareBackgroundTable[j, i] = square;
				}
			}
			Board.InitBoard(_squareBackgroundTable, width, height);
		}
	}
}
