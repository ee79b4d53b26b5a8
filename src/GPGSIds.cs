/// <summary>
/// Holds achievement identifier strings as constants, one per achievement.
/// </summary>
public static class GPGSIds
{
    public const string achievement_wellcome = "YOUR_ACHIEVEMENT_ID";
}
