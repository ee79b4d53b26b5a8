/*
 * Serializable record of one item's id, area, price, names and skin flag.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData
{
    public int id;
    public int areaId;
    public int price;
    public string name;
    public string templateName;
    public bool skinnable;
}
