/*
 * Cheat that adjusts the Score, Gold and Gems balances in the inventory. Prepare sets default
 * amounts of 5000, 50 and 5 and adds an Action dropdown. ApplyCheat either adds each amount or
 * makes each balance equal to it. Both paths call InventoryManager.Process with a Score exchange,
 * using the enum value as the item id.
 */
using System.Collections.Generic;
using com.calnero.managers.cheatManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class CheatScores : BaseCheat
{
    [Inject]
    private InventoryManager _inventoryManager;

    public override void Prepare()
    {
        this.SetIntArgument(ScoreType.Score.ToString(), 5000);
        this.SetIntArgument(ScoreType.Gold.ToString(), 50);
        this.SetIntArgument(ScoreType.Gems.ToString(), 5);
        this.SetDropdownArgument("Action", new List<string>
        {
            "Increase",
            "Set"
        });
    }

    public override void ApplyCheat()
    {
        // Matched against the option text; any other string does nothing.
        switch (this.GetDropdownArgument("Action"))
        {
            case "Increase":
                IncreaseAllScores();
                break;

            case "Set":
                SetAllScores();
                break;
        }
    }

    /// <summary>
    /// Overwrites the stored argument with the current inventory balance for that type.
    /// </summary>
    private void RefreshKey(ScoreType type)
    {
        this.SetIntArgument(type.ToString(), _inventoryManager.GetValue(ExchangeType.Score, (int)type));
    }

    #region Set Scores

    private void SetAllScores()
    {
        UpdateScore(ScoreType.Score);
        UpdateScore(ScoreType.Gold);
        UpdateScore(ScoreType.Gems);
    }

    #endregion

    #region Increase Score

    private void IncreaseAllScores()
    {
        IncreaseScore(ScoreType.Score);
        IncreaseScore(ScoreType.Gold);
        IncreaseScore(ScoreType.Gems);
    }

    #endregion

    private void UpdateScore(ScoreType type)
    {
        // Set works as a delta: with a balance of 1200 and an argument of 5000, Process receives
        // +3800, and an argument of 1000 gives -200.
        int currentScore = _inventoryManager.GetValue(ExchangeType.Score, (int)type);
        var updatedScoreArgument = this.GetIntArgument(type.ToString());
        if (updatedScoreArgument.HasValue)
        {
            var fixScore = updatedScoreArgument.Value - currentScore;
            // An unchanged balance makes no exchange at all.
            if (fixScore == 0)
            {
                return;
            }
            _inventoryManager.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Score, (int)type, fixScore), 0, 0, null);
        }
    }

    private void IncreaseScore(ScoreType type)
    {
        var updatedScoreArgument = this.GetIntArgument(type.ToString());
        // Only positive amounts are added, so -10, zero or unparsed input changes nothing rather
        // than subtracting.
        if (updatedScoreArgument.HasValue && updatedScoreArgument.Value > 0)
        {
            _inventoryManager.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Score, (int)type, updatedScoreArgument.Value), 0, 0, null);
        }
    }
}
