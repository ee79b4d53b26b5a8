/// <summary>
/// Cheat argument with a nullable int, so it can hold no value.
/// </summary>
public class CheatArgumentInt : CheatArgumentBase
{
	public int? Value;
}
