/*
 * Chooses which of four prebuilt offer layouts to show by counting how many booster kinds the
 * offer includes, then fills only that layout.
 */
using Match3;
using UnityEngine;

public class OutOfMovesOfferLayoutsController : MonoBehaviour
{
    public OutOfMovesOfferLayout noBoosterLayout;
    public OutOfMovesOfferLayout oneBoosterLayout;
    public OutOfMovesOfferLayout twoBoosterLayout;
    public OutOfMovesOfferLayout threeBoosterLayout;

    public void SetOffer(OutOfMovesOfferInfo offer)
    {
        // Counts booster kinds with a non-zero amount, not their totals: plane 1 and bomb 3 give
        // 2, which selects the two-booster layout.
        var boosterCount = 0;

        if (offer.planeAmount > 0)
        {
            boosterCount++;
        }

        if (offer.fireworkAmount > 0)
        {
            boosterCount++;
        }

        if (offer.bombAmount > 0)
        {
            boosterCount++;
        }

        if (offer.rainbowAmount > 0)
        {
            boosterCount++;
        }

        // All layouts are hidden first so that a previously shown one does not stay visible next
        // to the new choice.
        noBoosterLayout.gameObject.SetActive(false);
        oneBoosterLayout.gameObject.SetActive(false);
        twoBoosterLayout.gameObject.SetActive(false);
        threeBoosterLayout.gameObject.SetActive(false);

        switch (boosterCount)
        {
            case 0:
                noBoosterLayout.gameObject.SetActive(true);
                noBoosterLayout.SetOffer(offer);
                break;
            case 1:
                oneBoosterLayout.gameObject.SetActive(true);
                oneBoosterLayout.SetOffer(offer);
                break;
            case 2:
                twoBoosterLayout.gameObject.SetActive(true);
                twoBoosterLayout.SetOffer(offer);
                break;
            case 3:
                threeBoosterLayout.gameObject.SetActive(true);
                threeBoosterLayout.SetOffer(offer);
                break;
        }
    }
}
