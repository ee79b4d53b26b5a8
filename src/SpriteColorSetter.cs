using System.Collections.Generic;
using UnityEngine;

// Sprite renderer color setter script
// Constantly sets the animation component's color to the child renderers

public class SpriteColorSetter : MonoBehaviour {
    public bool isEnabled = true;
	public SpriteItemVisualAnimationHelper helper;

	private SpriteItemVisualAnimationComponent animationComponent;

	private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

	private void Awake() {
		animationComponent = gameObject.GetComponent<SpriteItemVisualAnimationComponent>();
		SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		if (renderers != null && renderers.Length > 0) {
			spriteRenderers.AddRange(renderers);
		}
	}

    public void SetEnable(bool isEnabled) {
        this.isEnabled = isEnabled;
    }

	/// <summary>
	/// SetEnable(false) stops the copying until it is turned on again.
	/// </summary>
	private void Update() {
	    if (!isEnabled) {
	        return;
	    }

        // Copies the animated color to all child renderers every frame, including renderers that
        // were inactive at Awake.
        foreach (var spriteRenderer in spriteRenderers) {
			spriteRenderer.color = animationComponent.color;
		}
	}

}
