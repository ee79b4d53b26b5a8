/*
 * Reservable map locator subtype that groups use as walk destinations.
 */
using UnityEngine;

public class IdleWalkMapLocator : ReservableMapLocator
{
}
