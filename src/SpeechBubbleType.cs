/// <summary>
/// Default is 0 and the win kinds follow as 1 to 3, while the loss kinds are set to -1 and -2.
/// </summary>
public enum SpeechBubbleType
{
    Default,
    Match3Win,
    Match3EasyWin,
    Match3LastMoveWin,
    Match3Lose = -1,
    Match3LosesInRow = -2,
}
