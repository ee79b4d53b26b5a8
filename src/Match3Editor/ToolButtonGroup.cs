/*
 * Groups the ToolButton components found under this object, labels the group with its shortcut
 * key, and hands out their buttons by index.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Match3Editor
{
    public class ToolButtonGroup : MonoBehaviour
    {
        [SerializeField]
        public KeyCode Key;

        [SerializeField]
        private Text Text;

        [SerializeField, NaughtyAttributes.ReadOnly]
        private List<ToolButton> Buttons;

        private void OnValidate()
        {
            // OnValidate runs in the editor when inspector values change, so the list is rebuilt
            // from the children each time. Child order sets the index that GetButton uses.
            Buttons = new List<ToolButton>(GetComponentsInChildren<ToolButton>());
            Text.text = Key.ToString();
        }

        public Button GetButton(int index)
        {
            return Buttons[index].Button;
        }

        public int Count()
        {
            return Buttons.Count;
        }
    }

}
