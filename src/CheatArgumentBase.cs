/*
 * Base for the typed cheat argument holders, each named by Key.
 */
using com.calnero.managers.cheatManager;

public abstract class CheatArgumentBase
{
	public string Key;
}
