/*
 * Holds one board area as four coordinate text fields and a separated toggle: SetData writes an
 * area into them, GetData reads them back, and the delete button destroys the row.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// One area row of the MultiBoardPanel. Coordinates that do not parse count 0.
    /// </summary>
    public class BoardAreaItem : MonoBehaviour
    {
        public InputField StartX;
        public InputField StartY;
        public InputField EndX;
        public InputField EndY;
        public Toggle Separated;
        public Button DeleteButton;

        private void Start()
        {
            // The destroyed row leaves a null entry in MultiBoardPanel's list, which its GetData
            // removes.
            DeleteButton.onClick.AddListener(() => Destroy(gameObject));
        }

        public BoardAreaData GetData()
        {
            // Index 0 is a placeholder; MultiBoardPanel.GetData renumbers areas by row order.
            return new BoardAreaData(0, Parse(StartX), Parse(StartY), Parse(EndX), Parse(EndY), Separated.isOn);
        }

        public void SetData(BoardAreaData area)
        {
            StartX.text = string.Empty + area.startX;
            StartY.text = string.Empty + area.startY;
            EndX.text = string.Empty + area.endX;
            EndY.text = string.Empty + area.endY;
            Separated.isOn = area.isSeparated;
        }

        private static int Parse(InputField input)
        {
            int value;
            // A failed parse leaves value at 0, so "" or "abc" gives 0, while "-3" stays -3.
            int.TryParse(input.text, out value);
            return value;
        }
    }
}
