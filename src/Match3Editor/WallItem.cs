/*
 * The wall layer of a board cell. Instead of the single tool other items hold, it keeps one
 * ToolData and one image per edge, in the order left, right, up, down. ApplyTool either clears all
 * four edges or sets one edge's obstacle and sprite. The base item's preparation, counting and
 * enable hooks are left empty.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class WallItem : Item
    {
        [SerializeField, Tooltip("Order: left, right, up, down")]
        public List<Image> Images;
        [HideInInspector]
        public List<ToolData> ToolDataList = new List<ToolData>();

        /// <summary>
        /// Each edge starts as a default tool with the transparent sprite. The list is appended to,
        /// so calling Init twice leaves eight entries, of which ApplyTool only uses the first four.
        /// </summary>
        public override void Init(Layer layer = Layer.Wall, bool obstacleCountEnable = true)
        {
            // Walls don't use the single ToolData, so it is cleared.
            ToolData = null;
            for (var i = 0; i < 4; i++)
            {
                var toolData = ToolDataFactory.NewDefault();
                toolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                ToolDataList.Add(toolData);

            }
            Layer = layer;
            name = layer.ToString() + "Layer";
            _obstacleCount = obstacleCountEnable;
        }

        public override void ApplyTool(ToolData toolData, int edgeIndex = -1)
        {
            // An AllLayers tool erases every edge, whatever its own obstacle type.
            if (toolData.AllLayers)
            {
                for (var i = 0; i < 4; i++)
                {
                    ToolDataList[i].ObstacleType = ObstacleType.None;
                    Images[i].sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
                }
            }
            else
            {
                // Without an edge index nothing changes.
                if (edgeIndex > -1)
                {
                    if (toolData.ObstacleType != ObstacleType.None)
                    {
                        // The obstacle comes from the edge rather than from the tool: the value is
                        // 601 plus the edge index, so edge 2 gives 603. Any tool with a non-empty
                        // obstacle sets that side.
                        ToolDataList[edgeIndex].ObstacleType = (ObstacleType)(601 + edgeIndex);
                    }
                    else
                    {
                        ToolDataList[edgeIndex].ObstacleType = ObstacleType.None;
                    }
                    Images[edgeIndex].sprite = toolData.Sprite;
                }
            }
        }

        public override void PrepareTool(ToolData toolData)
        {
        }

        public override void CancelPrepareTool()
        {
        }

        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
        }

        protected override void CalculateCountChanges(ToolData newToolData)
        {
        }

        public override void SetImageSprite(Sprite sprite)
        {
            Debug.LogError("SetImageSprite operation not supported for wallItem.");
        }

        /// <summary>
        /// Alpha is stored on the text color and copied to all edge images. GetImageAlpha reads it
        /// back from the text.
        /// </summary>
        public override void SetImageAlpha(float value)
        {
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, value);
            Images.ForEach(i => i.color = Text.color);
        }

        public override float GetImageAlpha()
        {
            return Text.color.a;
        }
    }
}
