/*
 * Controls which board layers are visible using a three-step slider, relative to the layer the
 * current tool targets, and labels the current choice. A value of 0 shows only that layer, 1 goes
 * through ShowOnlyBelowLayers, and anything higher shows all layers.
 */
using Match3;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class VisibilitySlider : MonoBehaviour
    {
        [SerializeField]
        private Slider Slider;
        [SerializeField]
        private Text InfoText;
        [SerializeField]
        private Board Board;
        [SerializeField]
        private ToolManager ToolManager;

        /// <summary>
        /// Indexed by the slider value cast to int, so the slider must stay within 0 to 2.
        /// </summary>
        string[] _names = new string[] { "Only This Layer", "Below", "All" };
        private void Start()
        {
            // The serialized references are replaced at start with the ServiceLocator's instances.
            ToolManager = ServiceLocator.Instance.ToolManager;
            Board = ServiceLocator.Instance.Board;
            InfoText.text = "Visiblity: " + _names[(int)Slider.value];
            Slider.onValueChanged.AddListener(ValueChanged);
        }

        public void ValueChanged(float value)
        {
            InfoText.text = "Visiblity: " + _names[(int)value];
            // Uses the tool selected when the slider moves. Choosing another tool later does not
            // refresh visibility here.
            var layer = ToolManager.CurrentTool.TargetLayer;
            switch ((int)value)
            {
                case 0:
                    Board.ShowOnlyOneLayer(layer);
                    break;
                case 1:
                    // ShowOnlyBelowLayers leaves hidden items hidden, so every layer shows first.
                    Board.ShowAllLayers();
                    Board.ShowOnlyBelowLayers(layer);
                    break;
                default:
                    Board.ShowAllLayers();
                    break;
            }
        }
    }
}
