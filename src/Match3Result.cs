/*
 * Records one finished match-3 game: the win flag, moves left and total, the level, and the
 * session it belonged to. It converts to and from FluxMatch3ResultData for saving.
 */
using System;
using UnityEngine;

public class Match3Result
{
    public bool isWin;
    public int remainingMove;
    public int resultLevel;
    public int sessionIndex;
    public Guid sessionGuid;
    public int totalMove;

    public Match3Result(bool isWin, int remainingMove, int totalMove, int resultLevel, int sessionIndex, Guid sessionGuid)
    {
        this.isWin = isWin;
        this.remainingMove = remainingMove;
        this.totalMove = totalMove;
        this.resultLevel = resultLevel;
        this.sessionIndex = sessionIndex;
        this.sessionGuid = sessionGuid;
    }

    public Match3Result(FluxMatch3ResultData resultData)
    {
        // The save format stores the win flag as an int. Convert.ToBoolean treats any non-zero
        // value as true, and toFluxData writes 1 or 0.
        isWin = Convert.ToBoolean(resultData.isWin);
        remainingMove = resultData.remaningMoves;
        totalMove = resultData.totalMoves;
        resultLevel = resultData.resultLevel;
        sessionIndex = resultData.sessionIndex;
        // new Guid throws when the stored id is not a valid GUID string.
        sessionGuid = new Guid(resultData.sessionId);
    }

    public FluxMatch3ResultData toFluxData()
    {
        var data = new FluxMatch3ResultData
        {
            isWin = Convert.ToInt32(isWin),
            remaningMoves = remainingMove,
            totalMoves = totalMove,
            resultLevel = resultLevel,
            sessionIndex = sessionIndex,
            sessionId = sessionGuid.ToString()
        };
        return data;
    }
}
