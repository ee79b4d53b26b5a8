/// <summary>
/// Cheat argument with a nullable float, so it can hold no value.
/// </summary>
public class CheatArgumentFloat : CheatArgumentBase
{
	public float? Value;
}
