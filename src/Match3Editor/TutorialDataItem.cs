/*
 * Represents one tutorial step in the panel's list. It holds the step's data, shows its
 * translation key as a label, and lets the user select, reorder or delete the step. Sibling order
 * is the order GetTutorialData exports, so Up and Down change the exported sequence.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace Match3Editor
{
    public class TutorialDataItem : MonoBehaviour
    {
        private TutorialData Data;

        public Text Name;
        public TutorialDataEnteryPanel Panel;
        public Button SelectButton;
        public Button UpButton;
        public Button DownButton;
        public Button DestoryButton;

        private void Start()
        {
            SelectButton.onClick.AddListener(Select);
            UpButton.onClick.AddListener(Up);
            DownButton.onClick.AddListener(Down);
            DestoryButton.onClick.AddListener(DestroySelf);

            // Start runs after SetData when the item is created and filled in the same frame. A
            // step with an empty key is therefore relabelled here.
            if (Data != null && !string.IsNullOrEmpty(Data.bubbleTranslationKey))
            {
                Name.text = Data.bubbleTranslationKey;
            }
            else
            {
                Name.text = "New Tutorial Step";
            }
        }

        public TutorialData GetData()
        {
            return Data;
        }

        public void SetData(TutorialData data)
        {
            Data = data;
            Name.text = Data.bubbleTranslationKey;
        }

        private void Up()
        {
            if (transform.GetSiblingIndex() > 0)
            {
                transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
            }
        }

        private void Down()
        {
            transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);
        }

        private void Select()
        {
            Panel.SetSelected(this);
        }

        private void Deselect()
        {
            Panel.Deselect();
        }

        private void DestroySelf()
        {
            // Destroy is deferred to the end of the frame, so Deselect can still write the open
            // fields into this item before it goes. Deselect applies to whichever step is
            // currently selected.
            Destroy(gameObject);
            Deselect();
        }
    }
}
