/*
 * Reservable locator subtype a group moves characters to when it has no sit locator.
 */
using UnityEngine;

public class ItemStandMapLocator : ReservableMapLocator
{
}
