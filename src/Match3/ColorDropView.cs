/*
 * Draws a coloured drop by choosing its body and glow sprites from its model's type. RefreshView
 * first lets DropView reset the local transform, then fills the two renderers. The first five
 * colours come from the sprite and glow sets DebugManager currently has selected, while the sixth
 * comes from fields on DropManager.
 */
using UnityEngine;

namespace Match3
{
    public class ColorDropView : DropView
    {
        public SpriteRenderer dropSpriteRenderer;
        public SpriteRenderer dropGlowSpriteRenderer;

        public override void RefreshView()
        {
            base.RefreshView();

            // Needs a model, so SetDropType must have run. Color1 to Color5 map to indices 0 to 4,
            // so both selected arrays need at least five entries. Types without a case keep
            // whatever sprite the renderer already held.
            switch (model.type)
            {
                case DropType.Color1: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[0]; break;
                case DropType.Color2: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[1]; break;
                case DropType.Color3: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[2]; break;
                case DropType.Color4: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[3]; break;
                case DropType.Color5: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[4]; break;
                case DropType.Color6: dropSpriteRenderer.sprite = DropManager.Instance.dropColor6; break;
                default: break;
            }

            // Set sprite for Glow object
            switch (model.type)
            {
                case DropType.Color1: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[0]; break;
                case DropType.Color2: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[1]; break;
                case DropType.Color3: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[2]; break;
                case DropType.Color4: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[3]; break;
                case DropType.Color5: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[4]; break;
                case DropType.Color6: dropGlowSpriteRenderer.sprite = DropManager.Instance.dropGlowColor6; break;
                default: break;
            }
        }
    }
}
