/*
 * One editable x/y row in a tutorial step's position list. It converts between its two text fields
 * and a TutorialPositionData, and removes itself when its delete button is pressed.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace Match3Editor
{
    public class TutorialPositionDataItem : MonoBehaviour
    {
        public InputField InputX;
        public InputField InputY;
        public Button DeleteButton;

        private void Start()
        {
            DeleteButton.onClick.AddListener(DestroySelf);
        }

        public TutorialPositionData GetData()
        {
            return new TutorialPositionData(InputX.text.ParseOrDefault(), InputY.text.ParseOrDefault());
        }

        public void SetData(TutorialPositionData data)
        {
            InputX.text = string.Empty + data.x;
            InputY.text = string.Empty + data.y;
        }

        private void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
