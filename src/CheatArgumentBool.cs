/// <summary>
/// Cheat argument holding a single on/off Value under its Key.
/// </summary>
public class CheatArgumentBool : CheatArgumentBase
{
	public bool Value;
}
