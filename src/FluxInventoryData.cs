using System.Collections.Generic;
using FluxCore;

/// <summary>
/// Saved section "Inventory": amounts by sub type (as text) of scores (coins:
/// Constants.FluxMonetize.Gold) and boosters.
/// </summary>
public class FluxInventoryData : SerializableData
{
    public Dictionary<string, int> Score = new Dictionary<string, int>();
    public Dictionary<string, int> Booster = new Dictionary<string, int>();
}
