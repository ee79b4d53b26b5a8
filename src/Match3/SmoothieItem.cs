/*
 * Shows a smoothie item on a SpriteRenderer by mapping a drop colour to one of six Inspector
 * sprites. It also keeps the drop type in a public field.
 */
using UnityEngine;

namespace Match3
{
    public class SmoothieItem : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        public Sprite color1;
        public Sprite color2;
        public Sprite color3;
        public Sprite color4;
        public Sprite color5;
        public Sprite color6;

        [HideInInspector] public DropType dropType;

        public void SetItem(DropType dropType)
        {
            // The type is stored before the switch, so it is kept even when no sprite matches.
            this.dropType = dropType;
            switch (dropType)
            {
                case DropType.Color1:
                    spriteRenderer.sprite = color1;
                    break;
                case DropType.Color2:
                    spriteRenderer.sprite = color2;
                    break;
                case DropType.Color3:
                    spriteRenderer.sprite = color3;
                    break;
                case DropType.Color4:
                    spriteRenderer.sprite = color4;
                    break;
                case DropType.Color5:
                    spriteRenderer.sprite = color5;
                    break;
                case DropType.Color6:
                    spriteRenderer.sprite = color6;
                    break;
                default:
                    // Any type outside Color1 to Color6 clears the sprite, so the renderer shows
                    // nothing.
                    spriteRenderer.sprite = null;
                    break;
            }
        }
    }
}
