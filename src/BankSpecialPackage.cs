/*
 * Extends the base bank package view for multi-item offers. It shows the offer's localized title
 * and fills one item slot for each exchange that is not the coin reward, turning the slots on in
 * order.
 */
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using Core;
using Core.Model;
using FluxCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using Package = Core.Model.Package;

public class BankSpecialPackage : BankPackageBase
{
    [SerializeField]
    protected LocalizedLabelUI NameLabel;
    [SerializeField]
    protected List<BankPackageItem> PackageItems;

    protected override void InitAppData(PackageAppData appData) {
        base.InitAppData(appData);
        NameLabel.SetLocalizationTextKey(appData.Title);
    }

    protected override void InitExchangeData(List<ExchangeData> exchanges) {
        base.InitExchangeData(exchanges);

        // Coins are filtered out, so the remaining exchanges map to item slots by index; slots
        // beyond the list count are left as they were.
        var list = exchanges.Where((e) => !(e.Type == ExchangeType.InGame && e.SubType == (int)FluxCore.InGameCurrencyType.Coin)).ToList();
        var itemCount = list.Count;
        for (var i = 0; i < itemCount; i++)
        {
            PackageItems[i].gameObject.SetActive(true);
            PackageItems[i].SetData(list[i]);
        }
    }
}
