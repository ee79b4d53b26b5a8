/*
 * Shows the icon for a match-3 target on a UI Image by mapping each target type to a sprite. The
 * model overload stores the model and forwards its target type. The type overload enables the
 * image and picks the sprite. Color1 to Color5 come from the debug manager's selected drop sprite
 * set, and every other handled type comes from a field on the drop manager.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class TargetItemViewUI : MonoBehaviour 
	{
		public UnityEngine.UI.Image dropSpriteRenderer;

		TargetModel model;

		/// <summary>
		/// Both overloads are virtual, so a subclass can change how a type maps to a sprite.
		/// </summary>
		public virtual void SetDropType(TargetModel model)
		{
			this.model = model;
			// Calls the other overload with isTween left false, so Almond shows its target sprite
			// here.
			SetDropType(model.targetType);
		}

		public virtual void SetDropType(TargetType targetType, bool isTween = false)
		{
			// The image is enabled before the switch and there is no default case. A type without
			// a case stays visible with whatever sprite it had before.
			dropSpriteRenderer.enabled = true;

			switch (targetType) 
			{
				// Color1 to Color5 read indices 0 to 4 of the selected sprite array, so it must
				// hold at least five entries. Color6 skips the array and uses the drop manager.
				case TargetType.Color1:
					dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[0];
					break;
				case TargetType.Color2:
					dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[1];
					break;
				case TargetType.Color3:
					dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[2];
					break;
				case TargetType.Color4:
					dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[3];
					break;
				case TargetType.Color5:
					dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[4];
					break;
				case TargetType.Color6:
					dropSpriteRenderer.sprite = DropManager.Instance.dropColor6;
					break;
				case TargetType.CookieAnimal1:
					dropSpriteRenderer.sprite = DropManager.Instance.dropCookieAnimal1;
					break;
				case TargetType.CookieAnimal2:
					dropSpriteRenderer.sprite = DropManager.Instance.dropCookieAnimal2;
					break;
				case TargetType.CookieAnimal3:
					dropSpriteRenderer.sprite = DropManager.Instance.dropCookieAnimal3;
					break;
				case TargetType.AnyCookie:
					dropSpriteRenderer.sprite = DropManager.Instance.anyCookie;
					break;
				case TargetType.Coconut:
					dropSpriteRenderer.sprite = DropManager.Instance.dropCoconut;
					break;
				case TargetType.IceCube:
					dropSpriteRenderer.sprite = DropManager.Instance.dropIceCube;
					break;
				case TargetType.Breadster:
					dropSpriteRenderer.sprite = DropManager.Instance.breadsterTarget;
					break;
				case TargetType.Cupcake:
					dropSpriteRenderer.sprite = DropManager.Instance.cupcakeTarget;
					break;		
				case TargetType.Gnome:
					dropSpriteRenderer.sprite = DropManager.Instance.gnomeTargetSprite;
					break;		
				case TargetType.Bomb:
					dropSpriteRenderer.sprite = DropManager.Instance.bombTargetSprite;
					break;		
				case TargetType.Firework:
					dropSpriteRenderer.sprite = DropManager.Instance.fireworkTargetSprite;
					break;		
				case TargetType.Rainbow:
					dropSpriteRenderer.sprite = DropManager.Instance.rainbowTargetSprite;
					break;		
				case TargetType.Plane:
					dropSpriteRenderer.sprite = DropManager.Instance.planeTargetSprite;
					break;		
				case TargetType.AnyPowerUp:
					dropSpriteRenderer.sprite = DropManager.Instance.dropAnyPowerUp;
					break;		
				case TargetType.Box:
					dropSpriteRenderer.sprite = DropManager.Instance.boxTargetSprite;
					break;
				case TargetType.BlackBox:
					dropSpriteRenderer.sprite = DropManager.Instance.blackBoxTargetSprite;
					break;	
				case TargetType.Biscuit:
					// Biscuit is drawn with the sprite held in the ice target field.
					dropSpriteRenderer.sprite = DropManager.Instance.iceTargetSprite;
					break;
				case TargetType.Chain:
					// Chain, Stone and Candle use the drop manager's obstacle sprites rather than
					// target sprites.
					dropSpriteRenderer.sprite = DropManager.Instance.chainObstacle;
					break;	
				case TargetType.Stone:
					dropSpriteRenderer.sprite = DropManager.Instance.stoneObstacle;
					break;	
				case TargetType.Candle:
					dropSpriteRenderer.sprite = DropManager.Instance.candleObstacle;
					break;	
				case TargetType.Honey:
					dropSpriteRenderer.sprite = DropManager.Instance.honeyTargetSprite;
					break;	
				case TargetType.IceCream:
					dropSpriteRenderer.sprite = DropManager.Instance.iceCreamTargetSprite;
					break;	
				case TargetType.Jam:
					dropSpriteRenderer.sprite = DropManager.Instance.jamTargetSprite;
					break;	
				case TargetType.Carpet:
					dropSpriteRenderer.sprite = DropManager.Instance.carpetTargetSprite;
					break;	
				case TargetType.Smoothie:
					dropSpriteRenderer.sprite = DropManager.Instance.smoothieTargetSprite;
					break;	
				case TargetType.Almond:
					// Almond is the only type that reads isTween; it picks the tween sprite over
					// the target sprite.
					if (isTween)
						dropSpriteRenderer.sprite = DropManager.Instance.almondTweenSprite;
					else
						dropSpriteRenderer.sprite = DropManager.Instance.almondTargetSprite;
					break;
			}
		}
	}
}
