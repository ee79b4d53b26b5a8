/*
 * Describes gnomes on the board. GnomeData is a serializable record of a gnome's x, y and type.
 * GnomeModel holds a base square, a type and the squares the gnome covers. GnomeModelFactory
 * builds a GnomeModel and fills those squares from the type's fixed set of offsets added to the
 * base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class GnomeData
    {
        public int x;
        public int y;
        public GnomeType gnomeType;

        /// <summary>
        /// Leaves x and y at 0 and gnomeType at the enum's default value.
        /// </summary>
        public GnomeData() { }

        public GnomeData(int x, int y, GnomeType type)
        {
            this.x = x;
            this.y = y;
            gnomeType = type;
        }

        /// <summary>
        /// Formats as "[x,y] type", for example "[3,4] Gnome2x1H".
        /// </summary>
        public override string ToString()
        {
            return "[" + x + "," + y + "] " + gnomeType.ToString();
        }
    }

    public class GnomeModel
    {
        public SquarePosition basePosition;
        /// <summary>
        /// Squares the gnome covers; both constructors leave it empty, and only
        /// GnomeModelFactory.Create fills it.
        /// </summary>
        public List<SquarePosition> templatePositions = new List<SquarePosition>();
        public GnomeType type;

        public GnomeModel() { }

        public GnomeModel(SquarePosition pos, GnomeType type)
        {
            this.type = type;
            this.basePosition = pos;
        }

        public override string ToString()
        {
            // The base part of the text comes from SquarePosition's own ToString.
            return type.ToString() + " " + basePosition;
        }
    }

    public class GnomeModelFactory
    {
        /// <summary>
        /// Each shape starts at the base and grows along one direction: horizontal types add Left
        /// offsets and vertical types add Down offsets. Gnome3x1H at base B covers B, B+Left and
        /// B+Left*2. A type without a case gets an empty list.
        /// </summary>
        public static GnomeModel Create(SquarePosition position, GnomeType gnomeType)
        {
            GnomeModel result = new GnomeModel();
            result.type = gnomeType;
            result.basePosition = position;
            switch (gnomeType)
            {
                case GnomeType.Gnome2x1H:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left);
                    }
                    break;

                case GnomeType.Gnome2x1V:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down);
                    }
                    break;

                case GnomeType.Gnome3x1H:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left * 2);
                    }
                    break;

                case GnomeType.Gnome3x1V:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down * 2);
                    }
                    break;

                // Ten squares: Self and Left*1 to Left*4 from the base, plus Down, BottomLeft, and
                // BottomLeft with Left*1 to Left*3 added.
                case GnomeType.Gnome5x2H:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down);

                        result.templatePositions.Add(result.basePosition + SquarePosition.Left);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left * 2);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left * 3);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Left * 4);

                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomLeft);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomLeft + SquarePosition.Left);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomLeft + SquarePosition.Left * 2);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomLeft + SquarePosition.Left * 3);
                    }
                    break;

                // Ten squares: Self and Down*1 to Down*4 from the base, plus Right, BottomRight,
                // and BottomRight with Down*1 to Down*3 added.
                case GnomeType.Gnome5x2V:
                    {
                        result.templatePositions.Add(result.basePosition + SquarePosition.Self);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Right);

                        result.templatePositions.Add(result.basePosition + SquarePosition.Down);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down * 2);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down * 3);
                        result.templatePositions.Add(result.basePosition + SquarePosition.Down * 4);

                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomRight);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomRight + SquarePosition.Down);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomRight + SquarePosition.Down * 2);
                        result.templatePositions.Add(result.basePosition + SquarePosition.BottomRight + SquarePosition.Down * 3);
                    }
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
