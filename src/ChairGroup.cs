/*
 * Links a table to the locator groups that act as its chairs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChairGroup : MonoBehaviour
{
    [SerializeField]
    public Table Table;

    [SerializeField]
    public List<MapLocatorGroupComponent> LocatorGroups;

}
