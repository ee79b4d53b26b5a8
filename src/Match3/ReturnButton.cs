/*
 * Button handlers that load either the main scene or the level editor scene asynchronously,
 * clearing LevelManager's state before returning to the editor.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Match3
{
    public class ReturnButton : MonoBehaviour
    {
        public void ReturnToMainScene()
        { 
            SceneManager.LoadSceneAsync("MainScene");  
        }
        
        public void ReturnToEditor()
        {
            SingletonComponent<LevelManager>.Instance.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
    }
}
