/*
 * Represents one cell of the level editor grid. It turns mouse painting into per-layer items held
 * by its ItemSpawner, and it converts those items to and from the Match3 data types used for
 * saving and loading. OnMouseOver paints with the current tool on the left button and with the
 * rubber on the right, but first checks through the Board that gnome footprints, cupcake-block
 * footprints and walls fit their neighbours. GetSquareData and SetSquareData are the export and
 * load path, and GetGnomeData and GetBlockData also serve those footprint checks. Edge-based tools
 * read a static cached edge, so a drag keeps the side picked when the press began.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class Square : MonoBehaviour
    {
        [SerializeField]
        private ItemSpawner Items;
        [SerializeField]
        private Text MiniTextPrefab;
        [SerializeField]
        private Text PatternText;
        [SerializeField]
        private SpawnPattern SpawnPatternPrefab;

        /// <summary>
        /// Set to true at the end of SetSquareData, and only on the path where the loaded square
        /// type is not None.
        /// </summary>
        public bool DataRecived { get; set; }

        private ToolManager _toolManager;
        private SquareBackground _background;
        /// <summary>
        /// Grid coordinates that include Board.offSetX and Board.offSetY; GetSquareData and the
        /// mini labels subtract the offsets to get level coordinates.
        /// </summary>
        private int x;
        private int y;
        /// <summary>
        /// Created lazily by InstantinateSpawnPatternIfNull under SquarePatternArea, and only for
        /// spawn squares.
        /// </summary>
        private SpawnPattern _spawnPattern = null;
        private Text _miniTextX = null;
        private Text _miniTextY = null;
        /// <summary>
        /// World-space viewport corners, captured once in Init in Unity's order: bottom-left,
        /// top-left, top-right, bottom-right.
        /// </summary>
        private Vector3[] _viewPortCorners;

        /// <summary>
        /// Shared by all squares. It is true while a button is held during pen painting, and that
        /// freezes GetClickedEdge on the edge sampled when the press began.
        /// </summary>
        private static bool _mouseDown = false;

        [SerializeField]
        private Match3.SquareData SquareData;

        public void Start()
        {
            _toolManager = ServiceLocator.Instance.ToolManager;
        }

        /// <summary>
        /// Must run before any mouse event, because IsInsideOfViewPort reads the corners stored
        /// here.
        /// </summary>
        public void Init(int x, int y, RectTransform viewport)
        {
            this.x = x;
            this.y = y;
            _viewPortCorners = new Vector3[4];
            viewport.GetWorldCorners(_viewPortCorners);
            SetMiniTextes();
        }

        public void SetItemSpawner(ItemSpawner itemSpawner)
        {
            Items = itemSpawner;
        }

        /// <summary>
        /// Compares the square's pivot strictly against the captured corners, using x from
        /// bottom-left and top-right and y from bottom-left and top-left. A square whose centre is
        /// scrolled to or past the viewport border ignores mouse events.
        /// </summary>
        public bool IsInsideOfViewPort()
        {
            if (transform.position.x > _viewPortCorners[0].x)
            {
                if (transform.position.x < _viewPortCorners[2].x)
                {
                    if (transform.position.y > _viewPortCorners[0].y)
                    {
                        if (transform.position.y < _viewPortCorners[1].y)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void OnMouseOver()
        {
            if (!IsInsideOfViewPort())
            {
                return;
            }

            // In pen mode the left button paints with the current tool and the right button with
            // the rubber. Tools flagged AllLayers go to every existing item instead of one layer.
            if (_toolManager.GetPointerType() == PointerType.Pen)
            {
                if (Input.GetMouseButton(0))
                {
                    if (_toolManager.CurrentTool.AllLayers)
                    {
                        UpdateAllLayerData(_toolManager.CurrentTool);
                    }
                    else
                    {
                        UpdateLayerData(_toolManager.CurrentTool);
                    }
                    // Set after painting, so the first frame of a press samples the edge in
                    // GetClickedEdge and later frames reuse that edge.
                    _mouseDown = true;
                }
                else if (Input.GetMouseButton(1))
                {
                    if (_toolManager.CurrentTool.AllLayers)
                    {
                        UpdateAllLayerData(_toolManager.CurrentRubber);
                    }
                    else
                    {
                        UpdateLayerData(_toolManager.CurrentRubber);
                    }
                    _mouseDown = true;
                }
                else
                {
                    // With no button held, the next GetClickedEdge call samples the pointer again.
                    _mouseDown = false;
                }
            }
            else if (_toolManager.GetPointerType() == PointerType.SpawnPattern)
            {
                // In spawn-pattern mode, holding the right button over the square removes its
                // pattern object and hides its label.
                if (Input.GetMouseButton(1))
                {
                    if (_spawnPattern != null)
                    {
                        Destroy(_spawnPattern.gameObject);
                        PatternText.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void OnMouseUpAsButton()
        {
            if (!IsInsideOfViewPort())
            {
                return;
            }

            // Clicking a spawn square in spawn-pattern mode creates its pattern if needed, hides
            // every other child of SquarePatternArea, and then shows this square's pattern alone.
            if (IsSpawn())
            {
                if (_toolManager.GetPointerType() == PointerType.SpawnPattern)
                {
                    InstantinateSpawnPatternIfNull();
                    for (int i = 0; i < ServiceLocator.Instance.SquarePatternArea.childCount; i++)
                    {
                        ServiceLocator.Instance.SquarePatternArea.GetChild(i).gameObject.SetActive(false);
                    }
                    _spawnPattern.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Reports GnomeType.None at this square's raw coordinates when the Gnome layer is empty;
        /// IsGnomeValid uses this to detect occupied cells.
        /// </summary>
        public Match3.GnomeData GetGnomeData()
        {
            if (Items.HasItem(Layer.Gnome))
            {
                return new Match3.GnomeData(x, y, Items.GetItem(Layer.Gnome).ToolData.GnomeType);
            }
            else
            {
                return new Match3.GnomeData(x, y, Match3.GnomeType.None);
            }
        }

        public Match3.BlockData GetBlockData()
        {
            // Block type, amount and drop list are all read from the Drop-layer item. An empty
            // layer yields BlockType.None with amount -1.
            if (Items.HasItem(Layer.Drop))
            {
                return new Match3.BlockData(x, y, Items.GetItem(Layer.Drop).ToolData.BlockType, Items.GetItem(Layer.Drop).ToolData.BlockAmount)
                {
                    dropTypes = Items.GetItem(Layer.Drop).ToolData.BlockDrops
                };
            }

            return new Match3.BlockData(x, y, Match3.BlockType.None, -1);
        }

        /// <summary>
        /// Creates or overwrites the Gnome-layer item. The -1 edge argument is used for applies
        /// that are not tied to a clicked side.
        /// </summary>
        public void SetGnomeData(Match3.GnomeData gnomeData)
        {
            var toolData = ToolDataFactory.New(gnomeData.gnomeType);
            Items.CreateOrGetItem(Layer.Gnome).ApplyTool(toolData, -1);
        }

        public void SetBlockData(Match3.BlockData blockData)
        {
            var toolData = ToolDataFactory.New(blockData.blockType, blockData.itemAmount, blockData.dropTypes);
            Items.CreateOrGetItem(Layer.Drop).ApplyTool(toolData, -1);
        }

        /// <summary>
        /// An in portal is stored on the MetaExit layer and an out portal on MetaEnter, matching
        /// IsInPortal and IsOutPortal.
        /// </summary>
        public void SetPortalData(int portalIndex, bool isIn)
        {
            var toolData = ToolDataFactory.New(portalIndex, isIn);
            if (isIn)
                Items.CreateOrGetItem(Layer.MetaExit).ApplyTool(toolData, -1);
            else
                Items.CreateOrGetItem(Layer.MetaEnter).ApplyTool(toolData, -1);

        }

        /// <summary>
        /// Coordinates are exported relative to the board offset; for example, x 5 with
        /// Board.offSetX 2 is written as 3.
        /// </summary>
        public Match3.SquareData GetSquareData()
        {
            var squareData = new Match3.SquareData
            {
                x = x - Board.offSetX,
                y = y - Board.offSetY,
                drop = Items.HasItem(Layer.Drop) ? new Match3.DropData(Items.GetItem(Layer.Drop).ToolData.DropType) : new Match3.DropData(Match3.DropType.None),
                squareType = Items.HasItem(Layer.Grid) ? Items.GetItem(Layer.Grid).ToolData.SquareType : Match3.SquareType.None,
                spawn = Items.HasItem(Layer.MetaEnter) ? Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.Spawn : false,
                exitPoint = Items.HasItem(Layer.MetaExit) ? Items.GetItem(Layer.MetaExit).ToolData.MetaType == EditorMetaType.Exit : false,
                obstacles = new List<Match3.ObstacleData>()
            };

            // Collects obstacles from every layer. The Wall layer adds each of its side slots
            // whose type is not None, and every other layer adds its single item's obstacle type
            // when that is not None.
            foreach (Layer layer in System.Enum.GetValues(typeof(Layer)))
            {
                if (layer == Layer.Wall)
                {
                    if (Items.HasItem(layer))
                    {
                        foreach (var toolData in (Items.GetItem(layer) as WallItem).ToolDataList)
                        {
                            if (toolData.ObstacleType != Match3.ObstacleType.None)
                            {
                                squareData.obstacles.Add(new Match3.ObstacleData(toolData.ObstacleType));
                            }
                        }
                    }
                }
                else
                {
                    if (Items.HasItem(layer))
                    {
                        if (Items.GetItem(layer).ToolData.ObstacleType != Match3.ObstacleType.None)
                        {
                            squareData.obstacles.Add(new Match3.ObstacleData(Items.GetItem(layer).ToolData.ObstacleType));
                        }
                    }
                }
            }

            // The pattern is exported only while the square is still a spawn, even when a pattern
            // object exists.
            if (IsSpawn() && _spawnPattern != null)
            {
                squareData.spawnPattern = _spawnPattern.GetData();
            }

            return squareData;
        }

        /// <summary>
        /// Loads one square. A None type destroys and hides all items and returns before
        /// coordinates, pattern or DataRecived change.
        /// </summary>
        public void SetSquareData(Match3.SquareData squareData)
        {
            // The label is hidden first and is shown again only if InstantinateSpawnPatternIfNull
            // creates a new pattern below.
            PatternText.gameObject.SetActive(false);

            if (squareData.squareType == Match3.SquareType.None)
            {
                Items.DestroyAll();
                Items.gameObject.SetActive(false);
                return;
            }

            this.x = squareData.x;
            this.y = squareData.y;

            foreach (Layer layer in System.Enum.GetValues(typeof(Layer)))
            {
                if (layer != Layer.Wall)
                {
                    // Non-wall layers get an item only when the factory's data differs from that
                    // layer's default, so empty layers stay without items.
                    var toolData = ToolDataFactory.Create(layer, squareData);

                    if (!toolData.IsDefaultForLayer(layer))
                    {
                        Items.CreateOrGetItem(layer).ApplyTool(toolData, -1);
                    }
                }
                else
                {
                    // Walls arrive as a list. When any exist, all four slots are first reset to
                    // None with the default transparent sprite, so no earlier wall survives, and
                    // then each loaded wall is applied in ascending obstacle-type order.
                    var list = ToolDataFactory.CreateWall(squareData);
                    if (list.Count > 0)
                    {
                        WallItem wallItem = Items.CreateOrGetItem(layer) as WallItem;
                        list.Sort((t1, t2) => {
                            return t1.ObstacleType.CompareTo(t2.ObstacleType);
                        });
                        for (int i = 0; i < 4; i++)
                        {
                            wallItem.ToolDataList[i].ObstacleType = Match3.ObstacleType.None;
                            wallItem.Images[i].sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                        }
                        foreach (var toolData in list)
                        {
                            wallItem.ApplyTool(toolData, ((int)toolData.ObstacleType) - 601);
                        }
                    }
                }
            }

            // Items stay visible only on Base squares, and the board is flagged so its grid
            // outline is rebuilt.
            Items.gameObject.SetActive(squareData.squareType == Match3.SquareType.Base);
            ServiceLocator.Instance.Board.GridDirty = true;

            // A loaded pattern is created hidden and filled with data; it appears when the square
            // is clicked in spawn-pattern mode.
            if (squareData.spawnPattern != null)
            {
                InstantinateSpawnPatternIfNull();
                _spawnPattern.gameObject.SetActive(false);
                _spawnPattern.SetData(squareData.spawnPattern);
            }

            DataRecived = true;
        }

        /// <summary>
        /// Returns with no change when a gnome footprint, a wall's facing side or a cupcake-block
        /// footprint does not fit. Otherwise it applies the tool to its target layer at the clicked
        /// edge.
        /// </summary>
        public void UpdateLayerData(ToolData toolData)
        {
            if (toolData.GnomeType != Match3.GnomeType.None)
            {
                if (!IsGnomeValid(toolData))
                {
                    return;
                }
            }

            if (toolData.ObstacleType.IsWall())
            {
                if (!IsWallValid(toolData))
                {
                    return;
                }
            }

            if (toolData.BlockType == Match3.BlockType.CupcakeBlock)
            {
                if (!IsBlockValid(toolData))
                {
                    return;
                }
            }

            // Grid tools set item visibility before the item changes, since only Base squares show
            // their items.
            if (toolData.TargetLayer == Layer.Grid)
            {
                Items.gameObject.SetActive(toolData.SquareType == Match3.SquareType.Base);
                ServiceLocator.Instance.Board.GridDirty = true;
            }

            // The rubber destroys the target layer's item when one exists. In every other case the
            // layer item is created or fetched and the tool is applied to the cached clicked edge.
            if (toolData == _toolManager.CurrentRubber && Items.HasItem(toolData.TargetLayer))
            {
                Items.DestroyItem(toolData.TargetLayer);
            }
            else
            {
                var item = Items.CreateOrGetItem(toolData.TargetLayer);
                item.ApplyTool(toolData, GetClickedEdge());
            }
        }

        /// <summary>
        /// Applies the tool to each item the square already has, using the live pointer edge rather
        /// than the cached one.
        /// </summary>
        public void UpdateAllLayerData(ToolData toolData)
        {
            Vector3 mousePoint = ServiceLocator.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
            foreach (var item in Items.GetItems())
            {
                item.ApplyTool(toolData, LocalPointToEdge(mousePoint - transform.position));
            }

            if (toolData.TargetLayer == Layer.Grid)
            {
                Items.gameObject.SetActive(toolData.SquareType == Match3.SquareType.Base);
                ServiceLocator.Instance.Board.GridDirty = true;
            }
        }

        /// <summary>
        /// Creates the target layer's item if it is missing, then hands it the tool through
        /// PrepareTool.
        /// </summary>
        public void PrepareLayerData(ToolData toolData)
        {
            var item = Items.CreateOrGetItem(toolData.TargetLayer);
            item.PrepareTool(toolData);
        }

        /// <summary>
        /// Calls CancelPrepareTool on the target layer's item, creating that item first if it is
        /// missing.
        /// </summary>
        public void CancelPrepareLayerData(ToolData toolData)
        {
            var item = Items.CreateOrGetItem(toolData.TargetLayer);
            item.CancelPrepareTool();
        }

        /// <summary>
        /// Places axis labels on the board's edges. The square in level column 0 shows its row
        /// number 85 units to its left, and the square in level row 0 shows its column number 85
        /// units below. For example, x 2 and y 6 with offsets 2 and 1 shows row label 5. Labels
        /// with negative numbers are hidden, and squares off those lines drop their label.
        /// </summary>
        public void SetMiniTextes()
        {
            if (x - Board.offSetX == 0)
            {
                if (_miniTextX == null)
                {
                    _miniTextX = Instantiate(MiniTextPrefab, transform, false);
                }
                _miniTextX.transform.localPosition = -new Vector3(85, 0, 0);
                _miniTextX.gameObject.SetActive(y - Board.offSetY >= 0);
                _miniTextX.text = string.Empty + (y - Board.offSetY);
            }
            else if (_miniTextX != null)
            {
                Destroy(_miniTextX);
            }

            if (y - Board.offSetY == 0)
            {
                if (_miniTextY == null)
                {
                    _miniTextY = Instantiate(MiniTextPrefab, transform, false);
                }
                _miniTextY.transform.localPosition = -new Vector3(0, 85, 0);
                _miniTextY.gameObject.SetActive(x - Board.offSetX >= 0);
                _miniTextY.text = string.Empty + (x - Board.offSetX);
            }
            else if (_miniTextY != null)
            {
                Destroy(_miniTextY);
            }
        }

        /// <summary>
        /// Every offset in the gnome's size map, added to this square's coordinates, must land on
        /// an existing Base square that holds no gnome. For example, offset (1,0) at (3,4) checks
        /// (4,4). Any missing square fails the test.
        /// </summary>
        private bool IsGnomeValid(ToolData toolData)
        {
            var gnomeMap = DataMaps.GnomeSizeMap;
            var vectorMap = gnomeMap[toolData.GnomeType];
            foreach (var vector in vectorMap)
            {
                var realPoint = vector + new Vector2Int(x, y);
                Square square = null;
                var succes = ServiceLocator.Instance.Board.TryGetSquare(realPoint.x, realPoint.y, out square);
                if (succes)
                {
                    if (!square.IsBaseSquare())
                    {
                        return false;
                    }
                    else if (square.GetGnomeData().gnomeType != Match3.GnomeType.None)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the same footprint test with DataMaps.Block, but a cell also fails when it already
        /// holds a block or any drop.
        /// </summary>
        private bool IsBlockValid(ToolData toolData)
        {
            var vectorMap = DataMaps.Block;
            foreach (var vector in vectorMap)
            {
                var realPoint = vector + new Vector2Int(x, y);
                Square square = null;
                var succes = ServiceLocator.Instance.Board.TryGetSquare(realPoint.x, realPoint.y, out square);
                if (succes)
                {
                    if (!square.IsBaseSquare())
                    {
                        return false;
                    }
                    else if (square.GetBlockData().blockType != Match3.BlockType.None || square.GetSquareData().drop.dropType != Match3.DropType.None)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Refuses a wall on the clicked side when the neighbour across that side already has the
        /// facing wall. Slot indices follow LocalPointToEdge: 0 left, 1 right, 2 up, 3 down. Edge
        /// -1 or a missing neighbour passes.
        /// </summary>
        private bool IsWallValid(ToolData toolData)
        {
            int index = GetClickedEdge();
            Square square;
            if (index == 0)
            {
                if (ServiceLocator.Instance.Board.TryGetSquare(x - 1, y, out square))
                {
                    if (square.Items.HasItem(Layer.Wall) && (square.Items.GetItem(Layer.Wall) as WallItem).ToolDataList[1].ObstacleType == Match3.ObstacleType.WallRight)
                    {
                        return false;
                    }
                }
            }
            else if (index == 1)
            {
                if (ServiceLocator.Instance.Board.TryGetSquare(x + 1, y, out square))
                {
                    if (square.Items.HasItem(Layer.Wall) && (square.Items.GetItem(Layer.Wall) as WallItem).ToolDataList[0].ObstacleType == Match3.ObstacleType.WallLeft)
                    {
                        return false;
                    }
                }
            }
            else if (index == 2)
            {
                if (ServiceLocator.Instance.Board.TryGetSquare(x, y + 1, out square))
                {
                    if (square.Items.HasItem(Layer.Wall) && (square.Items.GetItem(Layer.Wall) as WallItem).ToolDataList[3].ObstacleType == Match3.ObstacleType.WallDown)
                    {
                        return false;
                    }
                }
            }
            else if (index == 3)
            {
                if (ServiceLocator.Instance.Board.TryGetSquare(x, y - 1, out square))
                {
                    if (square.Items.HasItem(Layer.Wall) && (square.Items.GetItem(Layer.Wall) as WallItem).ToolDataList[2].ObstacleType == Match3.ObstacleType.WallUp)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public bool IsBaseSquare()
        {
            return Items.HasItem(Layer.Grid) && Items.GetItem(Layer.Grid).ToolData.SquareType == Match3.SquareType.Base;
        }

        public bool IsSpawn()
        {
            return Items.HasItem(Layer.MetaEnter) && Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.Spawn;
        }

        public bool IsInPortal()
        {
            return Items.HasItem(Layer.MetaExit) && Items.GetItem(Layer.MetaExit).ToolData.MetaType == EditorMetaType.PortalIn;
        }

        public bool IsOutPortal()
        {
            return Items.HasItem(Layer.MetaEnter) && Items.GetItem(Layer.MetaEnter).ToolData.MetaType == EditorMetaType.PortalOut;
        }

        /// <summary>
        /// Reads the MetaExit item without a HasItem check, unlike IsInPortal.
        /// </summary>
        public int GetInPortalIndex()
        {
            return Items.GetItem(Layer.MetaExit).ToolData.PortalIndex;
        }

        /// <summary>
        /// Reads the MetaEnter item without a HasItem check, unlike IsOutPortal.
        /// </summary>
        public int GetOutPortalIndex()
        {
            return Items.GetItem(Layer.MetaEnter).ToolData.PortalIndex;
        }

        /// <summary>
        /// Creates the pattern once: named "p" plus the square's name, linked back to this square,
        /// labelled with its raw coordinates, and with the short-name label shown.
        /// </summary>
        private void InstantinateSpawnPatternIfNull()
        {
            if (_spawnPattern == null)
            {
                _spawnPattern = Instantiate(SpawnPatternPrefab, ServiceLocator.Instance.SquarePatternArea, false);
                _spawnPattern.Square = this;
                _spawnPattern.name = "p" + name;
                _spawnPattern.Text.text = string.Format("{0},{1}", x, y);
                RefreshPatternText();
                PatternText.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Needs _spawnPattern to exist.
        /// </summary>
        public void RefreshPatternText()
        {
            PatternText.text = _spawnPattern.GetShortName();
        }

        /// <summary>
        /// Static, like _mouseDown, so the edge chosen on one square carries over while the pointer
        /// drags across others.
        /// </summary>
        private static int _edgeCache = 0;
        /// <summary>
        /// Returns the edge under the pointer, sampling it again only when no button was held in
        /// the last OnMouseOver.
        /// </summary>
        private int GetClickedEdge()
        {
            if (!_mouseDown)
            {
                Vector3 mousePoint = ServiceLocator.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
                var value = LocalPointToEdge(mousePoint - transform.position);
                _edgeCache = value;
            }
            return _edgeCache;
        }

        /// <summary>
        /// Maps a pointer offset from the square centre to an edge index, with a dead zone of 0.1
        /// world units. The horizontal tests win, so (-0.3, 0.5) gives 0 (left) rather than 2, and
        /// (0.05, -0.05) gives -1.
        /// </summary>
        private static int LocalPointToEdge(Vector2 point)
        {
            if (point.x < -0.1f)
            {
                return 0;
            }
            else if (point.x > 0.1f)
            {
                return 1;
            }
            else if (point.y > 0.1f)
            {
                return 2;
            }
            else if (point.y < -0.1f)
            {
                return 3;
            }
            return -1;
        }
    }
}
