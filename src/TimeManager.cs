using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using FluxCore;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

/// <summary>
/// Named timers per owner and key on server time, kept in PlayerPrefs so they outlive the program.
/// An owner is known by its object's name; a timer bound to the owner's object tells that object's
/// ITimeRegister components when it runs out, as it tells ITimeRegister delegates on an object of
/// that name, and is then removed. A timer nobody can be told about waits: one that ran out while
/// the program was closed fires once its owner binds it again (the rebound methods).
/// </summary>
public class TimeManager : BaseManager<TimeManager>
{
    private const string PrefsKey = "TimeManager.Entries";

    [Inject] private FluxManager _fluxManager;

    private List<ActiveTimeEntry> _entries = new List<ActiveTimeEntry>();
    private readonly Dictionary<ActiveTimeEntry, GameObject> _boundOwners = new Dictionary<ActiveTimeEntry, GameObject>();
    private readonly List<ITimeRegister> _delegates = new List<ITimeRegister>();

    protected override bool IsUseAssetLoader => false;

    protected override bool CanInitialize()
    {
        // The server time must be known before any timer is read or started.
        return base.CanInitialize() && _fluxManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        var saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
        if (!string.IsNullOrEmpty(saved))
        {
            _entries = JsonConvert.DeserializeObject<List<ActiveTimeEntry>>(saved);
        }

        SetManagerReady();
        yield break;
    }

    private void Update()
    {
        if (!IsReady())
        {
            return;
        }

        var now = Timestamp.GetServerDateTime();
        foreach (var entry in _entries.Where(e => !e.isFrozen && e.GetEndDate() <= now).ToList())
        {
            var registers = GetRegisters(entry);
            if (registers.Count == 0)
            {
                continue;
            }

            Remove(entry);
            // Whole periods that passed after the end count as further calls.
            var callTimes = entry.durationSeconds > 0 ? 1 + (int)((now - entry.GetEndDate()).TotalSeconds / entry.durationSeconds) : 1;
            foreach (var register in registers)
            {
                register.onTimeFinish(entry.key, callTimes);
            }
        }
    }

    public void startTimeEntry(GameObject owner, string key, float durationSeconds, bool isBound = true)
    {
        var existing = Find(owner, key);
        if (existing != null)
        {
            Remove(existing);
        }

        var entry = new ActiveTimeEntry
        {
            owner = owner.name,
            key = key,
            beginDate = Timestamp.GetServerDateTime(),
            durationSeconds = durationSeconds
        };
        _entries.Add(entry);
        if (isBound)
        {
            _boundOwners[entry] = owner;
        }

        Save();
    }

    /// <summary>
    /// The owner's timer under key while it runs (or is frozen); null once it ran out.
    /// </summary>
    public ActiveTimeEntry getActiveEntry(GameObject owner, string key)
    {
        var entry = Find(owner, key);
        return entry != null && (entry.isFrozen || entry.GetEndDate() > Timestamp.GetServerDateTime()) ? entry : null;
    }

    /// <summary>
    /// The owner's saved timer under key, also one that ran out and has not fired yet.
    /// </summary>
    public ActiveTimeEntry getActiveEntryLog(GameObject owner, string key)
    {
        return Find(owner, key);
    }

    public bool activeEntryExists(GameObject owner, string key)
    {
        return getActiveEntry(owner, key) != null;
    }

    public bool activeEntryLogExists(GameObject owner, string key)
    {
        return getActiveEntryLog(owner, key) != null;
    }

    public void deleteTimeEntry(GameObject owner, string key)
    {
        var entry = getActiveEntry(owner, key);
        if (entry != null)
        {
            Remove(entry);
        }
    }

    public void deleteTimeEntryLog(GameObject owner, string key)
    {
        var entry = getActiveEntryLog(owner, key);
        if (entry != null)
        {
            Remove(entry);
        }
    }

    public void reboundAllTimeEntries(GameObject owner)
    {
        foreach (var entry in _entries.Where(e => e.owner == owner.name).ToList())
        {
            Bind(entry, owner);
        }
    }

    /// <summary>
    /// Binds the owner's timers that no live object holds (saved by an earlier run, started unbound
    /// or frozen).
    /// </summary>
    public void reboundAllUnboundedTimeEntries(GameObject owner)
    {
        foreach (var entry in _entries.Where(e => e.owner == owner.name && !IsBound(e)).ToList())
        {
            Bind(entry, owner);
        }
    }

    public void reboundTimeEntry(GameObject owner, string key)
    {
        var entry = Find(owner, key);
        if (entry != null)
        {
            Bind(entry, owner);
        }
    }

    /// <summary>
    /// Stops the timer with the time it has left until its owner binds it again.
    /// </summary>
    public void unboundAndFreezeTimeEntry(ActiveTimeEntry entry)
    {
        if (!entry.isFrozen)
        {
            entry.durationSeconds = Math.Max(0, (entry.GetEndDate() - Timestamp.GetServerDateTime()).TotalSeconds);
            entry.isFrozen = true;
        }

        _boundOwners.Remove(entry);
        Save();
    }

    /// <summary>
    /// Sets the owner's timer under key (made if missing) to run from beginDate to endDate and
    /// binds it.
    /// </summary>
    public void updateAndReboundTimeEntry(GameObject owner, string key, DateTime endDate, DateTime beginDate)
    {
        var entry = FindOrAdd(owner, key);
        entry.beginDate = beginDate;
        entry.durationSeconds = (endDate - beginDate).TotalSeconds;
        entry.isFrozen = false;
        Bind(entry, owner);
    }

    /// <summary>
    /// Sets the owner's timer under key (made if missing) to durationSeconds from now, frozen or
    /// running, and binds it.
    /// </summary>
    public void updateAndReboundTimeEntry(GameObject owner, string key, int durationSeconds, bool isFrozen)
    {
        var entry = FindOrAdd(owner, key);
        entry.beginDate = Timestamp.GetServerDateTime();
        entry.durationSeconds = durationSeconds;
        entry.isFrozen = isFrozen;
        _boundOwners[entry] = owner;
        Save();
    }

    /// <summary>
    /// An ITimeRegister delegate is told about the timers of the owner its object is named as,
    /// bound or not.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
        var register = subscriber as ITimeRegister;
        if (register != null && !_delegates.Contains(register))
        {
            _delegates.Add(register);
        }
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        _delegates.Remove(subscriber as ITimeRegister);
    }

    private ActiveTimeEntry Find(GameObject owner, string key)
    {
        return _entries.Find(e => e.owner == owner.name && e.key == key);
    }

    private ActiveTimeEntry FindOrAdd(GameObject owner, string key)
    {
        var entry = Find(owner, key);
        if (entry == null)
        {
            entry = new ActiveTimeEntry { owner = owner.name, key = key };
            _entries.Add(entry);
        }

        return entry;
    }

    private bool IsBound(ActiveTimeEntry entry)
    {
        GameObject owner;
        return _boundOwners.TryGetValue(entry, out owner) && owner != null;
    }

    /// <summary>
    /// A frozen timer runs on from now with the time it had left.
    /// </summary>
    private void Bind(ActiveTimeEntry entry, GameObject owner)
    {
        if (entry.isFrozen)
        {
            entry.beginDate = Timestamp.GetServerDateTime();
            entry.isFrozen = false;
        }

        _boundOwners[entry] = owner;
        Save();
    }

    private List<ITimeRegister> GetRegisters(ActiveTimeEntry entry)
    {
        var registers = new List<ITimeRegister>();
        GameObject owner;
        if (_boundOwners.TryGetValue(entry, out owner) && owner != null)
        {
            registers.AddRange(owner.GetComponents<MonoBehaviour>().OfType<ITimeRegister>());
        }

        foreach (var register in _delegates)
        {
            var component = register as Component;
            if (component != null && component.gameObject.name == entry.owner && !registers.Contains(register))
            {
                registers.Add(register);
            }
        }

        return registers;
    }

    private void Remove(ActiveTimeEntry entry)
    {
        _entries.Remove(entry);
        _boundOwners.Remove(entry);
        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(_entries));
        PlayerPrefs.Save();
    }
}
