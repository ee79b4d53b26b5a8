/// <summary>
/// Cheat argument holding a string Value under its Key.
/// </summary>
public class CheatArgumentString : CheatArgumentBase
{
	public string Value;
}
