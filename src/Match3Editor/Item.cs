/*
 * One visual layer of a board cell in the editor. It shows a tool's sprite and label and remembers
 * the ToolData last applied to it. ApplyTool positions and sizes the image from the tool's anchor
 * and size, writes a label that depends on the tool kind, and stores the tool. When counting is
 * on, the item keeps the obstacle and drop count services matching what it shows: enabling adds
 * its types, disabling removes them, and applying a tool moves counts from the old types to the
 * new ones. PrepareTool shows a preview sprite, and CancelPrepareTool puts back the applied one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class Item : MonoBehaviour
    {
        [SerializeField] protected Layer Layer;
        [SerializeField] private Image Image;
        [SerializeField] protected Text Text;
        /// <summary>
        /// Gates both obstacle and drop counting in OnEnable, OnDisable and CalculateCountChanges.
        /// It is false until Init sets it, and Init defaults it to true.
        /// </summary>
        protected bool _obstacleCount = false;
        public ToolData ToolData;

        public virtual void Init(Layer layer, bool obstacleCountEnable = true)
        {
            // Starts from a default tool with the tool manager's default alpha sprite, which
            // CancelPrepareTool shows again while no other tool has been applied.
            ToolData = ToolDataFactory.NewDefault();
            ToolData.Sprite = ServiceLocator.Instance.ToolManager.DefaultAlphaSprite;
            Layer = layer;
            name = layer.ToString() + "Layer";
            _obstacleCount = obstacleCountEnable;
            
        }

        public virtual void ApplyTool(ToolData toolData, int edgeIndex = -1)
        {
            // Counts must be adjusted before ToolData is replaced, because the comparison needs
            // the old types.
            CalculateCountChanges(toolData);
            Image.transform.AsRectTransform().anchorMin = toolData.Anchor;
            Image.transform.AsRectTransform().anchorMax = toolData.Anchor;
            Image.transform.AsRectTransform().pivot = toolData.Anchor;
            // Size is measured in cells and one cell is drawn at 85 units, so a size of (2,1)
            // gives a 170×85 image.
            Image.transform.AsRectTransform().sizeDelta = toolData.Size * 85f;
            Image.sprite = toolData.Sprite;
            if (toolData.BlockType == Match3.BlockType.CupcakeBlock)
            {
                this.Text.text = string.Empty + toolData.BlockAmount;
                // Cupcake, smoothie and portal tools are stored as clones, while gnome and plain
                // tools are stored by reference and share the tool object.
                ToolData = (ToolData) toolData.Clone();
            }
            else if (toolData.BlockType == Match3.BlockType.SmoothieBlock)
            {
                Text.text = string.Empty;
                foreach (var dropType in toolData.BlockDrops)
                {
                    if (dropType != Match3.DropType.None)
                    {
                        // Each non-None drop adds one letter o tinted with its DataMaps color, so
                        // a blue drop and a red drop show two colored marks.
                        Text.text += "<color={{color}}>o</color>".Replace("{{color}}", DataMaps.DropColors[dropType]);
                    }
                }
                ToolData = (ToolData) toolData.Clone();
                // The drop list is rebuilt so this item holds a separate list object from the
                // tool's list.
                ToolData.BlockDrops = new List<Match3.DropType>(toolData.BlockDrops);
            }
            else if (toolData.MetaType == EditorMetaType.PortalIn)
            {
                this.Text.text = string.Empty + toolData.PortalIndex;
                ToolData = (ToolData) toolData.Clone();
            }
            else if (toolData.MetaType == EditorMetaType.PortalOut)
            {
                this.Text.text = string.Empty + toolData.PortalIndex;
                ToolData = (ToolData) toolData.Clone();
            }
            else if (toolData.GnomeType != Match3.GnomeType.None)
            {
                ToolData = toolData;
                this.Text.text = GnomeTypeToShortName(toolData.GnomeType);
            }
            else
            {
                ToolData = toolData;
                Text.text = string.Empty;
            }
        }

        public virtual void PrepareTool(ToolData toolData)
        {
            Image.sprite = toolData.Sprite;
        }

        public virtual void CancelPrepareTool()
        {
            Image.sprite = ToolData.Sprite;
        }

        protected virtual void OnEnable()
        {
            // OnEnable and OnDisable work as a pair, so only active items are counted and an item
            // that is hidden and shown again is never counted twice.
            if (!_obstacleCount)
            {
                return;
            }
            if (ToolData != null && ToolData.ObstacleType != Match3.ObstacleType.None)
            {
                ServiceLocator.Instance.ObstacleCountService.Increase(ToolData.ObstacleType);
            }
            if (ToolData != null && ToolData.DropType != Match3.DropType.None)
            {
                ServiceLocator.Instance.DropCountService.Increase(ToolData.DropType);
            }
        }

        protected virtual void OnDisable()
        {
            if (!_obstacleCount)
            {
                return;
            }
            if (ToolData != null && ToolData.ObstacleType != Match3.ObstacleType.None)
            {
                ServiceLocator.Instance.ObstacleCountService.Decrease(ToolData.ObstacleType);
            }
            if (ToolData != null && ToolData.DropType != Match3.DropType.None)
            {
                ServiceLocator.Instance.DropCountService.Decrease(ToolData.DropType);
            }
        }

        protected virtual void CalculateCountChanges(ToolData newToolData)
        {
            if (!_obstacleCount)
            {
                return;
            }
            // An inactive item's types were already removed by OnDisable, so a tool change here
            // must not touch the counts; OnEnable adds the new types when the item is shown again.
            if(!gameObject.activeInHierarchy)
            {
                return;
            }
            // When the type changes, the old type is removed from the counts and the new type
            // is added; None is never counted.
            if (ToolData.ObstacleType != newToolData.ObstacleType && newToolData.ObstacleType != Match3.ObstacleType.None)
            {
                // For example, Box1 to Box2 increments Box2 and decrements Box1, Box1 to None only
                // decrements Box1, and the same type on both sides changes nothing.
                ServiceLocator.Instance.ObstacleCountService.Increase(newToolData.ObstacleType);
            }
            if (ToolData.ObstacleType != Match3.ObstacleType.None && newToolData.ObstacleType != ToolData.ObstacleType)
            {
                ServiceLocator.Instance.ObstacleCountService.Decrease(ToolData.ObstacleType);
            }
            // Drops follow the same rule, so Color1 to Color3 moves one count from Color1 to
            // Color3.
            if (ToolData.DropType != newToolData.DropType && newToolData.DropType != Match3.DropType.None)
            {
                ServiceLocator.Instance.DropCountService.Increase(newToolData.DropType);
            }
            if (ToolData.DropType != Match3.DropType.None && newToolData.DropType != ToolData.DropType)
            {
                ServiceLocator.Instance.DropCountService.Decrease(ToolData.DropType);
            }
        }

        public Layer GetLayer()
        {
            return Layer;
        }

        public virtual void SetImageSprite(Sprite sprite)
        {
            Image.sprite = sprite;
        }

        public virtual void SetImageAlpha(float value)
        {
            Image.color = new Color(Image.color.r, Image.color.g, Image.color.b, value);
            // The label fades along with the image, and each color keeps its RGB values.
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, value);
        }
        
        public virtual float GetImageAlpha()
        {
            return Image.color.a;
        }

        /// <summary>
        /// Horizontal shapes read width×height and vertical shapes read the swapped pair. Any other
        /// type, None included, gives "-1".
        /// </summary>
        public static string GnomeTypeToShortName(Match3.GnomeType gnomeType)
        {
            if (gnomeType == Match3.GnomeType.Gnome2x1H)
            {
                return "2x1";
            }

            if (gnomeType == Match3.GnomeType.Gnome2x1V)
            {
                return "1x2";
            }

            if (gnomeType == Match3.GnomeType.Gnome3x1H)
            {
                return "3x1";
            }

            if (gnomeType == Match3.GnomeType.Gnome3x1V)
            {
                return "1x3";
            }

            if (gnomeType == Match3.GnomeType.Gnome5x2H)
            {
                return "5x2";
            }

            if (gnomeType == Match3.GnomeType.Gnome5x2V)
            {
                return "2x5";
            }

            return "-1";
        }
    }
}
