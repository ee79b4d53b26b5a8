using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// The refill pattern panel of one spawn square: the pattern type, the items it spawns in turn
    /// (each added from the current tool) and its two flags.
    /// </summary>
    public class SpawnPattern : MonoBehaviour
    {
        /// <summary>
        /// Title of the panel; the square writes its coordinates here.
        /// </summary>
        public Text Text;
        [SerializeField] private Dropdown TypeDropdown;
        [SerializeField] private Text ItemsText;
        [SerializeField] private Button AddButton;
        [SerializeField] private Button RemoveButton;
        [SerializeField] private Toggle ImmediateSpawnToggle;
        [SerializeField] private Toggle GeneratorToggle;

        public Square Square { get; set; }

        private SpawnPatternData _data = new SpawnPatternData();

        private void Awake()
        {
            foreach (SpawnPatternType type in Enum.GetValues(typeof(SpawnPatternType)))
            {
                TypeDropdown.options.Add(new Dropdown.OptionData(type.ToString()));
            }
            Refresh();
            TypeDropdown.onValueChanged.AddListener(value => { _data.type = (SpawnPatternType)value; RefreshText(); });
            ImmediateSpawnToggle.onValueChanged.AddListener(value => _data.isImmediateSpawnAvailable = value);
            GeneratorToggle.onValueChanged.AddListener(value => _data.isGenerator = value);
            AddButton.onClick.AddListener(AddCurrentTool);
            RemoveButton.onClick.AddListener(RemoveLast);
        }

        /// <summary>
        /// A copy, so later edits in the panel do not change data already taken.
        /// </summary>
        public SpawnPatternData GetData()
        {
            return Copy(_data);
        }

        public void SetData(SpawnPatternData data)
        {
            _data = Copy(data);
            Refresh();
        }

        /// <summary>
        /// The capitals of the type and the item count, e.g. "SF3" for ShuffleFirst with 3 items.
        /// </summary>
        public string GetShortName()
        {
            return new string(_data.type.ToString().Where(char.IsUpper).ToArray()) + _data.patternItems.Count;
        }

        /// <summary>
        /// The current tool's drop, or its obstacle: an obstacle that sits on the drop layer spawns
        /// alone, any other comes with a random colour.
        /// </summary>
        private void AddCurrentTool()
        {
            var tool = ServiceLocator.Instance.ToolManager.CurrentTool;
            var item = new SpawnPatternItem { obstacleType = tool.ObstacleType };
            if (tool.DropType != DropType.None)
            {
                item.dropType = tool.DropType;
            }
            else if (DataMaps.ObstacleLayerMap[tool.ObstacleType] == Layer.Drop)
            {
                item.dropType = DropType.None;
            }
            _data.patternItems.Add(item);
            RefreshText();
        }

        private void RemoveLast()
        {
            if (_data.patternItems.Count > 0)
            {
                _data.patternItems.RemoveAt(_data.patternItems.Count - 1);
                RefreshText();
            }
        }

        private void Refresh()
        {
            TypeDropdown.value = (int)_data.type;
            ImmediateSpawnToggle.isOn = _data.isImmediateSpawnAvailable;
            GeneratorToggle.isOn = _data.isGenerator;
            RefreshText();
        }

        private void RefreshText()
        {
            ItemsText.text = string.Join("\n", _data.patternItems.Select(i => i.obstacleType == ObstacleType.None ? i.dropType.ToString() : i.obstacleType + " " + i.dropType));
            if (Square != null)
            {
                Square.RefreshPatternText();
            }
        }

        private static SpawnPatternData Copy(SpawnPatternData data)
        {
            return new SpawnPatternData
            {
                type = data.type,
                isImmediateSpawnAvailable = data.isImmediateSpawnAvailable,
                isGenerator = data.isGenerator,
                patternItems = data.patternItems.Select(i => new SpawnPatternItem { obstacleType = i.obstacleType, dropType = i.dropType }).ToList()
            };
        }
    }
}
