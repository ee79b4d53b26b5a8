/*
 * Holds the editor's grid of Square objects and converts it to and from level data. InitBoard
 * builds the grid from a background table that BoardBackground makes one larger in each dimension.
 * Whenever GridDirty is set, the next LateUpdate refreshes borders, recomputes the offsets and
 * updates mini texts. Export methods read a window that starts at the offsets and shift
 * coordinates back to zero, while import methods write at the given coordinates directly.
 */
using Match3;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor {
	public class Board : MonoBehaviour {
		[SerializeField] private Square SquarePrefab = null;
		[SerializeField] private GridLayoutGroup GridLayoutGroup = null;
		[SerializeField] private RectTransform Viewport = null;

		int _width;
		int _height;
		/// <summary>
		/// These offsets are static, so every Board shares them. They hold the number of leading
		/// columns (x) and rows (y) without a base square.
		/// </summary>
		public static int offSetX = 0;
		public static int offSetY = 0;

		public bool GridDirty { get; set; }
		private Square[,] _squareTable = null;
		private SquareBackground[,] _squareBackgroundTable = null;

		public void InitBoard(SquareBackground[,] squareBackgroundTable, int width, int height) {
			_width = width;
			_height = height;
			GridLayoutGroup.constraintCount = height;
			_squareTable = new Square[width, height];
			_squareBackgroundTable = squareBackgroundTable;

			// Squares are created column by column and indexed [x, y], and each one is placed at x
			// and y times its own size.
			for (int j = 0; j < width; j++) {
				for (int i = 0; i < height; i++) {
					Square square = Instantiate(SquarePrefab, transform, false);
					_squareTable[j, i] = square;

					RectTransform rt = square.GetComponent<RectTransform>();
					rt.anchoredPosition = new Vector3(j * rt.sizeDelta.x, i * rt.sizeDelta.y, 0);
					square.Init(j, i, Viewport);
					square.name = string.Format("Square {0},{1}", j, i);
				}
			}
			// Border, offset and mini-text setup is deferred to the next LateUpdate.
			GridDirty = true;
		}

		private void LateUpdate() {
			if (GridDirty) {
				SetBorderAll();
				CalculateOffsets();
				SetAllMiniTexts();
				GridDirty = false;
			}
		}

		/// <summary>
		/// Walks the width-by-height window from the offsets row by row, so squares come out in
		/// row-major order. Every square is added as returned, but gnomes and blocks are added only
		/// when their type is not None, with x and y shifted to start at zero. The window must fit
		/// the grid: with offSetX 2 on a 10-wide grid, width may be at most 8.
		/// </summary>
		public void GetSquaresAndGnomes(int width, int height, out List<SquareData> squares, out List<GnomeData> gnomes, out List<BlockData> blocks) {
			squares = new List<SquareData>();
			gnomes = new List<GnomeData>();
			blocks = new List<BlockData>();
			for (int i = offSetY; i < height + offSetY; i++) {
				for (int j = offSetX; j < width + offSetX; j++) {
					squares.Add(_squareTable[j, i].GetSquareData());
					var gnomeData = _squareTable[j, i].GetGnomeData();
					gnomeData.x -= offSetX;
					gnomeData.y -= offSetY;
					if (gnomeData.gnomeType != GnomeType.None) {
						gnomes.Add(gnomeData);
					}
					var blockData = _squareTable[j, i].GetBlockData();
					blockData.x -= offSetX;
					blockData.y -= offSetY;
					if (blockData.blockType != BlockType.None) {
						blocks.Add(blockData);
					}
				}
			}
		}

		/// <summary>
		/// Pairs the in and out portal squares by their portal index. The first end found creates a
		/// PortalData with -1, -1 for the missing end, and the other end is filled in later, so an
		/// index with only one end keeps -1 there.
		/// </summary>
		public void GetPortals(int width, int height, out List<PortalData> portals) {
			var portalsDict = new Dictionary<int, PortalData>();
			for (int i = offSetY; i < height + offSetY; i++) {
				for (int j = offSetX; j < width + offSetX; j++) {
					if (_squareTable[j, i].IsInPortal()) {
						var index = _squareTable[j, i].GetInPortalIndex();
						if (portalsDict.ContainsKey(index)) {
							portalsDict[index].SetInPosition(j - offSetX, i - offSetY);
						}
						else {
							portalsDict.Add(index, new PortalData(j - offSetX, i - offSetY, -1, -1));
						}
					}
					if (_squareTable[j, i].IsOutPortal()) {
						var index = _squareTable[j, i].GetOutPortalIndex();
						if (portalsDict.ContainsKey(index)) {
							portalsDict[index].SetOutPosition(j - offSetX, i - offSetY);
						}
						else {
							portalsDict.Add(index, new PortalData(-1, -1, j - offSetX, i - offSetY));
						}
					}
				}
			}
			portals = portalsDict.Values.ToList();
		}

		/// <summary>
		/// Clears each square's DataRecived flag, applies each record at its x and y, then resets
		/// any square that got no record to a default SquareData. This way squares missing from the
		/// list do not keep old data.
		/// </summary>
		public void SetSquares(List<SquareData> squares) {
			foreach (var square in _squareTable) {
				square.DataRecived = false;
			}

			foreach (var squareData in squares) {
				_squareTable[squareData.x, squareData.y].SetSquareData(squareData);
			}

			foreach (var square in _squareTable) {
				if (!square.DataRecived) {
					square.SetSquareData(new SquareData());
				}
			}
		}

		/// <summary>
		/// Unlike SetSquares, this only writes, so squares that are not in the list keep what they
		/// had; SetBlocks behaves the same way.
		/// </summary>
		public void SetGnomes(List<GnomeData> gnomes) {
			foreach (var gnome in gnomes) {
				_squareTable[gnome.x, gnome.y].SetGnomeData(gnome);
			}
		}

		public void SetBlocks(List<BlockData> blocks) {
			foreach (var block in blocks) {
				_squareTable[block.x, block.y].SetBlockData(block);
			}
		}

		/// <summary>
		/// Portals are numbered by their position in the list. An end with a negative coordinate,
		/// such as the -1 that GetPortals uses for a missing end, is skipped.
		/// </summary>
		public void SetPortals(List<PortalData> portals) {
			int i = 0;
			foreach (var portal in portals) {
				if (portal.inX >= 0 && portal.inY >= 0) {
					_squareTable[portal.inX, portal.inY].SetPortalData(i, true);
				}
				if (portal.outX >= 0 && portal.outY >= 0) {
					_squareTable[portal.outX, portal.outY].SetPortalData(i, false);
				}
				i++;
			}
		}

		/// <summary>
		/// Out-of-range coordinates give None instead of throwing, so neighbours past the edge can
		/// be probed.
		/// </summary>
		public SquareType GetSquareType(int x, int y) {
			if (x < _squareTable.GetLength(0) && y < _squareTable.GetLength(1) && x >= 0 && y >= 0 && _squareTable[x, y].IsBaseSquare()) {
				return SquareType.Base;
			}
			return SquareType.None;
		}

		/// <summary>
		/// Returns false with square set to null for out-of-range coordinates; any in-range square
		/// returns true.
		/// </summary>
		public bool TryGetSquare(int x, int y, out Square square) {
			square = null;
			if (x < _squareTable.GetLength(0) && y < _squareTable.GetLength(1) && x >= 0 && y >= 0) {
				square = _squareTable[x, y];
				return true;
			}
			else {
				return false;
			}
		}

		public int GetBaseSquareCount() {
			int count = 0;
			foreach (Square square in _squareTable) {
				if (square.IsBaseSquare()) {
					count++;
				}
			}
			return count;
		}

		[ContextMenu("SetBorderAll")]
		public void SetBorderAll() {
			foreach (var square in _squareBackgroundTable) {
				square.SetBorder();
			}
			Debug.Log("SetBorderAll called");
		}

		/// <summary>
		/// Counts leading columns, then leading rows, that hold no base square, stopping at the
		/// first one that does. If columns 0 and 1 are empty and column 2 has a base square,
		/// offSetX is 2. On a grid with no base squares, the offsets end up equal to the width and
		/// height.
		/// </summary>
		private void CalculateOffsets() {
			offSetX = 0;
			offSetY = 0;
			for (int i = 0; i < _width; i++) {
				int j;
				for (j = 0; j < _height; j++) {
					if (_squareTable[i, j].IsBaseSquare()) {
						break;
					}
				}
				if (j == _height) {
					offSetX++;
				}
				else {
					break;
				}
			}
			for (int i = 0; i < _height; i++) {
				int j;
				for (j = 0; j < _width; j++) {
					if (_squareTable[j, i].IsBaseSquare()) {
						break;
					}
				}
				if (j == _width) {
					offSetY++;
				}
				else {
					break;
				}
			}
		}

		/// <summary>
		/// Scans from the right for the last column with a base square and measures it from offSetX
		/// as of the last dirty LateUpdate. For example, last column 7 with offSetX 2 gives 6. A
		/// grid without base squares logs an error and returns 6.
		/// </summary>
		public int GetDataWidth() {
			for (int i = _width - 1; i >= 0; i--) {
				int j;
				for (j = 0; j < _height; j++) {
					if (_squareTable[i, j].IsBaseSquare()) {
						return i + 1 - offSetX;
					}
				}
			}
			Debug.LogError("Error data width.");
			return 6;
		}

		/// <summary>
		/// Does the same scan over rows, measured from offSetY.
		/// </summary>
		public int GetDataHeight() {
			for (int i = _height - 1; i >= 0; i--) {
				int j;
				for (j = 0; j < _width; j++) {
					if (_squareTable[j, i].IsBaseSquare()) {
						return i + 1 - offSetY;
					}
				}
			}
			Debug.LogError("Error data height.");
			return 6;
		}

		private void SetAllMiniTexts() {
			foreach (var square in _squareTable) {
				square.SetMiniTextes();
			}
		}

		/// <summary>
		/// The layer methods search every Item child, including inactive ones, so hidden items can
		/// be shown again.
		/// </summary>
		public void LayerSetActive(Layer layer, bool isActive) {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>(true);
			foreach (Item item in itemsOnBoard) {
				if (item.GetLayer() == layer) {
					item.gameObject.SetActive(isActive);
				}
			}
		}

		public void SetLayerImageAlpha(Layer layer, float value) {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>(true);
			foreach (Item item in itemsOnBoard) {
				if (item.GetLayer() == layer) {
					item.SetImageAlpha(value);
				}
			}
		}

		/// <summary>
		/// Returns the alpha of the first Item on the layer, or 1 when the layer has no items.
		/// </summary>
		public float GetLayerImageAlpha(Layer layer) {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>(true);
			foreach (Item item in itemsOnBoard) {
				if (item.GetLayer() == layer) {
					return item.GetImageAlpha();
				}
			}
			return 1;
		}

		public void ShowOnlyOneLayer(Layer layer) {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>(true);
			foreach (Item item in itemsOnBoard) {
				item.gameObject.SetActive(item.GetLayer() == layer);
			}
		}

		public void ShowAllLayers() {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>(true);
			foreach (Item item in itemsOnBoard) {
				item.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Unlike the other layer methods, this one searches only active Items, so an already
		/// hidden Item stays hidden even when its layer compares at or below the given one.
		/// </summary>
		public void ShowOnlyBelowLayers(Layer layer) {
			Item[] itemsOnBoard = transform.GetComponentsInChildren<Item>();
			foreach (Item item in itemsOnBoard) {
				item.gameObject.SetActive(item.GetLayer() <= layer);
			}
		}
	}
}
