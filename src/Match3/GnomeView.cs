/*
 * Shows at most one of six gnome sprite renderers, one per gnome size and orientation, and moves
 * all six between the board and UI sorting layers. SetGnomeType picks the visible renderer and
 * first resets every renderer to the board layer. BringToUI therefore has to be called after
 * SetGnomeType for the gnome to stay above the board.
 */
using UnityEngine;

namespace Match3
{
    public class GnomeView : MonoBehaviour
    {
        public SpriteRenderer gnome2x1H;
        public SpriteRenderer gnome2x1V;
        public SpriteRenderer gnome3x1H;
        public SpriteRenderer gnome3x1V;
        public SpriteRenderer gnome5x2H;
        public SpriteRenderer gnome5x2V;
        
        /// <summary>
        /// Both runtime fields are left out of Unity serialization and are set by SetGnomeType.
        /// </summary>
        [System.NonSerialized]
        public SpriteRenderer activeSprite;
        [System.NonSerialized]
        public GnomeType type;

        /// <summary>
        /// Deactivates every direct child of this transform, then activates only the renderer that
        /// matches type and records it in activeSprite. Because BringToWorld runs first, a gnome
        /// raised earlier with BringToUI drops back to the board layer here.
        /// </summary>
        public void SetGnomeType(GnomeType type)
        {
            this.type = type;
            BringToWorld();
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }

            switch (type)
            {
                // None activates nothing and leaves activeSprite at its previous value; any
                // unlisted value takes the default branch and behaves the same.
                case GnomeType.None:
                    break;
                case GnomeType.Gnome2x1H:
                    gnome2x1H.gameObject.SetActive(true);
                    activeSprite = gnome2x1H;
                    break;
                case GnomeType.Gnome2x1V:
                    gnome2x1V.gameObject.SetActive(true);
                    activeSprite = gnome2x1V;
                    break;
                case GnomeType.Gnome3x1H:
                    gnome3x1H.gameObject.SetActive(true);
                    activeSprite = gnome3x1H;
                    break;
                case GnomeType.Gnome3x1V:
                    gnome3x1V.gameObject.SetActive(true);
                    activeSprite = gnome3x1V;
                    break;
                case GnomeType.Gnome5x2H:
                    gnome5x2H.gameObject.SetActive(true);
                    activeSprite = gnome5x2H;
                    break;
                case GnomeType.Gnome5x2V:
                    gnome5x2V.gameObject.SetActive(true);
                    activeSprite = gnome5x2V;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// False for None and for every vertical type.
        /// </summary>
        public bool IsHorizontal()
        {
            return type == GnomeType.Gnome2x1H || type == GnomeType.Gnome3x1H || type == GnomeType.Gnome5x2H;
        }

        /// <summary>
        /// Puts all six renderers, not only the active one, on the Match3.Board layer at order 20;
        /// SetGnomeType calls this on every type change.
        /// </summary>
        public void BringToWorld()
        {
            gnome2x1H.sortingLayerName = "Match3.Board";
            gnome2x1V.sortingLayerName = "Match3.Board";
            gnome3x1H.sortingLayerName = "Match3.Board";
            gnome3x1V.sortingLayerName = "Match3.Board";
            gnome5x2H.sortingLayerName = "Match3.Board";
            gnome5x2V.sortingLayerName = "Match3.Board";
            
            gnome2x1H.sortingOrder = 20;
            gnome2x1V.sortingOrder = 20;
            gnome3x1H.sortingOrder = 20;
            gnome3x1V.sortingOrder = 20;
            gnome5x2H.sortingOrder = 20;
            gnome5x2V.sortingOrder = 20;
        }

        /// <summary>
        /// Moves all six renderers to the Match3.UI layer at order 10001; the next SetGnomeType
        /// call undoes this.
        /// </summary>
        public void BringToUI()
        {
            gnome2x1H.sortingLayerName = "Match3.UI";
            gnome2x1V.sortingLayerName = "Match3.UI";
            gnome3x1H.sortingLayerName = "Match3.UI";
            gnome3x1V.sortingLayerName = "Match3.UI";
            gnome5x2H.sortingLayerName = "Match3.UI";
            gnome5x2V.sortingLayerName = "Match3.UI";
            
            gnome2x1H.sortingOrder = 10001;
            gnome2x1V.sortingOrder = 10001;
            gnome3x1H.sortingOrder = 10001;
            gnome3x1V.sortingOrder = 10001;
            gnome5x2H.sortingOrder = 10001;
            gnome5x2V.sortingOrder = 10001;
        }
    }
}
