/*
 * Test screen for a character's animations: one button plays the clip named in a text field, and
 * Start clones a template button for each clip in the character's animator controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSceneUI : MonoBehaviour
{
	public CharacterControl CharacterControl;

	[Header("JumpAnimationArea")]
	public InputField JumpInputField;
	public Button TextJumpButton;

	[Header("AnimationButton")]
	public Button DirectJumpButton;

	void Start()
	{
		TextJumpButton.onClick.AddListener(() => this.CharacterControl.JumpToAnimation(JumpInputField.text));
		var animator = CharacterControl.GetComponent<Animator>();
		foreach (var clip in animator.runtimeAnimatorController.animationClips)
		{
			// Each clone is labelled with its clip name and plays whatever its label reads when
			// clicked; the template is hidden only after the loop, so the clones are made from an
			// active button and stay visible.
			var button = Instantiate(DirectJumpButton, DirectJumpButton.transform.parent, false);
			button.GetComponentInChildren<Text>().text = clip.name;
			button.onClick.AddListener(() => this.CharacterControl.JumpToAnimation(button.GetComponentInChildren<Text>().text));
		}
		DirectJumpButton.gameObject.SetActive(false);
	}
}
