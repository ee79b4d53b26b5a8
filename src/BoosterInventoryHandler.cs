/*
 * Applies inventory rules to booster exchanges. IsValid rejects any change that would leave a
 * negative balance. Clamp keeps the three listed booster kinds between 0 and maxCount and leaves
 * other subtypes unbounded. An extension lets callers query InventoryManager with a BoosterType
 * instead of a raw int.
 */
using com.calnero.managers;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using Match3;
using UnityEngine;

internal class BoosterInventoryHandler : IInventoryHandler
{
    public ExchangeType Type { get { return ExchangeType.Booster; } }

    private int maxCount = 99;
    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        // For example, amount 2 with exchange.Value -3 sums to -1 and is rejected.
        if (amount + exchange.Value < 0) return false;

        return true;
    }
    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        int clampedValue = 0;
        switch ((BoosterType)exchange.SubType)
        {
            case BoosterType.BombAndFirework:
                // For example, 97 held plus 5 gained is 102, which clamps to 99.
                clampedValue = UnityEngine.Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.DoublePlanes:
                clampedValue = UnityEngine.Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.Rainbow:
                clampedValue = UnityEngine.Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            default:
                // Unlisted subtypes get the plain sum, with no upper or lower bound.
                clampedValue = amount + exchange.Value;
                break;
        }

        return clampedValue;

    }
    public int GetDiffType(int subType)
    {
        // Returns the same value for every subtype and ignores the argument.
        return 5;
    }
    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId)
    {
        Debug.Log("OnProcessed Booster : subType : " + exchange.SubType + " value : " + amount);
    }
}




public static class InventoryManagerBoosterExtension
{
    public static int GetValue(this InventoryManager im, ExchangeType type, BoosterType subType)
    {
        return im.GetValue(type, (int)subType);
    }
}
