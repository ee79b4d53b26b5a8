/*
 * Cheat argument whose Callback is an action taking no parameters.
 */
using System;

public class CheatArgumentButton : CheatArgumentBase
{
	public Action Callback;
}
