/*
 * Holds the editor's current tool, its matching rubber and the pointer mode, and moves the
 * selection borders with a short DOTween animation. Pointer mode can be suspended with TurnOff and
 * restored with TurnOn; panels call these as they are enabled and disabled. The ScrollRect scrolls
 * only in Drag mode. On Start the default buttons are clicked, so a tool is chosen before any
 * editing begins.
 */
using DG.Tweening;
using Match3;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ToolManager : MonoBehaviour
    {
        public Sprite DefaultAlphaSprite;
        [SerializeField]
        private Button DefaultButton;
        [SerializeField]
        private Button DefaultToolButton;
        [SerializeField]
        private Transform Border;
        [SerializeField]
        private Transform PointerBorder;
        [SerializeField]
        private ScrollRect ScrollRect;
        public ToolData CurrentTool;

        public ToolData CurrentRubber { get; private set; }

        private PointerType _pointerType = PointerType.Pen;
        private PointerType _lastPointer = PointerType.Pen;

        private void Awake()
        {
            // A value of -1 lets the platform's default frame rate apply.
            Application.targetFrameRate = -1;
            // ToolData.GetRubber reads this static, so it has to be set in Awake, before Start
            // selects the first tool.
            ToolData.DefaultAlphaSprite = DefaultAlphaSprite;
        }

        private void Start()
        {
            // Invoking onClick runs the same listeners a user click would, which selects the
            // default pointer and tool.
            DefaultButton.onClick.Invoke();
            DefaultToolButton.onClick.Invoke();
        }

        public void SetPointerType(PointerType pointerType)
        {
            _pointerType = pointerType;
            // Leaving SpawnPattern mode hides every child of the pattern area.
            if (pointerType != PointerType.SpawnPattern)
            {
                for (var i = 0; i < ServiceLocator.Instance.SquarePatternArea.childCount; i++)
                {
                    ServiceLocator.Instance.SquarePatternArea.GetChild(i).gameObject.SetActive(false);
                }
            }
            ScrollRect.horizontal = pointerType == PointerType.Drag;
            ScrollRect.vertical = pointerType == PointerType.Drag;
        }

        public PointerType GetPointerType()
        {
            return _pointerType;
        }

        public void TurnOff()
        {
            // Calls must come in pairs. A second TurnOff before TurnOn stores None here, and
            // TurnOn then restores None.
            _lastPointer = _pointerType;
            _pointerType = PointerType.None;
        }

        public void TurnOn()
        {
            _pointerType = _lastPointer;
        }

        public void SetCurrentTool(ToolButton currentTool)
        {
            CurrentTool = currentTool.GetToolData();
            // The rubber is rebuilt on every selection, so it keeps the new tool's layer and size.
            CurrentRubber = CurrentTool.GetRubber();
            ServiceLocator.Instance.LimitArea.SetToolButton(currentTool);
        }

        public void SetBorderPosition(Vector2 position)
        {
            // Tweens the border to the position over a quarter second.
            Border.DOMove(position, 0.25f);
        }

        public void SetToolBorderPosition(Vector2 position)
        {
            PointerBorder.DOMove(position, 0.25f);
        }
    }
}
