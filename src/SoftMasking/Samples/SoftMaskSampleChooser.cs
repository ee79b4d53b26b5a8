/*
 * Dropdown that switches between sample scenes by option text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SoftMasking.Samples
{
    public class SoftMaskSampleChooser : MonoBehaviour
    {
        public Dropdown dropdown;
        public Text fallbackLabel;

        public void Start()
        {
            var activeSceneName = SceneManager.GetActiveScene().name;
            // Set before the listener is added so that showing the current scene doesn't reload
            // it; if no option matches, FindIndex gives -1.
            dropdown.value = dropdown.options.FindIndex(x => x.text == activeSceneName);
            dropdown.onValueChanged.AddListener(Choose);
        }

        public void Choose(int sampleIndex)
        {
            var sceneName = dropdown.options[sampleIndex].text;
            // The option text must match the name of a scene included in the build.
            SceneManager.LoadScene(sceneName);
        }
    }
}
