using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// The one object of the editor scene through which tools, squares and panels find the editor's
    /// services. Instance is looked up again once the scene has been reloaded; while the scene is
    /// being unloaded, its items still reach the old one.
    /// </summary>
    public class ServiceLocator : MonoBehaviour
    {
        private static ServiceLocator _instance;

        public static ServiceLocator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ServiceLocator>() ?? _instance;
                }
                return _instance;
            }
        }

        public AllTools AllTools;
        public Board Board;
        public BoardBackground BoardBackground;
        public Camera Camera;
        public ToolManager ToolManager;
        public ShortcutManager ShortcutManager;
        public LimitArea LimitArea;
        public MultiBoardPanel MultiBoardPanel;
        public TutorialDataEnteryPanel TutorialPanel;
        /// <summary>
        /// Parent of the spawn pattern panels of the spawn squares.
        /// </summary>
        public Transform SquarePatternArea;
        /// <summary>
        /// The tooltip shown over a hovered tool button, and its text.
        /// </summary>
        public Image ToolNameImage;
        public Text ToolNameText;

        /// <summary>
        /// How many items on the board carry each drop and obstacle type; the items keep them up to
        /// date, the tool tooltips show them.
        /// </summary>
        public DropCountService DropCountService;
        public ObstacleCountService ObstacleCountService;
    }
}
