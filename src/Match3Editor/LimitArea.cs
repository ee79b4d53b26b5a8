using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// Edits the spawn limits (level limit, board limit, immediate probability) of the chosen
    /// tool. It shows only for tools that paint an obstacle or a drop.
    /// </summary>
    public class LimitArea : MonoBehaviour
    {
        [SerializeField] private Text ToolNameText;
        [SerializeField] private InputField LevelLimitInput;
        [SerializeField] private InputField BoardLimitInput;
        [SerializeField] private InputField ImmediateProbabilityInput;

        private ToolButton _tool;
        private bool _filling;

        private void Awake()
        {
            LevelLimitInput.onValueChanged.AddListener(ValueChanged);
            BoardLimitInput.onValueChanged.AddListener(ValueChanged);
            ImmediateProbabilityInput.onValueChanged.AddListener(ValueChanged);
        }

        public void SetToolButton(ToolButton tool)
        {
            _tool = tool;
            var toolData = tool.GetToolData();
            var isObstacle = toolData.ObstacleType != ObstacleType.None;
            gameObject.SetActive(isObstacle || toolData.DropType != DropType.None);
            if (!gameObject.activeSelf)
            {
                return;
            }

            // The fields are filled without writing them back, so one field's change never copies
            // the other fields of the previous tool.
            _filling = true;
            ToolNameText.text = tool.name;
            LevelLimitInput.text = string.Empty + (isObstacle ? tool.ObstacleLimit.levelLimit : tool.DropLimit.levelLimit);
            BoardLimitInput.text = string.Empty + (isObstacle ? tool.ObstacleLimit.boardLimit : tool.DropLimit.boardLimit);
            ImmediateProbabilityInput.text = string.Empty + (isObstacle ? tool.ObstacleLimit.immediateProbability : tool.DropLimit.immediateProbability);
            _filling = false;
        }

        /// <summary>
        /// Text that does not parse counts 0; negative values become 0.
        /// </summary>
        private void ValueChanged(string text)
        {
            if (_filling || _tool == null)
            {
                return;
            }
            var levelLimit = Parse(LevelLimitInput);
            var boardLimit = Parse(BoardLimitInput);
            var immediateProbability = Parse(ImmediateProbabilityInput);
            if (_tool.GetToolData().ObstacleType != ObstacleType.None)
            {
                _tool.ObstacleLimit.levelLimit = levelLimit;
                _tool.ObstacleLimit.boardLimit = boardLimit;
                _tool.ObstacleLimit.immediateProbability = immediateProbability;
            }
            else
            {
                _tool.DropLimit.levelLimit = levelLimit;
                _tool.DropLimit.boardLimit = boardLimit;
                _tool.DropLimit.immediateProbability = immediateProbability;
            }
        }

        private static int Parse(InputField input)
        {
            int value;
            int.TryParse(input.text, out value);
            return Mathf.Max(0, value);
        }
    }
}
