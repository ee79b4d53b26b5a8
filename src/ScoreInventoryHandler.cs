/*
 * Inventory rules for score currencies. A change is valid when the balance stays at zero or more.
 * The new balance is clamped to 0–5 for lives and left as is for other score types, and each score
 * subtype maps to its shortage type.
 */
using com.calnero.managers.inventoryManager;
using UnityEngine;
using com.calnero.managers.exchangeManager;

// Handles score type inventory processes
// Max/Min value restrictions should be controlled from here
internal class ScoreInventoryHandler : IInventoryHandler
{
    public ExchangeType Type => ExchangeType.Score;
    
    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        var totalValue = amount + exchange.Value;
        // Example: a balance of 3 with a change of -4 gives -1, so the exchange is rejected.
        if (totalValue < 0)
            return false;
        
        return true;
    }

    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        int resultAmount = 0;
        switch ((ScoreType)exchange.SubType)
        {
            case ScoreType.Life:
                // Example: 4 lives plus 3 gives 7, which is stored as 5.
                resultAmount = Mathf.Clamp(amount + exchange.Value, 0, 5);
                break;
            default:
                resultAmount = amount + exchange.Value;
                break;
        }        
        return resultAmount;
    }

    public int GetDiffType(int subType)
    {
        switch ((ScoreType)subType)
        {
            case ScoreType.Coin:
                return (int) DiffType.NeedCoine;
            case ScoreType.SpecialOfferCoin:
                return (int) DiffType.NeedOfferCoin;
            case ScoreType.Life:
                return (int) DiffType.NeedLife;            
            default:
                // Score types with no shortage mapping report Undefined.
                return (int) DiffType.Undefined;
        }
    }

    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        Debug.Log("OnProcessed Score : subType : " + exchange.SubType + " value : " + amount);
    }
}
