/*
 * Keeps a rolling history of the last ten match-3 results plus a retry counter, and saves both
 * through DataManager under the Match3Results key. Each result is tagged with a GUID created with
 * this tracker and a running index, so this run's results can be filtered from those loaded from
 * earlier saves. Initialization waits for DataManager to be ready and then loads the saved
 * history. GetPerformance grades the last result in a list, using the lose streak to grade losses.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using FluxCore;
using Zenject;
using Zenject.ListenerExtensions;
using com.calnero.managers;
using com.calnero.managers.contents.music;
using com.calnero.service;
using DG.Tweening;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.calnero.middle;
using System.Linq;

public class Match3ResultTracker : BaseManager<Match3ResultTracker>
{
    protected override bool IsUseAssetLoader
    {
        get { return false; }
    }

    public enum Match3Performance
    {
        None = 0,
        Win = 1,
        EasyWin = 2,
        LastMoveWin = 3,
        Lose = -1,
        LosesInRow = -2
    }

    /// <summary>
    /// Cap on stored results. Once the count passes it, the oldest result is dropped.
    /// </summary>
    private static int maxResultCount = 10;

    [Inject] private DataManager _dataManager;

    [Inject] private MockScoreManager _mockScoreManager;

    private List<Match3Result> allResults = new List<Match3Result>();
    /// <summary>
    /// A new GUID is made for each instance, so loaded results never match it and GetSessionResults
    /// returns only this run's games.
    /// </summary>
    private Guid sessionGuid = Guid.NewGuid();
    /// <summary>
    /// Not saved, so it starts at 0 on each run.
    /// </summary>
    private int sessionIndex;
    public bool megCommented;
    private int tryCount;

    protected override bool CanInitialize()
    {
        // DataManager must be ready before LoadFluxData reads from it.
        return base.CanInitialize() && _dataManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        LoadFluxData();
        SetManagerReady();
        yield break;
    }

    public void OnMatch3End(bool win, int remainingMove, int totalMove)
    {
        // The level is read from MockScoreManager at the moment the game ends.
        allResults.Add(new Match3Result(win, remainingMove, totalMove, _mockScoreManager.GetLevel(), sessionIndex,
            sessionGuid));
        sessionIndex++;
        // With ten results stored, the eleventh pushes out index 0, the oldest.
        if (allResults.Count > maxResultCount)
        {
            allResults.RemoveAt(0);
        }

        // Every change is saved right away, with isImmediate false.
        SaveFluxData(false);
        megCommented = false;
    }

    public void IncreaseTryCount()
    {
        tryCount++;
        SaveFluxData(false);
    }

    public void ResetTryCount()
    {
        tryCount = 0;
        SaveFluxData(false);
    }

    public int GetTryCount()
    {
        return tryCount;
    }

    public List<Match3Result> GetSessionResults()
    {
        // Returns a new filtered list. GetAllResults, by contrast, hands out the live history
        // list.
        return allResults.FindAll(r => r.sessionGuid.Equals(sessionGuid));
    }

    public List<Match3Result> GetAllResults()
    {
        return allResults;
    }

    /// <summary>
    /// Counts wins from the end of the list back to the first loss. For example, L, W, W gives 2,
    /// and an empty list gives 0.
    /// </summary>
    public int GetWinStreak(List<Match3Result> resultList)
    {
        var streakCount = 0;
        for (var i = resultList.Count - 1; i >= 0; i--)
        {
            if (!resultList[i].isWin)
                break;
            streakCount++;
        }

        return streakCount;
    }

    /// <summary>
    /// The mirror of GetWinStreak, counting trailing losses. For example, W, L, L gives 2.
    /// </summary>
    public int GetLoseStreak(List<Match3Result> resultList)
    {
        var streakCount = 0;
        for (var i = resultList.Count - 1; i >= 0; i--)
        {
            if (resultList[i].isWin)
                break;
            streakCount++;
        }

        return streakCount;
    }

    public Match3Performance GetPerformanceConclusion(bool sessionBased)
    {
        if (sessionBased)
            return GetPerformance(GetSessionResults());
        return GetPerformance(GetAllResults());
    }

    public Match3Performance GetPerformance(List<Match3Result> resultList)
    {
        if (resultList.Count > 0)
        {
            var r = resultList.Last();
            if (r.isWin)
            {
                // This check comes first, so a win with no moves left is LastMoveWin even when
                // totalMove is small.
                if (r.remainingMove == 0)
                    return Match3Performance.LastMoveWin;

                // Integer division: with 20 total moves the bar is 5, so 6 or more moves left is
                // EasyWin and 1 to 5 is Win.
                if (r.remainingMove > r.totalMove / 4)
                    return Match3Performance.EasyWin;

                return Match3Performance.Win;
            }

            // LosesInRow needs four or more trailing losses. W, L, L, L, L gives LosesInRow, while
            // three losses give Lose.
            if (GetLoseStreak(resultList) > 3)
            {
                return Match3Performance.LosesInRow;
            }

            return Match3Performance.Lose;
        }

        return Match3Performance.None;
    }

    protected override void LoadFluxData()
    {
        var resultsData = _dataManager.GetFluxData<FluxMatch3ResultsData>("Match3Results");
        // When no saved data exists, the in-memory history and try count stay as they are.
        if (resultsData != null)
        {
            allResults.Clear();
            foreach (FluxMatch3ResultData resData in resultsData.results)
            {
                Match3Result newRes = new Match3Result(resData);
                allResults.Add(newRes);
            }

            tryCount = resultsData.tryCount;
        }
    }

    protected override void SaveFluxData(bool isImmediate)
    {
        var resultsData = _dataManager.GetFluxData<FluxMatch3ResultsData>("Match3Results");
        if (resultsData != null)
        {
            // The saved list is rebuilt from scratch so that it mirrors the capped history.
            resultsData.results.Clear();
            foreach (var result in allResults)
            {
                resultsData.results.Add(result.toFluxData());
            }

            resultsData.tryCount = tryCount;
            _dataManager.SyncFluxData("Match3Results", resultsData, false);
        }
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}
