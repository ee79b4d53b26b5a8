/*
 * Reservable locator subtype; groups with a sit locator send characters here.
 */
using UnityEngine;

public class ItemPreSitMapLocator : ReservableMapLocator
{
}
