/*
 * Edits one level goal: a dropdown chooses the target type and an input field gives the goal
 * count, and both are written into the held TargetData. Options are built from the TargetArea
 * entries. While the list is open, this component's Update runs and the global keyboard shortcuts
 * are switched off.
 */
using System;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// Dropdown option that also carries its target type, so a selected index maps back to a
    /// TargetType.
    /// </summary>
    [Serializable]
    public class TargetSpriteData : Dropdown.OptionData
    {
        public TargetType Type;
    }

    public class TargetDropdown : MonoBehaviour
    {
        [SerializeField]
        private TargetData TargetData;
        [SerializeField]
        private ExtendedDropdown Dropdown;
        [SerializeField]
        private InputField InputField;
        [SerializeField]
        private TargetArea TargetArea;

        /// <summary>
        /// Starts disabled, so Update runs only between OnOpen and OnClose. Options follow enum
        /// order, and types without an entry are logged as errors and skipped.
        /// </summary>
        private void Start()
        {
            enabled = false;
            InputField.onValueChanged.AddListener(TargetValueChanged);

            foreach (TargetType targetType in Enum.GetValues(typeof(TargetType)))
            {
                var data = TargetArea.Sprites.Find(spriteData => { return spriteData.Type == targetType; });
                if (data != null)
                {
                    Dropdown.options.Add(data);
                }
                else
                {
                    Debug.LogError("TargetArea TargetType:" + targetType + " sprite'ı yok.");
                }
            }
            Dropdown.RefreshShownValue();
            Dropdown.onValueChanged.AddListener(DropdownValueChanged);
            Dropdown.onPointerClick.AddListener(OnOpen);
            Refresh();
        }

        /// <summary>
        /// Any held left mouse button while the list is open closes it and turns shortcuts back on.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButton(0))
            {
                OnClose();
            }
        }

        public void OnOpen()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            enabled = true;
        }

        public void OnClose()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            enabled = false;
        }

        public void SetData(TargetData targetData)
        {
            TargetData = targetData;
            Refresh();
        }

        public void Refresh()
        {
            InputField.text = string.Empty + TargetData.goal;
            // FindIndex gives -1 when the type has no option.
            Dropdown.value = Dropdown.options.FindIndex((value) => { return (value as TargetSpriteData).Type == TargetData.type; });
        }

        public TargetData GetData()
        {
            return TargetData;
        }

        private void DropdownValueChanged(int option)
        {
            TargetData.type = (Dropdown.options[Dropdown.value] as TargetSpriteData).Type;
        }

        /// <summary>
        /// Clamps the typed goal to 0..999, uses 0 when the text is unparsable, and writes the
        /// result back.
        /// </summary>
        private void TargetValueChanged(string text)
        {
            int output;
            int.TryParse(InputField.text, out output);
            output = Mathf.Clamp(output, 0, 999);
            TargetData.goal = output;
            InputField.text = string.Empty + output;
        }
    }
}
