/*
 * Writes a level name into a UI text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class LevelNameView : MonoBehaviour
    {
        public Text levelNameText;

        public void Set(string name)
        {
            this.levelNameText.text = name;
        }
    }
}
