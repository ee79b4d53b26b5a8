/*
 * Spawns customer groups at random spawn locators and sends each group to a table chosen for its
 * size. StartWorking places an initial batch of sitting customers and starts a coroutine that
 * checks every five seconds whether the spawn period has passed since the last spawn. Cutscene,
 * skin-selection and scene-change signals pause and resume that timer. CalculateCustomerLimit caps
 * the size of every spawn, and each spawn or destroy is reported to CustomerGroupManager so that
 * busy groups are not picked again.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using LocatorGroupTypes = LocatorTypeDefinitions.LocatorGroupTypes;

public class CustomerManager : MonoBehaviour
{
    [Inject]
    private CharacterManager characterManager;

    [Inject]
    private CutsceneSignal cutsceneSignal;
    
    [Inject]
    private SkinSelectionSignal skinSelectionSignal;

    [Inject]
    private LocatorLoader locatorLoader;

    [Inject]
    private SeatingManager seatingManager;
    
    [Inject]
    private CustomerGroupManager customerGroupManager;

    [Inject]
    private CharacterInfoManager characterInfoManager;

    /// <summary>
    /// Incremented for each spawned customer and appended to the template name, so each created
    /// character gets a distinct name.
    /// </summary>
    private int _index;
    private bool _started;
    private bool _paused;
    /// <summary>
    /// While true, GetSpawnPeriod returns the cached _spawnPeriod. A spawn sets it, and Pause and
    /// Resume clear it so that a new period is rolled.
    /// </summary>
    private bool _spawnPeriodValid;
    private float _lastSpawnTime;
    private float _spawnPeriod;

    /// <summary>
    /// Customers currently alive; the count drives both the soft customer cap and the spawn period.
    /// </summary>
    private List<CharacterControl> _activeCustomers = new List<CharacterControl>();
    private List<MapLocatorGroupComponent> _spawnPoints = new List<MapLocatorGroupComponent>();

    private CustomerSpawnParameters _parameters = new CustomerSpawnParameters(
        maxCustomer: 4,
        initialSittingCustomerMin: 0,
        initialSittingCustomerMax: 2,
        sitDurationMin: 30,
        sitDurationMax: 30,
        spawnMultiplierMin: 25,
        spawnMultiplierMax: 35,
        spawnPeriodMax: 120
    );
    
    void Start()
    {
        cutsceneSignal.Listen(OnCutscene);
        skinSelectionSignal.Listen(OnSkinSelection);
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    public void StartWorking()
    {
        // Spawn locator groups are fetched before any customer is created, because SpawnCustomer
        // picks from this list.
        _spawnPoints = locatorLoader.GetLocatorGroupList(1, LocatorGroupTypes.AISpawnLocators);
        CreateInitialSittingCustomers();
        
        StartCoroutine(SpawnSequencer());
        
        // The timer starts after the initial customers are placed, so the first regular spawn
        // waits a full period from this moment.
        _lastSpawnTime = Time.timeSinceLevelLoad;
        _started = true;
    }

    private void CreateInitialSittingCustomers()
    {
        // Unity's integer Random.Range excludes its maximum, so bounds of 0 and 2 give 0 or 1
        // customer.
        var initialSittingCustomerCount = Random.Range(_parameters.InitialSittingCustomerMin, _parameters.InitialSittingCustomerMax);
        while (initialSittingCustomerCount > 0)
        {
            // Each pass caps the remaining count by seats, idle group sizes and the soft cap, and
            // a zero limit ends the loop. Example: with 1 customer remaining and a limit of 1,
            // Random.Range(1, 1) returns 1, so only single-customer groups qualify; subtracting
            // the group size then ends the loop.
            var limit = CalculateCustomerLimit(initialSittingCustomerCount);
            if (limit > 0)
            {
                var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(Random.Range(1, limit));
                initialSittingCustomerCount -= customerGroup.Customers.Count;

                SpawnCustomerGroup(customerGroup, true);
            }
            else
            {
                break;
            }
        }
    }
    
    public void ForceSpawnCustomerGroup(bool isSitting)
    {
        // The soft cap is ignored, so a forced spawn can exceed MaxCustomer, but it still respects
        // free chairs and idle group sizes.
        var limit = CalculateCustomerLimit(useSoftLimit: false);
        if (limit > 0)
        {
            var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(limit);
            SpawnCustomerGroup(customerGroup, isSitting);
            // Recording the time and locking the period makes the regular sequencer wait a full
            // period after a forced spawn.
            _lastSpawnTime = Time.timeSinceLevelLoad;
            _spawnPeriodValid = true;
        }
        else
            Debug.Log("Cannot force spawn customer limit is zero.");
    }

    private IEnumerator SpawnSequencer()
    {
        while (true)
        {
            if (!_paused)
            {
                // Until a spawn locks the period, GetSpawnPeriod rolls a fresh value on each
                // check.
                if (Time.timeSinceLevelLoad > _lastSpawnTime + GetSpawnPeriod())
                {
                    var limit = CalculateCustomerLimit();
                    if (limit > 0)
                    {
                        var customerGroup = customerGroupManager.GetAvailabeRandomGroupFor(limit);
                        SpawnCustomerGroup(customerGroup);
                        _lastSpawnTime = Time.timeSinceLevelLoad;
                        _spawnPeriodValid = true;
                    }
                }
            
            }
            
            // Checks run every five seconds, so a spawn can trail the end of the period by up to
            // that long.
            yield return new WaitForSeconds(5f);
        }
    }

    public int CalculateCustomerLimit(int additionalLimit = int.MaxValue, bool useSoftLimit = true)
    {
        // The soft cap is MaxCustomer minus the live customers. Example: 1 live customer, 4
        // suitable chairs and a largest idle group of 2 give min(3, 4, 2, additionalLimit) = 2.
        var softLimit = useSoftLimit ? _parameters.MaxCustomer - _activeCustomers.Count : int.MaxValue;
        var chairMaker = seatingManager.GetMaxSuitableChairCountForGroups();
        var groupMaker = customerGroupManager.GetMaxAvailableCustomerGroup();
        return Mathf.Min(softLimit, chairMaker, groupMaker, additionalLimit);
    }

    public void Pause()
    {
        Debug.Log("CustomerManager Pause.");
        _spawnPeriodValid = false;
        // Restarting the timer here means the period is measured from the moment of pausing.
        _lastSpawnTime = Time.timeSinceLevelLoad;
        _paused = true;
    }

    public void Resume()
    {
        Debug.Log("CustomerManager Resume.");
        // Clearing the cached period makes it be recomputed from the current customer count.
        _spawnPeriodValid = false;
        _paused = false;
    }

    private void OnCutscene(bool cutsceneRunning)
    {
        if (cutsceneRunning)
            Pause();
        else
            Resume();
    }
    
    private void OnSkinSelection(bool isInSelectionMode, bool isCutsceneRunning)
    {
        // While a cutscene runs, skin-selection changes are ignored, so the cutscene's pause is
        // not lifted early.
        if (!isCutsceneRunning)
        {
            if (isInSelectionMode)
                Pause();
            else
                Resume();
        }
    }

    private void OnActiveSceneChanged(Scene arg0, Scene arg1)
    {
        // Pauses only a spawner that has started and is running; this handler never resumes it.
        if (_started && !_paused)
        {
            Pause();
        }
    }

    private void SpawnCustomerGroup(CustomerGroup customerGroup, bool isSitting = false)
    {
        // The table is chosen by group size and receives a single sit duration before any member
        // is created.
        var targetTable = seatingManager.GetSuitableTableFor(customerGroup.Customers.Count);
        targetTable.SetSitDuration(GenerateSitDuration());
        
        // Members are parented under this object, which DestroyCustomer removes when its last
        // member leaves.
        var tableRoot = new GameObject($"CustomerGroup{customerGroup.Id}");
        foreach (var customer in customerGroup.Customers)
        {
            SpawnCustomer(customer, isSitting, targetTable).transform.parent = tableRoot.transform;
        }
        Debug.Log($"CustomerManager spawned {customerGroup} customer for table {targetTable}");
    }
    
    private CharacterControl SpawnCustomer(int characterId, bool isSitting, Table table)
    {
        // The customer id is looked up as a string to find the template used to build the
        // character.
        var characterInfo = characterInfoManager.GetCharacterById(characterId.ToString());
        var templateName = characterInfo.TemplateName;
        
        var customer = characterManager.CreateCharacter($"{templateName}{_index}", templateName);
        
        //spawning on avaible spawn point
        var spawnTransform = _spawnPoints.GetRandomElement().transform.GetChild(0).transform;
        // Each member appears at the first child of a randomly chosen spawn locator group, so
        // members of one group may appear at different points.
        customer.SetPosition(spawnTransform.position, spawnTransform.eulerAngles);
        _activeCustomers.Add(customer);
        _index++;
        
        customer.GetComponent<CustomerAI>().Init(isSitting, table);
        
        // Reported after creation, so every group listing this id becomes busy and is left out of
        // later picks.
        customerGroupManager.OnCustomerSpawned(characterId);
        
        return customer;
    }

    public float GetSpawnPeriod()
    {
        if (!_spawnPeriodValid)
        {
            // Example: with 2 live customers and a multiplier drawn from 25 to 34, the period is
            // 50 to 68; with no customers it is 0 and falls into the minimum branch.
            _spawnPeriod = _activeCustomers.Count * Random.Range(_parameters.SpawnMultiplierMin, _parameters.SpawnMultiplierMax);

            if (_spawnPeriod > _parameters.SpawnPeriodMax)
            {
                // SpawnPeriodMaxSalt is -20 for a maximum of 120, so this draws 100 to 119.
                // Example: 4 customers times 34 gives 136, which lands in this branch.
                _spawnPeriod = Random.Range(_parameters.SpawnPeriodMax + _parameters.SpawnPeriodMaxSalt, _parameters.SpawnPeriodMax);
            }
            else if (_spawnPeriod < _parameters.SpawnPeriodMin)
            {
                // With the minimum and its salt both at 10, this draws 10 to 19.
                _spawnPeriod = Random.Range(_parameters.SpawnPeriodMin, _parameters.SpawnPeriodMinSalt + _parameters.SpawnPeriodMin);
            }
        }

        return _spawnPeriod;
    }

    public float GenerateSitDuration()
    {
        // Both bounds are 30, so every table gets 30.
        return Random.Range(_parameters.SitDurationMin, _parameters.SitDurationMax);
    }
    
    public void DestroyCustomer(CharacterControl character)
    {
        _activeCustomers.Remove(character);
        
        // The group manager is told the id through CharacterPanelId, so groups that list that id
        // lower their busy count.
        customerGroupManager.OnCustomerDestroyed(character.CharacterPanelId);
        
        characterManager.DestroyCharacter(character.name);
        
        // The group root is destroyed when the departing character is its only remaining child.
        if (character.transform.parent.childCount == 1)
            Destroy(character.transform.parent.gameObject);
    }

    [Button]
    private void ResetLastSpawnTime()
    {
        // Inspector button: a zero spawn time lets the next five-second check spawn as soon as
        // level time exceeds the period.
        _lastSpawnTime = 0;
    }

    private void OnDestroy()
    {
        // Removes the three subscriptions made in Start.
        skinSelectionSignal.Unlisten(OnSkinSelection);
        cutsceneSignal.Unlisten(OnCutscene);
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }

    /// <summary>
    /// Context-menu entry that forces a sitting group spawn without the soft customer cap.
    /// </summary>
    [ContextMenu("ForceSpawnCustomerGroupSitting")]
    void DebugForceSpawnCustomerGroup() => ForceSpawnCustomerGroup(true);
}

/// <summary>
/// Fixed spawn tuning values. The minimum period and its salt default to 10, and the maximum salt
/// is derived from the maximum period.
/// </summary>
public class CustomerSpawnParameters
{
    public readonly int MaxCustomer;
    public readonly int InitialSittingCustomerMin;
    public readonly int InitialSittingCustomerMax;
    public readonly int SitDurationMin;
    public readonly int SitDurationMax;
    public readonly int SpawnMultiplierMin;
    public readonly int SpawnMultiplierMax;
    public readonly int SpawnPeriodMax;
    public readonly int SpawnPeriodMaxSalt;
    public readonly int SpawnPeriodMin = 10;
    public readonly int SpawnPeriodMinSalt = 10;

    public CustomerSpawnParameters(int maxCustomer,
        int initialSittingCustomerMin,
        int initialSittingCustomerMax,
        int sitDurationMin,
        int sitDurationMax,
        int spawnMultiplierMin,
        int spawnMultiplierMax,
        int spawnPeriodMax)
    {
        MaxCustomer = maxCustomer;
        InitialSittingCustomerMin = initialSittingCustomerMin;
        InitialSittingCustomerMax = initialSittingCustomerMax;
        SitDurationMin = sitDurationMin;
        SitDurationMax = sitDurationMax;
        SpawnMultiplierMin = spawnMultiplierMin;
        SpawnMultiplierMax = spawnMultiplierMax;
        SpawnPeriodMax = spawnPeriodMax;
        // The cast truncates toward zero: for 120, 120 * 0.83 - 120 is about -20.4, which gives
        // -20, so the upper draw starts at 100.
        SpawnPeriodMaxSalt = (int) (spawnPeriodMax * 0.83f - SpawnPeriodMax);
    }
}
