/*
 * Works out how items move under gravity. FindPathForEmpty climbs from an empty square with a
 * depth-first stack until it finds a source to refill it: either an item that can move or a spawn
 * point. FindPathForMovable looks down from an item and prefers a straight drop. It slides the
 * item diagonally only when no straight refill is pending below it and nothing will fall straight
 * into the diagonal square. Both searches use IsFallable for the rules of a single step, and they
 * share the current, found and count fields as scratch state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GravityPathSearcher
    {
        /// <summary>
        /// One pending step on the stack: from is the candidate square above, and to is the square
        /// it would fall into.
        /// </summary>
        private class FallEmptyTuple
        {
            public SquarePosition from;
            public SquarePosition to;

            public FallEmptyTuple(SquarePosition from, SquarePosition to)
            {
                this.from = from;
                this.to = to;
            }
        }

        /// <summary>
        /// Continue means from is empty and the climb goes on above it; NotFound drops only that
        /// branch, and the rest of the stack is still searched.
        /// </summary>
        private enum CheckResult {
            Continue,
            Found,
            NotFound
        }

        private Stack<FallEmptyTuple> emptySearchStack = new Stack<FallEmptyTuple>();
        private List<SquarePosition> randomBottomSideDirections = new List<SquarePosition>();
        /// <summary>
        /// A per-position counter keyed by SquarePosition hash; its parity picks which diagonal
        /// FindPathForMovable tries first. Nothing in this class clears it, so it lasts as long as
        /// the searcher.
        /// </summary>
        private Dictionary<int, int> sideIndexes = new Dictionary<int, int>();

        /// <summary>
        /// These fields are overwritten by each search, so their values never carry over from one
        /// call to the next.
        /// </summary>
        SquarePosition current;

        bool found;
        int count;

        /// <summary>
        /// Returns the square that should supply the item for emptyPosition, or null when no source
        /// is found within 100 pops. Only the source is returned, not the route to it.
        /// </summary>
        public SquarePosition FindPathForEmpty(SquarePosition emptyPosition)
        {
            emptySearchStack.Clear();
            SquarePosition squarePosition = null;
            // The two diagonals are pushed in random order so neither side is always favoured. Up
            // is pushed last, so it sits on top of the stack and is checked first.
            if (Random.Range(0, 2) == 0)
            {
                emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(emptyPosition), emptyPosition));
                emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(emptyPosition), emptyPosition));
            }
            else
            {
                emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(emptyPosition), emptyPosition));
                emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(emptyPosition), emptyPosition));
            }
            emptySearchStack.Push(new FallEmptyTuple(GetUpPosition(emptyPosition), emptyPosition));

            count = 0;
            found = false;
            FallEmptyTuple current = null;
            // No visited set is kept, so a square can be reached by more than one route; the
            // 100-pop cap bounds the work, and hitting it returns null.
            while (emptySearchStack.Count > 0 && count < 100)
            {
                count++;
                current = emptySearchStack.Pop();
                CheckResult result = CheckNode(current.from, current.to);
                // Only an empty, passable square expands, pushing its diagonals and then its up
                // neighbour in the same order as above. The search therefore climbs a column as
                // far as it can before trying the sides.
                if (result == CheckResult.Continue)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(current.from), current.from));
                        emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(current.from), current.from));
                    }
                    else
                    {
                        emptySearchStack.Push(new FallEmptyTuple(GetTopRightPosition(current.from), current.from));
                        emptySearchStack.Push(new FallEmptyTuple(GetTopLeftPosition(current.from), current.from));
                    }
                    emptySearchStack.Push(new FallEmptyTuple(GetUpPosition(current.from), current.from));
                }
                else if (result == CheckResult.Found)
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                squarePosition = current.from;
            }

            return squarePosition;
        }

        /// <summary>
        /// Returns a straight path to the lowest reachable square, a one-step diagonal with isSide
        /// set, or null when the item should stay where it is.
        /// </summary>
        public GravityPath FindPathForMovable(SquarePosition movablePosition)
        {
            GravityPath gravityPath = new GravityPath();
            gravityPath.from = movablePosition;

            found = false;
            current = movablePosition;

            // Down
            if (IsFallable(current, GetDownPosition(current)))
            {
                current = GetDownPosition(current);
                gravityPath.to = current;
                // With three fallable empty squares below and a blocked fourth, the loop stops on
                // the third, and to ends there.
                while (!found)
                {
                    if (IsFallable(current, GetDownPosition(current)))
                    {
                        current = GetDownPosition(current);
                    }
                    else
                    {
                        found = true;
                    }
                }
                if (found)
                {
                    gravityPath.to = current;
                }
                return gravityPath;
            }
            
            // Side Check
            if (SearchBasicEmpty(current))
            {
                // True means an empty square further down this column can still be reached through
                // items that can move, so the item waits for the straight fall instead of sliding.
                return null;
            }

            gravityPath.isSide = true;
            // The first call for a position stores a random 0 or 1, and each later call increments
            // it, so the preferred diagonal alternates. Example: a stored 0 tries left first and
            // becomes 1, so the next call tries right first.
            if (!sideIndexes.ContainsKey(movablePosition.hash))
            {
                sideIndexes.Add(movablePosition.hash, Random.Range(0, 2));
            }

            randomBottomSideDirections.Clear();
            if (sideIndexes[movablePosition.hash] % 2 == 0)
            {
                randomBottomSideDirections.Add(GetBottomLeftPosition(movablePosition));
                randomBottomSideDirections.Add(GetBottomRightPosition(movablePosition));
            }
            else
            {
                randomBottomSideDirections.Add(GetBottomRightPosition(movablePosition));
                randomBottomSideDirections.Add(GetBottomLeftPosition(movablePosition));
            }
            sideIndexes[movablePosition.hash]++;

            // A diagonal is taken only if it is fallable and nothing will reach it by falling
            // straight down; otherwise the other diagonal is tried.
            if (IsFallable(movablePosition, randomBottomSideDirections[0]))
            {
                if (IsSideFallAvailable(movablePosition, randomBottomSideDirections[0]))
                {
                    gravityPath.to = randomBottomSideDirections[0];
                    return gravityPath;
                }
            }

            if (IsFallable(movablePosition, randomBottomSideDirections[1]))
            {
                if (IsSideFallAvailable(movablePosition, randomBottomSideDirections[1]))
                {
                    gravityPath.to = randomBottomSideDirections[1];
                    return gravityPath;
                }
            }

            return null;
        }

        /// <summary>
        /// Rules for one step from into to. Both squares need models, and to must be empty, not
        /// None and not locked. If from's row is exactly one greater than to's and the columns
        /// differ, a spawn-point target is refused. No wall may lie between the two squares.
        /// Whether from holds anything is not checked here.
        /// </summary>
        public bool IsFallable(SquarePosition from, SquarePosition to)
        {
            if (to.squareModel == null)
            {
                return false;
            }
            if (from.squareModel == null)
            {
                return false;
            }
            if (!to.squareModel.IsEmpty())
            {
                return false;
            }
            if (to.squareModel.type == SquareType.None)
            {
                return false;
            }

            if (BoardManager.Instance.IsLocked(to))
            {
                return false;
            }

            if (from.row - to.row == 1 && from.col != to.col)
            {
                if (SpawnManager.Instance.IsSpawnPoint(to))
                {
                    return false;
                }
            }

            if (WallManager.Instance.IsWallBlockingBetween(to, from))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An item that can move is Found and one that can't is NotFound. An empty spawn point is
        /// Found, except a portal out point, which returns Continue so the climb passes through to
        /// the portal's in point.
        /// </summary>
        private CheckResult CheckNode(SquarePosition from, SquarePosition to)
        {
            if (!IsFallable(from, to))
            {
                return CheckResult.NotFound;
            }

            if (!from.squareModel.IsEmpty())
            {
                if (!from.squareModel.CanMove())
                {
                    return CheckResult.NotFound;
                }

                return CheckResult.Found;

            }
            else
            {
                if (SpawnManager.Instance.IsSpawnPoint(from))
                {
                    if (SpawnManager.Instance.IsPortalOutPoint(from))
                    {
                        return CheckResult.Continue;
                    }
                    return CheckResult.Found;
                }

                return CheckResult.Continue;
            }

        }

        /// <summary>
        /// True only for an empty, non-None square that SearchBasicMovable finds no item or spawn
        /// above, so diagonal slides never take a square that a vertical fall would fill.
        /// </summary>
        private bool IsSideFallAvailable(SquarePosition movablePosition, SquarePosition position)
        {
            if (position.squareModel.type != SquareType.None)
            {
                if (position.squareModel.IsEmpty())
                {
                    if (SearchBasicMovable(position))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Climbs from position through empty squares, following portals from out point to in
        /// point, and reports whether a movable item or a spawn point comes first. A None square, a
        /// wall on the way up, an item that can't move, or 100 steps all give false.
        /// </summary>
        public bool SearchBasicMovable(SquarePosition position)
        {
            current = position;
            count = 0;

            while (count < 100)
            {
                count++;
                if (current.squareModel.type != SquareType.None)
                {
                    if (current.squareModel.IsEmpty())
                    {
                        if (SpawnManager.Instance.IsSpawnPoint(current))
                        {
                            if (SpawnManager.Instance.IsPortalOutPoint(current))
                            {
                                current = SpawnManager.Instance.GetPortalInPointOf(current);
                            }
                            else
                            {
                                return current.squareModel.isSpawnPoint;
                            }
                        }
                        else
                        {
                            if (WallManager.Instance.IsWallBlockingBetween(current + SquarePosition.Up, current))
                            {
                                return false;
                            }
                            current = current + SquarePosition.Up;
                        }
                    }
                    else
                    {
                        if (current.squareModel.CanMove())
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks down from position and returns true at the first empty square it reaches. Every
        /// visited square, that empty square included, must first have a below neighbour that is
        /// not None, is empty or can move, and has no wall between them.
        /// </summary>
        private bool SearchBasicEmpty(SquarePosition position)
        {
            current = position;

            found = false;
            count = 0;

            while (!found && count < 100)
            {
                count++;
                if (current.squareModel.type != SquareType.None)
                {
                    if (GetDownPosition(current).squareModel.type == SquareType.None)
                    {
                        return false;
                    }

                    if (!GetDownPosition(current).squareModel.IsEmpty())
                    {
                        if (!GetDownPosition(current).squareModel.CanMove())
                        {
                            return false;
                        }
                    }

                    if (WallManager.Instance.IsWallBlockingBetween(GetDownPosition(current), current))
                    {
                        return false;
                    }

                    if (current.squareModel.IsEmpty())
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                current = current + SquarePosition.Down;
            }

            return false;
        }

        /// <summary>
        /// Up follows portals: from an out point the next square up is the matching in point, which
        /// lets refills climb through portals. The diagonal steps don't follow portals.
        /// </summary>
        private SquarePosition GetUpPosition(SquarePosition position)
        {
            if (SpawnManager.Instance.IsPortalOutPoint(position))
            {
                return SpawnManager.Instance.GetPortalInPointOf(position);
            }
            return position + SquarePosition.Up;
        }

        private SquarePosition GetDownPosition(SquarePosition position)
        {
            return position + SquarePosition.Down;
        }

        private SquarePosition GetBottomLeftPosition(SquarePosition position)
        {
            return position + SquarePosition.BottomLeft;
        }

        private SquarePosition GetBottomRightPosition(SquarePosition position)
        {
            return position + SquarePosition.BottomRight;
        }

        private SquarePosition GetTopLeftPosition(SquarePosition position)
        {
            return position + SquarePosition.TopLeft;
        }

        private SquarePosition GetTopRightPosition(SquarePosition position)
        {
            return position + SquarePosition.TopRight;
        }
    }
}
