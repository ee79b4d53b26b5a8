/*
 * Board cell view that draws the square's sprite, plays a pooled shine effect and turns mouse
 * clicks into hammer or rainbow hammer booster uses.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class SquareView : MonoBehaviour
    { 
        public SquareDebugView squareDebugView;
        public SpriteRenderer spriteRenderer;
        public GameObject highlightAnimationPrefab;

        private SquareModel model;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
            // Always takes the sprite at index 5 of the selected board sprite set.
            spriteRenderer.sprite = DebugManager.Instance.GetSelectedBoardSprites()[5];
        }

        public void AnimateShine()
        {
            // The effect comes from the pool, is parented under the board's animation root and
            // returns to the pool when its completion callback fires.
            GameObject newObject = TrashMan.spawn(highlightAnimationPrefab, transform.position, Quaternion.identity);
            newObject.transform.SetParent(BoardManager.Instance.animationsRoot);
            var component = newObject.GetComponent<SquareHighlightAnimationComponent>();
            component.RegisterAnimationCompleteEvent( () =>
            {
                TrashMan.despawn(newObject);
            }); 
        }

        void OnMouseDown()
        { 
            // Clicks on positions the board rejects are ignored before any booster check.
            if (!BoardManager.Instance.ValidatePosition(model.pos)) return;

            // Booster clicks also need the tutorial to allow a click here; with no booster
            // selected, the click does nothing.
            if (BoosterManager.Instance.IsHammerSelected() && Match3TutorialManager.Instance.IsClickActionAllowed(model.pos))
            {
                if (BoosterManager.Instance.CanUseHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseHammerOn(model.pos);                    
                }
            }
            else if (BoosterManager.Instance.IsRainbowHammerSelected() && Match3TutorialManager.Instance.IsClickActionAllowed(model.pos))
            {
                if (BoosterManager.Instance.CanUseRainbowHammerOn(model.pos))
                {
                    BoosterManager.Instance.UseRainbowHammerOn(model.pos);
                }
                else
                {
                    // A rainbow hammer that cannot act here shows a not-usable tween, while a
                    // hammer in the same case does nothing.
                    BoosterManager.Instance.CreateRainbowNotUsableTween(model.pos);
                }
            }
        }
    }
}
