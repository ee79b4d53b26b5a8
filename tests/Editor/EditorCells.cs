using Match3Editor;
using UnityEngine;

namespace Tests.Editor
{
    /// <summary>The editor's cells as the player reaches them with the mouse.</summary>
    internal static class EditorCells
    {
        public static Square Cell(int x, int y)
        {
            ServiceLocator.Instance.Board.TryGetSquare(x, y, out var square);
            return square;
        }

        /// <summary>The mouse over a cell with a button held for a frame (0 left: the tool, 1 right: its rubber), then released.</summary>
        public static void Paint(int x, int y, int button)
        {
            EngineLoop.MouseDown(Cell(x, y).gameObject, button);
            EngineLoop.Frame();
            EngineLoop.MouseUp();
            EngineLoop.Frame();
        }
    }
}
