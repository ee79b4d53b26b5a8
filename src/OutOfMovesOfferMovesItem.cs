/*
 * Shows the offered move amount as "+" and the number, e.g. "+5".
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovesOfferMovesItem : MonoBehaviour
{
    public Text amountText;

    public void SetAmount(int amount)
    {
        amountText.text = "+" + amount;
    }
}
