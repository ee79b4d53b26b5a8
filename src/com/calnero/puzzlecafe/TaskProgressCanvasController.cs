/*
 * Debug canvas that shows a task command index as "Command : n". It starts at -1, and ResetCanvas
 * returns it to -1 and redraws the label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using RSG;
using UnityEngine.UI;
using Zenject;
using com.calnero.puzzlecafe;

namespace com.calnero.puzzlecafe
{
    public class TaskProgressCanvasController : MonoBehaviour
    {
        public Text CurrentCommandIndex;

        public Text JumpCommandIndex;
        public Button NextCommand;
        public Button ResetButton;

        /// <summary>
        /// -1 means no command has been reached; Start displays it as "Command : -1".
        /// </summary>
        private int currentTaskCommandIndex = -1;
        private bool isEnabled = true;
        [Inject] AreaLoader areaLoader;
        void Start()
        {
            SetCommandText(currentTaskCommandIndex);
        }

        private void SetCommandText(int index)
        {
            CurrentCommandIndex.text = "Command : " + index;
        }

        public void OnClickNextCommand()
        {
        }

        public void OnClickReset()
        {
        }

        public void OnClickJumpToCommand()
        {
        }

        
        void ResetCanvas()
        {
            currentTaskCommandIndex = -1;
            SetCommandText(currentTaskCommandIndex);
        }
    }
}
