/*
 * Lets callers read a score balance by ScoreType, casting it to the int subtype the inventory
 * expects.
 */
using com.calnero.managers.inventoryManager;

public static class InventoryManagerScoreExtension
{
    public static int GetValue(this InventoryManager im, ExchangeType type, ScoreType subType)
    {
        return im.GetValue(type, (int) subType);
    }
}
