/*
 * Lists tutorial steps as TutorialDataItem entries and edits the selected step through a shared
 * TutorialDataInputGroup. The input group's fields are written back into the selected item when
 * the selection changes, is dropped or the panel closes, so edits are kept only through those
 * calls. While the panel is enabled it turns off the shortcut manager and suspends the tool
 * pointer, then restores both on disable. GetTutorialData and SetTutorialData read and replace the
 * whole list in child order.
 */
using Match3;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace Match3Editor
{
    public class TutorialDataEnteryPanel : MonoBehaviour
    {
        [SerializeField]
        private TutorialDataItem DataItemPrefab;

        public ScrollRect DataScrollBar;
        public Button CloseButton;
        public Button AddDataButton;
        public TutorialDataInputGroup InputGroup;
        public ScrollRect DataScrollRect;

        private TutorialDataItem _selectedItem;

        private void Start()
        {
            CloseButton.onClick.AddListener(Close);
            AddDataButton.onClick.AddListener(AddDataItem);
            // The input group stays hidden until a step is selected.
            InputGroup.gameObject.SetActive(_selectedItem != null);
            foreach (TutorialType type in Enum.GetValues(typeof(TutorialType)))
            {
                // Options follow the order of Enum.GetValues, and InputGroup casts the dropdown
                // index straight back to TutorialType. That cast only works when the enum's values
                // run 0, 1, 2… without gaps.
                InputGroup.Dropdown.options.Add(new Dropdown.OptionData(string.Empty + type));
            }
        }

        public void SetSelected(TutorialDataItem tutorialDataItem)
        {
            if (_selectedItem != null)
            {
                // The previous item is saved first. Otherwise its edits would be lost when the
                // fields are overwritten with the new item's data.
                _selectedItem.SetData(InputGroup.GetData());
            }
            InputGroup.gameObject.SetActive(true);
            _selectedItem = tutorialDataItem;
            InputGroup.SetData(_selectedItem.GetData());
        }

        public void Deselect()
        {
            // As in SetSelected, the open fields are written back before the selection is let go.
            if (_selectedItem != null)
            {
                _selectedItem.SetData(InputGroup.GetData());
            }
            _selectedItem = null;
            InputGroup.gameObject.SetActive(false);
        }

        private void AddDataItem()
        {
            // Passing false for worldPositionStays keeps the prefab's local layout under the
            // content.
            var item = Instantiate(DataItemPrefab, DataScrollRect.content, false);
            item.Panel = this;
            item.SetData(new TutorialData());
            SetSelected(item);
        }

        public List<TutorialData> GetTutorialData()
        {
            var result = new List<TutorialData>();
            // includeInactive is true so that hidden steps are still exported.
            foreach (var item in DataScrollRect.content.GetComponentsInChildren<TutorialDataItem>(true))
            {
                result.Add(item.GetData());
            }
            return result;
        }

        public void SetTutorialData(List<TutorialData> list)
        {
            // Inactive items are not found without includeInactive. Destroy also waits until the
            // end of the frame, so the old items still exist during the rest of this call.
            foreach (var item in DataScrollRect.content.GetComponentsInChildren<TutorialDataItem>())
            {
                Destroy(item.gameObject);
            }

            TutorialDataItem item2 = null;
            foreach (var data in list)
            {
                item2 = Instantiate(DataItemPrefab, DataScrollRect.content, false);
                item2.Panel = this;
                item2.SetData(data);
            }
            // Deselect first saves the open fields into the previously selected item, which may be
            // one just scheduled for destruction, and then hides the input group.
            Deselect();
        }

        private void OnEnable()
        {
            // Disabled here so that keys typed into the fields don't reach the shortcut manager.
            // OnDisable turns it back on.
            ServiceLocator.Instance.ShortcutManager.enabled = false;
            ServiceLocator.Instance.ToolManager.TurnOff();
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.ShortcutManager.enabled = true;
            ServiceLocator.Instance.ToolManager.TurnOn();
        }

        private void Close()
        {
            // Close saves the open step and hides the panel. OnDisable then restores shortcuts and
            // the pointer.
            if (_selectedItem != null)
            {
                _selectedItem.SetData(InputGroup.GetData());
            }
            gameObject.SetActive(false);
        }
    }
}
