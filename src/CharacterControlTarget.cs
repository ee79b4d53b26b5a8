/*
 * Click target for a character: clicking it walks the character here, and hovering turns an idle
 * character to face it.
 */
using UnityEngine;

public class CharacterControlTarget : MonoBehaviour
{
	public CharacterControl CharacterControl;

	void OnMouseUpAsButton()
	{
		this.CharacterControl.MoveTo(this.transform, (a, b) =>
		{
			print("i am arrived");
		});
	}

	void OnMouseEnter()
	{
		if (!this.CharacterControl.IsMoving)
		{
			this.CharacterControl.LookAt(this.transform.position);
		}
	}
}
