/*
 * Fills one offer layout, putting the move amount into the moves item and filling booster slots in
 * the fixed order plane, firework, bomb, rainbow while skipping zero amounts.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovesOfferLayout : MonoBehaviour
{
    public OutOfMovesOfferMovesItem movesItem;
    public List<OutOfMovesOfferBoosterItem> boosterItems;

    public void SetOffer(OutOfMovesOfferInfo offer)
    {
        movesItem.SetAmount(offer.moveAmount);

        // With firework 2 and rainbow 1, slot 0 gets firework and slot 1 rainbow, so the list
        // needs a slot for each non-zero amount.
        var i = 0;

        if (offer.planeAmount > 0)
        {
            boosterItems[i].SetPlane(offer.planeAmount);
            i++;
        }

        if (offer.fireworkAmount > 0)
        {
            boosterItems[i].SetFirework(offer.fireworkAmount);
            i++;
        }

        if (offer.bombAmount > 0)
        {
            boosterItems[i].SetBomb(offer.bombAmount);
            i++;
        }

        if (offer.rainbowAmount > 0)
        {
            boosterItems[i].SetRainbow(offer.rainbowAmount);
            i++;
        }
    }
}
