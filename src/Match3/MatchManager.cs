using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The match rules: the shapes that clear (templates), finding them around a square and
    /// applying them. A plain match clears its drops; a larger shape merges its drops into the
    /// power-up the shape makes.
    /// </summary>
    public class MatchManager : MonoBehaviour
    {
        public static MatchManager Instance;

        /// <summary>
        /// The smallest shapes that clear: three in a line and the 2x2 square.
        /// </summary>
        [NonSerialized]
        public List<MatchTemplate> primitiveTemplates = new List<MatchTemplate>();

        /// <summary>
        /// The shapes that make the stronger power-ups: four and five in a line, L, T and cross.
        /// </summary>
        [NonSerialized]
        public List<MatchTemplate> complexTemplates = new List<MatchTemplate>();

        /// <summary>
        /// Both lists, highest priority first, so the first fit is the best one.
        /// </summary>
        private List<MatchTemplate> templatesByPriority = new List<MatchTemplate>();

        private static readonly SquarePosition[] neighbourDirections =
            { SquarePosition.Left, SquarePosition.Up, SquarePosition.Right, SquarePosition.Down };

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Rebuilds the templates for the level just set up: their cells are SquarePositions of
        /// the level's table, so this runs after SquarePosition.Init.
        /// </summary>
        public void InitTemplates()
        {
            primitiveTemplates.Clear();
            complexTemplates.Clear();

            // Three in a line clears; the 2x2 square makes a plane.
            AddLine(primitiveTemplates, 3, 10, DropType.None, DropType.None);
            AddTemplate(primitiveTemplates, 20, DropType.Plane, 0, 0, 1, 0, 0, 1, 1, 1);

            // Four in a line makes a firework along the line, five a rainbow.
            AddLine(complexTemplates, 4, 30, DropType.FireworkHorizontal, DropType.FireworkVertical);
            AddLine(complexTemplates, 5, 50, DropType.Rainbow, DropType.Rainbow);

            // Two lines of three sharing a cell make a bomb: L in four turns, T in four turns and
            // the cross.
            for (int turn = 0; turn < 4; turn++)
            {
                AddTurned(complexTemplates, turn, 0, 0, 1, 0, 2, 0, 0, 1, 0, 2);
                AddTurned(complexTemplates, turn, 0, 0, 1, 0, 2, 0, 1, 1, 1, 2);
            }
            AddTemplate(complexTemplates, 40, DropType.Bomb, 0, 0, -1, 0, 1, 0, 0, -1, 0, 1);

            templatesByPriority.Clear();
            templatesByPriority.AddRange(complexTemplates);
            templatesByPriority.AddRange(primitiveTemplates);
            templatesByPriority.Sort((a, b) => b.priority.CompareTo(a.priority));
        }

        private void AddLine(List<MatchTemplate> templates, int length, int priority, DropType horizontalPowerUp, DropType verticalPowerUp)
        {
            var horizontal = new int[length * 2];
            var vertical = new int[length * 2];
            for (int i = 0; i < length; i++)
            {
                horizontal[i * 2] = i;
                vertical[i * 2 + 1] = i;
            }

            AddTemplate(templates, priority, horizontalPowerUp, horizontal);
            AddTemplate(templates, priority, verticalPowerUp, vertical);
        }

        /// <summary>
        /// Adds a bomb shape turned by turn quarter turns: (col, row) becomes (-row, col) per turn.
        /// </summary>
        private void AddTurned(List<MatchTemplate> templates, int turn, params int[] cells)
        {
            var turned = (int[])cells.Clone();
            for (int t = 0; t < turn; t++)
            {
                for (int i = 0; i < turned.Length; i += 2)
                {
                    int col = turned[i];
                    turned[i] = -turned[i + 1];
                    turned[i + 1] = col;
                }
            }

            AddTemplate(templates, 40, DropType.Bomb, turned);
        }

        /// <summary>
        /// cells holds col, row pairs.
        /// </summary>
        private void AddTemplate(List<MatchTemplate> templates, int priority, DropType powerUp, params int[] cells)
        {
            var template = new MatchTemplate { priority = priority, powerUp = powerUp };
            for (int i = 0; i < cells.Length; i += 2)
            {
                template.positions.Add(SquarePosition.New(cells[i], cells[i + 1]));
            }

            templates.Add(template);
        }

        /// <summary>
        /// True when the drop just placed at position already forms a shape with the drops around
        /// it, so level creation picks another colour and a new board starts without matches.
        /// </summary>
        public bool CheckInitialBoardMatches(SquarePosition position)
        {
            return Fit(position, primitiveTemplates, false) != null;
        }

        /// <summary>
        /// Applies the best shape through position, if there is one, and tells whether it did.
        /// </summary>
        public bool CheckLocalMatch(SquarePosition position)
        {
            var match = FindFittedTemplate(position);
            if (match == null)
            {
                return false;
            }

            ApplyMatch(position, match);
            return true;
        }

        /// <summary>
        /// The highest priority shape covering position whose cells all hold settled drops that
        /// match each other, or null.
        /// </summary>
        public FittedTemplate FindFittedTemplate(SquarePosition position)
        {
            return Fit(position, templatesByPriority, true);
        }

        /// <summary>
        /// Checks every square of the active board area, e.g. after the board moved to a new area.
        /// </summary>
        public void CheckAll()
        {
            var positions = new List<SquarePosition>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                positions.Add(square.pos);
            }

            // Squares taken by an earlier match are locked or empty by then, so they fit nothing.
            foreach (var position in positions)
            {
                CheckLocalMatch(position);
            }
        }

        private FittedTemplate Fit(SquarePosition position, List<MatchTemplate> templates, bool settled)
        {
            if (!BoardManager.Instance.ValidatePosition(position) || !IsMatchable(position, null, settled))
            {
                return null;
            }

            var drop = position.squareModel.container.drop;
            foreach (var template in templates)
            {
                // Each cell of the template is tried on position in turn.
                foreach (var offset in template.positions)
                {
                    bool fits = true;
                    foreach (var cell in template.positions)
                    {
                        if (!IsMatchable(position + cell - offset, drop, settled))
                        {
                            fits = false;
                            break;
                        }
                    }

                    if (fits)
                    {
                        return new FittedTemplate { template = template, offsetPosition = offset };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A square takes part in a match when it is on the board and holds a matchable drop
        /// (matching drop, if given) that no obstacle keeps from matching. Settled also asks that
        /// the square is unlocked and its drop has stopped moving.
        /// </summary>
        private bool IsMatchable(SquarePosition position, DropModel drop, bool settled)
        {
            if (!BoardManager.Instance.ValidatePosition(position))
            {
                return false;
            }

            var square = BoardManager.Instance.GetSquare(position);
            if (square == null || !square.HasDrop() || !square.container.drop.isMatchable)
            {
                return false;
            }

            if (square.HasObstacle() && !square.container.GetPriorObstacle().allowMatch)
            {
                return false;
            }

            if (settled && (BoardManager.Instance.IsLocked(position) || !GravityManager.Instance.IsStable(position)))
            {
                return false;
            }

            return drop == null || square.container.drop.IsMatch(drop);
        }

        /// <summary>
        /// Clears the drops of the shape placed around position. Each cell is hit by the match
        /// (Match, or Merge when the shape makes a power-up), each square beside the shape once as
        /// a neighbour, carpet spreads over the shape, and the drops count toward the goals. A
        /// drop still held by an obstacle that the hit left stays. A plain match removes the drops
        /// and refills each cell; a power-up shape merges them into position and creates the
        /// power-up there.
        /// </summary>
        public void ApplyMatch(SquarePosition position, FittedTemplate match)
        {
            var square = BoardManager.Instance.GetSquare(position);
            if (!square.HasDrop())
            {
                return;
            }

            var drop = square.container.drop;
            var dropType = drop.type;

            // Cells emptied since the shape was found (by a blast during the swap) are left out.
            var cells = new List<SquarePosition>();
            foreach (var templatePosition in match.template.positions)
            {
                var cell = position + templatePosition - match.offsetPosition;
                var cellSquare = BoardManager.Instance.GetSquare(cell);
                if (cellSquare.HasDrop() && cellSquare.container.drop.IsMatch(drop))
                {
                    cells.Add(cell);
                }
            }

            var powerUp = match.template.powerUp;
            var source = powerUp != DropType.None ? TriggerSource.Merge : TriggerSource.Match;

            CarpetManager.Instance.TryCreateCarpets(cells);

            foreach (var cell in cells)
            {
                TriggerRouter.Trigger(cell, source, dropType);
            }

            foreach (var neighbour in GetNeighbours(cells))
            {
                TriggerRouter.Trigger(neighbour, TriggerSource.Neighbor, dropType);
            }

            cells.RemoveAll(cell => BoardManager.Instance.GetSquare(cell).HasObstacle());
            if (cells.Count == 0)
            {
                return;
            }

            foreach (var cell in cells)
            {
                TargetManager.Instance.CreateDropTween(cell, dropType);
            }

            if (powerUp != DropType.None)
            {
                MergeIntoPowerUp(position, cells, powerUp);
                Match3SoundManager.Instance.PlayMergeSound();
            }
            else
            {
                RemoveDrops(cells);
                Match3SoundManager.Instance.PlayMatchSound();
            }
        }

        /// <summary>
        /// Squares beside the cells, outside them and not behind a wall, each once.
        /// </summary>
        private List<SquarePosition> GetNeighbours(List<SquarePosition> cells)
        {
            var neighbours = new List<SquarePosition>();
            foreach (var cell in cells)
            {
                foreach (var direction in neighbourDirections)
                {
                    var neighbour = cell + direction;
                    if (!cells.Contains(neighbour) && !neighbours.Contains(neighbour)
                        && !WallManager.Instance.IsWallBlockingBetween(cell, neighbour))
                    {
                        neighbours.Add(neighbour);
                    }
                }
            }

            return neighbours;
        }

        /// <summary>
        /// Each cell stays locked while its drop plays the destroy animation and pulls the pieces
        /// above once the animation lets go.
        /// </summary>
        private void RemoveDrops(List<SquarePosition> cells)
        {
            foreach (var cell in cells)
            {
                if (!ContainerManager.Instance.HasContainerAt(cell))
                {
                    continue;
                }

                var position = cell;
                var lockKey = position + "Match";
                BoardManager.Instance.LockSquare(position, lockKey);
                DropManager.Instance.RemoveDrop(position, () =>
                {
                    BoardManager.Instance.UnlockSquare(position, lockKey);
                    GravityManager.Instance.CheckSquareGravity(position);
                }, () => { });
            }
        }

        /// <summary>
        /// The cells stay locked while their drops fly into position, and the power-up there
        /// cannot be fired by a tap until it is created. Then the other cells refill.
        /// </summary>
        private void MergeIntoPowerUp(SquarePosition position, List<SquarePosition> cells, DropType powerUp)
        {
            var lockKey = position + "MatchMerge";
            BoardManager.Instance.LockSquares(cells, lockKey);
            PowerUpManager.Instance.SetMergeLock(position);
            MetricsManager.Instance.RecordCreatedPowerUp();

            DropManager.Instance.MergeDrops(cells, position, () =>
            {
                BoardManager.Instance.UnlockSquares(cells, lockKey);
                PowerUpManager.Instance.RemoveMergeLock(position);

                DropManager.Instance.CreatePowerUp(position, powerUp, false, () =>
                {
                    GravityManager.Instance.CheckSquareGravity(position);
                }, () => { });

                var emptied = new List<SquarePosition>(cells);
                emptied.Remove(position);
                GravityManager.Instance.CheckSquareGravities(emptied);
            });
        }
    }
}
