/*
 * One row of the drop-probability panel. It holds a drop type and a weight typed into its input
 * field. Any text change asks the parent DropSets to recompute, and the row then shows the
 * percentage it is given, turning its image black at zero.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class DropSetMenu : MonoBehaviour
    {
        [SerializeField] private DropType DropType;
        [SerializeField] private DropSets Parent;
        [SerializeField] private Text RealText;
        [SerializeField] private InputField Input;
        [SerializeField] private Image Image;

        public DropType GetDropType()
        {
            return DropType;
        }

        void Start()
        {
            Input.onValueChanged.AddListener(str => { Parent.CalculateRealValues(); });
        }

        public void SetRealText(int a)
        {
            RealText.text = string.Empty + a;
            if (a == 0)
            {
                Image.color = Color.black;
            }
            else
            {
                Image.color = Color.white;
            }
        }

        public int GetValue()
        {
            if (!int.TryParse(Input.text, out int value))
            {
                // When parsing fails, TryParse leaves value at 0, so an empty or non-numeric field
                // counts as weight 0.
                Debug.LogError("Drop value parse failed. Default value is " + value);
            }
            return value;
        }

        public void SetValues(DropType dropType, float value)
        {
            DropType = dropType;
            // The cast truncates, so 12.9 becomes 12. Once Start has registered the listener, this
            // text change also triggers a recompute.
            Input.text = string.Empty + ((int) value);
        }
    }
}
