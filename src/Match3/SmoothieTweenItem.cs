/*
 * UI Image counterpart of SmoothieItem: stores a drop type and shows the matching one of six
 * colour sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class SmoothieTweenItem : MonoBehaviour
    {
        public Image image;

        public Sprite color1;
        public Sprite color2;
        public Sprite color3;
        public Sprite color4;
        public Sprite color5;
        public Sprite color6;

        [HideInInspector] public DropType dropType;

        public void SetItem(DropType dropType)
        {
            this.dropType = dropType;
            switch (dropType)
            {
                case DropType.Color1:
                    image.sprite = color1;
                    break;
                case DropType.Color2:
                    image.sprite = color2;
                    break;
                case DropType.Color3:
                    image.sprite = color3;
                    break;
                case DropType.Color4:
                    image.sprite = color4;
                    break;
                case DropType.Color5:
                    image.sprite = color5;
                    break;
                case DropType.Color6:
                    image.sprite = color6;
                    break;
                // Unlike SmoothieItem, an unmatched type leaves the previous sprite in place, so
                // the image keeps showing the last colour.
                default:
                    break;
            }
        }
    }
}
