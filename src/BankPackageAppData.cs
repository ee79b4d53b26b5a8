/*
 * Plain data holder for a bank package's title, badge flags and sprite name.
 */
using UnityEngine;
using DG.Tweening;
using FluxCore;

public class BankPackageAppData
{
    public string Title;
    public bool MostPopular;
    public bool BestPrice;
    public string SpriteName;
}
