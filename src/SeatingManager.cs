/*
 * Tracks unlocked areas and picks free tables from them when seating customers. Each new instance
 * overwrites the static Instance, so areas registered through Instance go to the most recently
 * created manager. Every query flattens the tables of all areas and skips any table that has an
 * active reserved locator group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SeatingManager
{
    public static SeatingManager Instance;

    private List<Area> _areas = new List<Area>();

    public SeatingManager()
    {
        Instance = this;
    }

    public void AddArea(int id, Area area)
    {
        _areas.Add(area);
    }

    public bool IsAnyTableSuitable()
    {
        foreach(var area in _areas)
        {
            foreach(var table in area.Tables)
            {
                if(!table.IsReserved())
                {
                    return true;
                }
            }
        }
        return false;
    }

    public Table GetSuitableTableFor(int customerCount)
    {
        return _areas.SelectMany(area => area.Tables).Where(t => !t.IsReserved() && t.GetSuitableChairCount() >= customerCount).ToList().GetRandomElement();
    }

    public int GetMaxSuitableChairCountForGroups()
    {
        if(_areas.Count == 0)
        {
            return 0;
        }
        // Casting to int? makes Max return null on an empty sequence instead of throwing, so areas
        // with no free tables give 0.
        return _areas.SelectMany(area => area.Tables).Where(t => !t.IsReserved()).Max(t => (int?)t.GetSuitableChairCount()).GetValueOrDefault(0);
    }
}
