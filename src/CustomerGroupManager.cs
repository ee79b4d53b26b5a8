/*
 * Loads customer groups from the "CustomerGroups" collection and tracks which groups have members
 * currently spawned in the scene. CustomerManager reports each spawn and destroy by character id,
 * and every group that lists that id adjusts its busy count. Only groups with a busy count of zero
 * are offered for selection. Queries expect the collection callback to have run first, because the
 * group list stays null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;

public class CustomerGroupManager : BaseManager<CustomerGroupManager>
{
    private const string CollectionPath = "CustomerGroups";
    private List<CustomerGroup> _customerGroups;

    /// <summary>
    /// Ids of spawned customers, added on spawn and removed on destroy; List.Remove drops only one
    /// occurrence of a duplicate id.
    /// </summary>
    private List<int> _busyCharacters = new List<int>();

    protected override IEnumerator InitializeManager()
    {
        // Readiness is signalled inside the callback, so it always follows the assignment of the
        // group list.
        ReadCollection<CustomerGroupCollection>(CollectionPath, c => { _customerGroups = c.CustomerGroups; SetManagerReady(); });
        
        yield break;
    }

    public int GetMaxAvailableCustomerGroup()
    {
        // Returns the largest size among idle groups, or 0 when none are idle. Example: idle
        // groups of sizes 2 and 3 give 3.
        return _customerGroups
            .Where(customerGroup => customerGroup.IsAvailable())
            .Select(customerGroup => customerGroup.Customers.Count)
            .DefaultIfEmpty(0)
            .Max();
    }
    
    List<CustomerGroup> GetAvailabeGroupsFor(int count)
    {
        // Keeps idle groups whose size fits within count, so a count of 2 accepts groups of sizes
        // 1 and 2.
        return _customerGroups
            .FindAll(customerGroup => customerGroup.IsAvailable() && customerGroup.Customers.Count <= count);
    }

    public CustomerGroup GetAvailabeRandomGroupFor(int count)
    {
        return GetAvailabeGroupsFor(count).GetRandomElement();
    }

    public void OnCustomerSpawned(int characterId)
    {
        _busyCharacters.Add(characterId);
        _customerGroups.ForEach(customerGroup => customerGroup.OnCustomerSpawned(characterId));
    }

    public void OnCustomerDestroyed(int characterId)
    {
        _busyCharacters.Remove(characterId);
        _customerGroups.ForEach(customerGroup => customerGroup.OnCustomerDestroyed(characterId));
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}

[Serializable]
public class CustomerGroup
{
    public int Id;
    public string Name;
    public List<int> Customers;
    [NonSerialized]
    public int BusyCharacterCount;

    public bool IsAvailable()
    {
        return BusyCharacterCount == 0;
    }

    public void OnCustomerSpawned(int characterId)
    {
        // A character id listed in several groups marks each of those groups busy.
        if(Customers.Contains(characterId))
            BusyCharacterCount++;
    }

    public void OnCustomerDestroyed(int characterId)
    {
        if(Customers.Contains(characterId))
            BusyCharacterCount--;
    }
}
