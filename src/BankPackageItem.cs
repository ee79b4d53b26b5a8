/*
 * Fills one reward row from an ExchangeData: the amount label gets an "x" prefix, so a Value of 3
 * shows as "x3", and the icon comes from the exchange's GetSprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Model;
using FluxCore;
using BabyFood.Scripts.Core.Data;
using com.calnero.managers.exchangeManager;

public class BankPackageItem : MonoBehaviour
{
    [SerializeField]
    protected Image ItemImage;

    [SerializeField]
    protected Text ItemAmount;



    public void SetData(ExchangeData exchange)
    {
        ItemAmount.text = "x" + exchange.Value.ToString();
        ItemImage.sprite = exchange.GetSprite();
    }

   
}
