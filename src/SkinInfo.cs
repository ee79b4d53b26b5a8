/*
 * Serialized data for one skin: its index, its name and its price.
 */
using System;
using com.calnero.managers.exchangeManager;
using UnityEngine;

[Serializable]
public class SkinInfo
{
    public int index;
    public string name;
    public ExchangeData price;
}
