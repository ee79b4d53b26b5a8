/*
 * Signal carrying an offer and a flag that is true when the offer starts and false when it ends.
 */
using Zenject;

public class SpecialOfferSignal : Signal<SpecialOfferSignal, SpecialOffer, bool>
{
}
