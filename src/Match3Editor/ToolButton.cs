/*
 * Binds one palette button to its serialized ToolData. On Start it fills in the data's name and
 * sprite and gives the drop and obstacle limit records the tool's types. A click makes this button
 * the ToolManager's current tool, moves the selection border and passes its group and position to
 * the ShortcutManager. Hovering shows a tooltip with the name, the placed count and any limits.
 */
using Match3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ToolButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private bool UseAlphaSprite;
        [SerializeField]
        private int ToolId;
        public Button Button;
        [SerializeField]
        private Image Image;
        [SerializeField]
        private ToolData ToolData;

        public DropLimitItemData DropLimit;
        public ObstacleLimitItemData ObstacleLimit;

        private ToolManager ToolManager;
        private ShortcutManager ShortcutManager;
        private ToolButtonGroup Group;

        private void Start()
        {
            ToolManager = ServiceLocator.Instance.ToolManager;
            ShortcutManager = ServiceLocator.Instance.ShortcutManager;
            // The parent must carry a ToolButtonGroup; shortcut navigation uses it together with
            // this button's sibling index.
            Group = transform.parent.GetComponent<ToolButtonGroup>();
            Button.onClick.AddListener(Clicked);

            ToolData.Name = name;
            // Tools flagged UseAlphaSprite carry the shared transparent sprite instead of their
            // button image.
            if (UseAlphaSprite)
            {
                ToolData.Sprite = ToolManager.DefaultAlphaSprite;
            }
            else
            {
                ToolData.Sprite = Image.sprite;
            }

            // The limit records take the tool's types so that their data lines up with this tool.
            ObstacleLimit.obstacleType = ToolData.ObstacleType;
            DropLimit.dropType = ToolData.DropType;
        }

        private void Clicked()
        {
            ToolManager.SetCurrentTool(this);
            ToolManager.SetBorderPosition(transform.position);
            ShortcutManager.SetGroupAndIndex(Group, transform.GetSiblingIndex());
        }

        public ToolData GetToolData()
        {
            return ToolData;
        }

        public Sprite GetSprite()
        {
            return Image.sprite;
        }

        public Vector2 GetSize()
        {
            return ToolData.Size;
        }

        public Vector2 GetAnchor()
        {
            return ToolData.Anchor;
        }

        /// <summary>
        /// The count line comes from the obstacle counter, else the drop counter, else the board's
        /// Base square count for grid tools. Limit lines are added only when the matching record is
        /// not default.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            ServiceLocator.Instance.ToolNameImage.gameObject.SetActive(true);
            ServiceLocator.Instance.ToolNameImage.transform.position = transform.position;
            string toolName = name;

            if (ToolData.ObstacleType != Match3.ObstacleType.None)
            {
                toolName += "\nCount: " + ServiceLocator.Instance.ObstacleCountService.GetCount(ToolData.ObstacleType);
            }
            else if (ToolData.DropType != Match3.DropType.None)
            {
                toolName += "\nCount: " + ServiceLocator.Instance.DropCountService.GetCount(ToolData.DropType);
            }
            else if (ToolData.TargetLayer == Layer.Grid)
            {
                toolName += "\nCount: " + ServiceLocator.Instance.Board.GetBaseSquareCount();
            }

            if (ToolData.ObstacleType != Match3.ObstacleType.None && !ObstacleLimit.IsDefault())
            {
                toolName += "\nLevelLimit: " + ObstacleLimit.levelLimit;
                toolName += "\nBoardLimit: " + ObstacleLimit.boardLimit;
                toolName += "\nImmediateProbability:" + ObstacleLimit.immediateProbability;
            }
            else if (ToolData.DropType != Match3.DropType.None && !DropLimit.IsDefault())
            {
                toolName += "\nLevelLimit: " + DropLimit.levelLimit;
                toolName += "\nBoardLimit: " + DropLimit.boardLimit;
                toolName += "\nImmediateProbability:" + DropLimit.immediateProbability;
            }

            ServiceLocator.Instance.ToolNameText.text = toolName;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ServiceLocator.Instance.ToolNameImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Changes the stored ToolData that GetToolData returns, so painting with this tool
        /// afterwards uses the new amount.
        /// </summary>
        public void SetBlockAmount(int amount)
        {
            ToolData.BlockAmount = amount;
        }

        public void SetPortalIndex(int index)
        {
            ToolData.PortalIndex = index;
        }
    }
}
