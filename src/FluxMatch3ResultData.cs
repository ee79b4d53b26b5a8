/// <summary>
/// One match-3 result as saved in section "Match3Results".
/// </summary>
public class FluxMatch3ResultData
{
    public int isWin;
    public int remaningMoves;
    public int totalMoves;
    public int resultLevel;
    public int sessionIndex;
    public string sessionId;
}
