/*
 * Drives a customer through one table visit: find a seat from its table, walk there, sit, and
 * sometimes place a dish. It then waits until the table allows standing and no cutscene runs,
 * walks to a random spawn point and is destroyed. Init must be called before Start, which reads
 * the table and the sit flag to either seat the customer at once or begin searching. _state
 * records the phase so that cutscenes, destruction and IsMoving react to it. OnDestroy calls
 * OnStand if the customer is still seated, pairing it with the earlier OnSit.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

[RequireComponent(typeof(CharacterControl))]
public class CustomerAI : CharacterAI
{
    public enum State
    {
        Nothing,
        Waiting,
        MovingATarget,
        ItemStandAction,
        ItemSitAction,
        ItemlessAction,
        Exiting,
    }

    [Inject]
    private LocatorLoader locatorLoader;

    [Inject]
    private CustomerManager customerManager;

    [Inject]
    private SeatingManager seatingManager;

    [Inject] 
    private FoodManager _foodManager;

    /// <summary>
    /// Spawn locator groups are fetched in Start, and Exit walks to a random one of them.
    /// </summary>
    private List<MapLocatorGroupComponent> SpawnLocators;
    private Table _table;
    private State _state;
    private bool _startSitting;

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();

        SpawnLocators = locatorLoader.GetLocatorGroupList(
            1,
            LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators
        );

        if (_startSitting)
        {
            StartFromSitting();
        }
        else
        {
            Work();
        }
    }

    public void Init(bool startSitting, Table table)
    {
        _table = table;
        _startSitting = startSitting;
    }

    private void Work()
    {
        _state = State.Nothing;
        FindAnAction();
    }

    private void StartFromSitting()
    {
        var chairGroup = FindItemTarget();
        // Unity object check: false when the group is null or destroyed.
        if (chairGroup)
        {
            SetCurrentLocator(chairGroup);

            StartCoroutine(ItemSitAction(chairGroup));
        }
        else
        {
            Debug.LogError(name + " has no suitable chair for StartFromSitting " + _table.name);
            // With no free chair, the customer is removed at once.
            customerManager.DestroyCustomer(Character);
        }
    }

    private void Exit()
    {
        _state = State.Exiting;

        RemoveCurrentLocator();

        var spawn = SpawnLocators.GetRandomElement().transform;
        // The customer is destroyed whether or not the walk succeeded.
        Character.MoveTo(
            spawn,
            (isSuccess, status) => { customerManager.DestroyCustomer(Character); }
        );
    }

    protected override void OnCutscene(bool obj)
    {
        if (_state == State.ItemSitAction)
        {
            //dont stop anything, table will handle everythin on hide
            return;
        }
        // In any phase other than sitting, a cutscene cuts the visit short by removing the
        // customer.
        customerManager.DestroyCustomer(Character);
    }

    protected override void OnSkinSelection(bool selection, bool cutscene)
    {
        // Customers are removed on any skin selection event, whatever the flags.
        customerManager.DestroyCustomer(Character);
    }

    private void FindAnAction()
    {
        var target = FindItemTarget();

        if (target)
        {
            DoItemAction(target);
            return;
        }

        Debug.Log(name + " has nothing to do!");
        // Retries after one second, because WaitAction with no follow-up calls Work again.
        StartCoroutine(WaitAction(1));
    }

    private void DoItemAction(MapLocatorGroupComponent target)
    {
        _state = State.MovingATarget;

        SetCurrentLocator(target);

        Character.MoveTo(target.GetMoveLocation(), (isSuccess, status) =>
        {
            Debug.Log(name + " finished moving to " + target + " " + isSuccess + " " + status);
            DecideItemAction(target);
        });
    }

    private void DecideItemAction(MapLocatorGroupComponent targetWithItem)
    {
        if (targetWithItem.HasSitLocator())
        {
            StartCoroutine(ItemSitAction(targetWithItem));
        }
        else
        {
            Debug.LogError(targetWithItem + " has no sit.");
            // A target without a sit locator leads to leaving after a one second wait.
            StartCoroutine(WaitAction(1, () => Exit()));
        }
    }

    public IEnumerator ItemSitAction(MapLocatorGroupComponent targetWithItem)
    {
        var locator = targetWithItem.GetSitLocator();
        Character.Sit(
            locator.transform.position,
            locator.transform.rotation.eulerAngles,
            () =>
            {
                // Random.Range(0, 99) on ints yields 0 to 98. Against the configured percentage
                // (55 is passed with the key), rolls 0 to 54 place a dish: 55 of 99 outcomes.
                if (Random.Range(0, 99) < SingletonComponent<GameConfigurationManager>.Instance.GetIntConfiguration("Customer.PlaceDishPercentage", 55))
                {
                    PutDish(_foodManager.GetRandomUnlockedFood());
                }
            }
        );

        // OnSit and the ItemSitAction state are set right after the sit request, so from here on
        // cutscenes leave the customer in place.
        _table.OnSit();
        _state = State.ItemSitAction;

        yield return new WaitUntil(() => _table.CanStand());

        yield return new WaitWhile(() => cutsceneManager.IsAnyCutsceneRunning());

        // Adds a random 0 to 1 second float delay before standing.
        yield return new WaitForSeconds(Random.Range(0, 1f));
        Stand();
        _table.OnStand();

        // Leaving ItemSitAction before Exit keeps OnDestroy from calling OnStand a second time.
        _state = State.Waiting;
        yield return new WaitForSeconds(0.5f);
        
        Exit();
    }

    private IEnumerator WaitAction(float waitTime, System.Action doAfter = null)
    {
        _state = State.Waiting;

        yield return new WaitForSeconds(waitTime);

        if (doAfter != null)
        {
            doAfter();
        }
        else
        {
            Work();
        }
    }

    private MapLocatorGroupComponent FindItemTarget()
    {
        return _table.GetSuitableLocator();
    }

    public bool IsMoving()
    {
        return _state == State.MovingATarget;
    }

    private void OnDestroy()
    {
        // Releases the seat if the customer is destroyed while sitting, for example by a skin
        // selection.
        if (_state == State.ItemSitAction)
        {
            _table.OnStand();
        }

        base.OnDestroy();
    }
}
