/// <summary>
/// Cheat argument carrying a plain string Value under its Key.
/// </summary>
public class CheatArgumentInfo : CheatArgumentBase
{
	public string Value;
}
