/*
 * Edits one TutorialData through text fields, toggles, a type dropdown and a list of position
 * rows. GetData builds a new TutorialData from the current field text on every call, parsing
 * numbers with ParseOrDefault. SetData writes a step's values into the fields and rebuilds the
 * position rows. The panel calls these two as the selection changes, so the group keeps no
 * reference to the step being edited.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace Match3Editor
{
    public class TutorialDataInputGroup : MonoBehaviour
    {
        [SerializeField]
        private TutorialPositionDataItem PositionItemPrefab;

        public Dropdown Dropdown;

        public ScrollRect PositionScrollBar;

        public Button AddPositionButton;

        public InputField Key;
        public InputField PrimaryX;
        public InputField PrimaryY;
        public InputField SecondaryX;
        public InputField SecondaryY;
        public InputField ArrowX;
        public InputField ArrowY;
        public InputField BubbleX;
        public InputField BubbleY;
        public InputField Angle;
        public Toggle HighlightTargets;
        public Toggle HighlightMoves;

        private void Start()
        {
            AddPositionButton.onClick.AddListener(AddPosition);
        }

        public TutorialData GetData()
        {
            // The result is a new object on each call. tutorialType is a direct cast of the
            // dropdown index, so option order must line up with the enum values.
            TutorialData data = new TutorialData()
            {
                bubbleTranslationKey = Key.text,
                primaryPosition = new TutorialPositionData(PrimaryX.text.ParseOrDefault(), PrimaryY.text.ParseOrDefault()),
                secondaryPosition = new TutorialPositionData(SecondaryX.text.ParseOrDefault(), SecondaryY.text.ParseOrDefault()),
                arrowPosition = new TutorialPositionData(ArrowX.text.ParseOrDefault(), ArrowY.text.ParseOrDefault()),
                bubblePosition = new TutorialPositionData(BubbleX.text.ParseOrDefault(), BubbleY.text.ParseOrDefault()),
                arrowAngle = Angle.text.ParseOrDefault(),
                highlightMoves = HighlightMoves.isOn,
                highlightTargets = HighlightTargets.isOn,
                tutorialType = (TutorialType)Dropdown.value,
                positions = GetPosition()
            };
            return data;
        }

        private List<TutorialPositionData> GetPosition()
        {
            var pos = new List<TutorialPositionData>();
            // Rows are read in child order, and inactive rows are skipped. Because Destroy is
            // deferred, rows removed earlier in the same frame can still be found here.
            foreach (var child in PositionScrollBar.content.GetComponentsInChildren<TutorialPositionDataItem>())
            {
                pos.Add(child.GetData());
            }
            return pos;
        }

        /// <summary>
        /// Old rows are removed before the new ones are added. Both sets exist until the end of the
        /// frame, because Destroy is deferred.
        /// </summary>
        private void SetPositons(List<TutorialPositionData> list)
        {
            foreach (var item in PositionScrollBar.content.GetComponentsInChildren<TutorialPositionDataItem>())
            {
                Destroy(item.gameObject);
            }

            foreach (var data in list)
            {
                AddPosition(data);
            }
        }

        public void SetData(TutorialData data)
        {
            Key.text = data.bubbleTranslationKey;
            PrimaryX.text = string.Empty + data.primaryPosition.x;
            PrimaryY.text = string.Empty + data.primaryPosition.y;
            SecondaryX.text = string.Empty + data.secondaryPosition.x;
            SecondaryY.text = string.Empty + data.secondaryPosition.y;
            ArrowX.text = string.Empty + data.arrowPosition.x;
            ArrowY.text = string.Empty + data.arrowPosition.y;
            BubbleX.text = string.Empty + data.bubblePosition.x;
            BubbleY.text = string.Empty + data.bubblePosition.y;
            Angle.text = string.Empty + data.arrowAngle;
            HighlightTargets.isOn = data.highlightTargets;
            HighlightMoves.isOn = data.highlightMoves;
            Dropdown.value = (int)data.tutorialType;
            // A null positions list throws in the foreach.
            SetPositons(data.positions);
        }

        /// <summary>
        /// Bound to AddPositionButton in Start. It adds a row whose fields hold whatever the prefab
        /// contains.
        /// </summary>
        public void AddPosition()
        {
            Instantiate(PositionItemPrefab, PositionScrollBar.content, false);
        }

        /// <summary>
        /// Adds a row and fills it from the data, as SetData does when loading a step.
        /// </summary>
        public void AddPosition(TutorialPositionData data)
        {
            var item2 = Instantiate(PositionItemPrefab, PositionScrollBar.content, false);
            item2.SetData(data);
        }
    }
}
