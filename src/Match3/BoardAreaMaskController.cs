/*
 * Sizes four mask panels so they cover everything outside the active board area, but only on
 * levels with more than one area. It converts the area's outer corners from world space to canvas
 * coordinates; left and right masks get widths and top and bottom masks get heights. Each value is
 * measured from its own canvas edge, with a small edge offset and a padding. Sizes can be tweened
 * from the previous ones, which are kept in the pre_ fields. Masks on sides where the area meets
 * the board border are hidden.
 */
using DG.Tweening;
using FluxCore;
using UnityEngine;

namespace Match3 {
    public class BoardAreaMaskController : MonoBehaviour {
        public RectTransform originalBackgroundImage;
        public RectTransform boardAreaMaskCanvas;
        public BoardAreaMask boardAreaMaskTop;
        public BoardAreaMask boardAreaMaskBottom;
        public BoardAreaMask boardAreaMaskLeft;
        public BoardAreaMask boardAreaMaskRight;
        public Camera cam;
        public int maskCameraPadding;
        /// <summary>
        /// Last size given to each side, used as the next tween's starting value. They start at 0,
        /// so the first animated call grows from zero.
        /// </summary>
        private float pre_topHeight;
        private float pre_bottomHeight;
        private float pre_leftWidth;
        private float pre_rightWidth;
        /// <summary>
        /// Tween duration in seconds.
        /// </summary>
        float tweenTime = 0.1f;

        public void InitMasks(bool animate = false) {
            // A single-area level needs no masking, so all four masks are hidden instead.
            if (LevelManager.Instance.currentLevel.boardAreas.Count > 1) {
                boardAreaMaskTop.gameObject.SetActive(true);
                boardAreaMaskBottom.gameObject.SetActive(true);
                boardAreaMaskLeft.gameObject.SetActive(true);
                boardAreaMaskRight.gameObject.SetActive(true);
                boardAreaMaskTop.InitBg();
                boardAreaMaskBottom.InitBg();
                boardAreaMaskLeft.InitBg();
                boardAreaMaskRight.InitBg();
                int height = LevelManager.Instance.currentLevel.height;
                int width = LevelManager.Instance.currentLevel.width;
                bool isSeparated = LevelManager.Instance.currentLevel.boardAreas[BoardManager.Instance.activeBoardAreaIndex].isSeparated;
                SquarePosition startPos = LevelManager.Instance.currentLevel.boardAreas[BoardManager.Instance.activeBoardAreaIndex].startPosition;
                SquarePosition endPos = LevelManager.Instance.currentLevel.boardAreas[BoardManager.Instance.activeBoardAreaIndex].endPosition;
                SquarePosition topLeftPos = SquarePosition.New(startPos.col, endPos.row);
                SquarePosition bottomRightPos = SquarePosition.New(endPos.col, startPos.row);

                // Moves the start square's position back half a unit on both axes and the end
                // square's forward by the same, reaching the area's outer edges rather than the
                // square centres when squares are one unit apart.
                Vector2 topLeftWorldPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(startPos) - Vector2.one / 2;
                Vector2 bottomRightWorldPosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(endPos) + Vector2.one / 2;

                // Hides masks on sides touching the board border, but all four sizes are still
                // computed below.
                PartiallyEnableMasks();

                // If the area starts past column 0 and is not separated, the left edge moves 0.1
                // world units right; otherwise it moves 0.2 left.
                Vector2 offset = startPos.col > 0 && !isSeparated ? new Vector2(0.1f, 0) : new Vector2(-0.2f, 0);
                Vector2 newCanvasPos = WorldToCanvasPosition(boardAreaMaskCanvas, cam, topLeftWorldPosition + offset);
                newCanvasPos += new Vector2(maskCameraPadding, 0);
                // The left mask spans from the canvas's left edge, so its width is simply the
                // edge's canvas x.
                float newLeftWidth = newCanvasPos.x;
                // DOVirtual.Float feeds values from the previous width to the new one into Refresh
                // over tweenTime with an OutBack ease. The pre_ value is updated at once, not when
                // the tween ends, so a call during a tween starts from the earlier target.
                if (animate) {
                    DOVirtual.Float(pre_leftWidth, newLeftWidth, tweenTime, (t) => {
                        boardAreaMaskLeft.Refresh(RectTransform.Axis.Horizontal, t);
                    }).SetEase(Ease.OutBack);
                } else {
                    boardAreaMaskLeft.Refresh(RectTransform.Axis.Horizontal, newLeftWidth);
                }
                pre_leftWidth = newLeftWidth;

                // Same rule vertically: an inner bottom edge moves 0.1 up, and a border or
                // separated edge moves 0.2 down.
                offset = startPos.row > 0 && !isSeparated ? new Vector2(0, 0.1f) : new Vector2(0, -0.2f);
                newCanvasPos = WorldToCanvasPosition(boardAreaMaskCanvas, cam, topLeftWorldPosition + offset);//bottom left
                newCanvasPos += new Vector2(0, maskCameraPadding);
                // The bottom mask spans up from the canvas bottom, so its height is the edge's
                // canvas y.
                float newBottomHeight = newCanvasPos.y;
                if (animate) {
                    DOVirtual.Float(pre_bottomHeight, newBottomHeight, tweenTime, (t) => {
                        boardAreaMaskBottom.Refresh(RectTransform.Axis.Vertical, t);
                    }).SetEase(Ease.OutBack);
                } else {
                    boardAreaMaskBottom.Refresh(RectTransform.Axis.Vertical, newBottomHeight);
                }
                pre_bottomHeight = newBottomHeight;

                // An inner right edge moves 0.1 left, and a border or separated edge moves 0.2
                // right.
                offset = endPos.col < width - 1 && !isSeparated? new Vector2(-0.1f, 0): new Vector2(0.2f, 0);
                newCanvasPos = WorldToCanvasPosition(boardAreaMaskCanvas, cam, bottomRightWorldPosition + offset);
                newCanvasPos -= new Vector2(maskCameraPadding, 0);
                // The right mask spans from the canvas's right edge. Example: canvas width 1080
                // with the edge at x=900 gives 180.
                float newRightWidth = boardAreaMaskCanvas.sizeDelta.x - newCanvasPos.x;
                if (animate) {
                    DOVirtual.Float(pre_rightWidth, newRightWidth, tweenTime, (t) => {
                        boardAreaMaskRight.Refresh(RectTransform.Axis.Horizontal, t);
                    }).SetEase(Ease.OutBack);
                } else {
                    boardAreaMaskRight.Refresh(RectTransform.Axis.Horizontal, newRightWidth);
                }
                pre_rightWidth = newRightWidth;

                // An inner top edge moves 0.1 down, and a border or separated edge moves 0.2 up.
                offset = endPos.row < height - 1 && !isSeparated? new Vector2(0, -0.1f) : new Vector2(0, 0.2f);
                newCanvasPos = WorldToCanvasPosition(boardAreaMaskCanvas, cam, bottomRightWorldPosition + offset);
                newCanvasPos -= new Vector2(0, maskCameraPadding);
                // Measured down from the canvas top. Example: canvas height 1920 with the edge at
                // y=1500 gives 420.
                float newTopHeight = boardAreaMaskCanvas.sizeDelta.y - newCanvasPos.y;
                if (animate) {
                    DOVirtual.Float(pre_topHeight, newTopHeight, tweenTime, (t) => {
                        boardAreaMaskTop.Refresh(RectTransform.Axis.Vertical, t);
                    }).SetEase(Ease.OutBack);

                } else {
                    boardAreaMaskTop.Refresh(RectTransform.Axis.Vertical, newTopHeight);
                }
                pre_topHeight = newTopHeight;
            } else {
                boardAreaMaskTop.gameObject.SetActive(false);
                boardAreaMaskBottom.gameObject.SetActive(false);
                boardAreaMaskLeft.gameObject.SetActive(false);
                boardAreaMaskRight.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows each mask only when the active area does not reach that board border. For example,
        /// an area starting at column 0 hides the left mask.
        /// </summary>
        public void PartiallyEnableMasks() {
            SquarePosition startPos = LevelManager.Instance.currentLevel.boardAreas[BoardManager.Instance.activeBoardAreaIndex].startPosition;
            SquarePosition endPos = LevelManager.Instance.currentLevel.boardAreas[BoardManager.Instance.activeBoardAreaIndex].endPosition;
            boardAreaMaskLeft.gameObject.SetActive(!(startPos.col == 0));
            boardAreaMaskBottom.gameObject.SetActive(!(startPos.row == 0));
            boardAreaMaskTop.gameObject.SetActive(!(endPos.row == LevelManager.Instance.currentLevel.height - 1));
            boardAreaMaskRight.gameObject.SetActive(!(endPos.col == LevelManager.Instance.currentLevel.width - 1));
        }

        /// <summary>
        /// Turns every mask on without resizing any of them.
        /// </summary>
        public void EnableAllMasks() {
            boardAreaMaskTop.gameObject.SetActive(true);
            boardAreaMaskBottom.gameObject.SetActive(true);
            boardAreaMaskLeft.gameObject.SetActive(true);
            boardAreaMaskRight.gameObject.SetActive(true);
        }

        /// <summary>
        /// Viewport coordinates run 0 to 1 across the camera's view and are scaled by the canvas
        /// size; z is dropped. Example: (0.25, 0.5) on a 1080×1920 canvas gives (270, 960). Points
        /// outside the view fall outside the canvas range.
        /// </summary>
        Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position) {
            Vector2 screenPoint = camera.WorldToViewportPoint(position);
            screenPoint.x *= canvas.sizeDelta.x;
            screenPoint.y *= canvas.sizeDelta.y;
            return screenPoint;
        }
    }
}
