/*
 * Cheat argument picking one of Options by index; GetSelected returns null when Selected is
 * negative.
 */
using System.Collections.Generic;

public class CheatArgumentDropdown : CheatArgumentBase
{
	public List<string> Options;
	public int Selected;
	public int Default;

	public string GetSelected()
	{
		return this.Selected >= 0 ? this.Options[this.Selected] : null;
	}
}
