/*
 * Asset listing table data per area. GetTableDataOf returns the first matching area's own list or,
 * when no area matches, a new empty list.
 */
using System.Collections.Generic;
using com.calnero.helpers;
using UnityEngine;

public class SeatItemsCollection : ScriptableObject
{
    [SerializeField]
    public List<AreaTableData> TableChairs;

    public List<TableData> GetTableDataOf(int areaId)
    {
        var areaData = TableChairs.Find(areaTableData => areaTableData.AreaId == areaId);

        return null == areaData ? new List<TableData>() : areaData.TableChairs;
    }
}

[System.Serializable]
public class AreaTableData
{
    public int AreaId;
    public List<TableData> TableChairs;
}
