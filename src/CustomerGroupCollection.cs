/*
 * Editor-configured asset that holds the list of customer groups.
 */
using System;
using System.Collections.Generic;
using Firebase;
using FluxCore;
using NaughtyAttributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Random = UnityEngine.Random;

public class CustomerGroupCollection : ScriptableObject
{
    public List<CustomerGroup> CustomerGroups;
}
