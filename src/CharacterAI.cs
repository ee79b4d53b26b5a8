/*
 * Drives a character's higher-level behaviour on top of its CharacterControl: reserving seat
 * locator groups, walking to them and sitting, standing up, and claiming a nearby dish spot. Start
 * subscribes to the injected signals and the item interaction manager, and OnDestroy unsubscribes.
 * Click, skin-selection and cutscene events reach empty virtual hooks that subclasses fill. The
 * current locator group and the dish locator are the shared state: the seating methods set the
 * group first, Stand reads it, and OnDestroy releases both.
 */
using Zenject;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using com.calnero.xml;

public class CharacterAI : MonoBehaviour
{
    /// <summary>
    /// When set, item clicks from the interaction manager are routed to the OnItemClick hook;
    /// OnDestroy checks the same flag before unsubscribing.
    /// </summary>
    [SerializeField]
    bool ListenClickEvents;

    [Inject] private SkinSelectionSignal _skinSelectionSignal;
    [Inject] private CutsceneSignal _cutsceneSignal;
    [Inject] private ItemInteractionManager _itemInteractionManager;
    [Inject] protected CutsceneManager cutsceneManager;

    private ItemDishLocator _dishLocator;

    private MapLocatorGroupComponent _currentLocator;
    protected CharacterControl Character;

    protected void Awake()
    {
        Character = GetComponent<CharacterControl>();
    }

    protected void Start()
    {
        if (ListenClickEvents)
            _itemInteractionManager.interactionSignal += OnItemClick;

        _skinSelectionSignal.Listen(OnSkinSelection);
        _cutsceneSignal.Listen(OnCutscene);
    }

    /// <summary>
    /// Resolves the clicked item's last active visual to its locator group and forwards that group
    /// to the virtual overload.
    /// </summary>
    void OnItemClick(ItemInteractionData obj)
    {
        OnItemClick(obj.itemRegister.mainController.GetLastActiveGroupComponent(obj.itemRegister.lastActiveVisual));
    }

    protected virtual void OnItemClick(MapLocatorGroupComponent clickedLocator)
    {

    }

    protected virtual void OnSkinSelection(bool selection, bool cutscene)
    {

    }

    protected virtual void OnCutscene(bool started)
    {

    }

    /// <summary>
    /// Requires a current locator group, because the stand position is read from its sit locator;
    /// it also releases any dish spot claimed by PutDish.
    /// </summary>
    public void Stand()
    {
        Character.Stand(GetCurrentLocator().GetSitLocator().transform.position);

        if (_dishLocator != null)
        {
            _dishLocator.Relase();
            _dishLocator = null;
        }
    }

    /// <summary>
    /// Searches a sphere of radius 1.5 centred 0.65 below and 0.11 behind the character, nearest
    /// collider first, and reserves the first unreserved ItemDishLocator; if none is found or all
    /// are reserved, nothing is claimed.
    /// </summary>
    public void PutDish(FoodInfo food)
    {
        Vector3 spherePos = transform.position;
        spherePos -= transform.up * 0.65f;
        spherePos -= transform.forward * 0.11f;

        List<Collider> hitColliders = new List<Collider>(Physics.OverlapSphere(spherePos, 1.5f));

        hitColliders = hitColliders.OrderBy(c =>
        {
            return Vector3.Distance(c.transform.position, spherePos);
        }).ToList();

        foreach (var col in hitColliders)
        {
            var loc = col.gameObject.GetComponent<ItemDishLocator>();
            if (loc != null)
            {
                if (!loc.IsReserved())
                {
                    _dishLocator = loc;
                    loc.Reserve(Character, food);
                    break;
                }
            }
        }
    }

    public void InstantSit(MapLocatorGroupComponent locatorGroup, Action callback = null)
    {
        SetCurrentLocator(locatorGroup);

        var sitLocator = locatorGroup.GetSitLocator();
        Character.Sit(sitLocator.transform.position,
                      sitLocator.transform.eulerAngles,
                      callback);
    }

    /// <summary>
    /// Reserves the group at once, walks to its pre-sit locator, then sits on its sit locator; the
    /// move callback ignores its reached and path-status arguments, so Sit runs whenever the move
    /// reports back.
    /// </summary>
    public void MoveToLocatorForSit(MapLocatorGroupComponent locatorGroup, Action callback = null)
    {
        SetCurrentLocator(locatorGroup);

        var prelocator = locatorGroup.GetPreSitLocator();
        Character.MoveTo(prelocator.transform, (a,b) =>
        {
            var locator = locatorGroup.GetSitLocator();
            Character.Sit(locator.transform.position,
                          locator.transform.eulerAngles,
                          callback);
        });
    }

    /// <summary>
    /// Releases the previous group before reserving the new one, so the character holds at most one
    /// group at a time.
    /// </summary>
    public void SetCurrentLocator(MapLocatorGroupComponent locatorGroup)
    {
        if (_currentLocator != null)
        {
            _currentLocator.RelaseAll(Character);
        }

        _currentLocator = locatorGroup;
        locatorGroup.ReserveAll(Character);
    }

    public void RemoveCurrentLocator()
    {
        if (_currentLocator != null)
        {
            _currentLocator.RelaseAll(Character);
        }

        _currentLocator = null;
    }

    public MapLocatorGroupComponent GetCurrentLocator()
    {
        return _currentLocator;
    }

    protected void OnDestroy()
    {
        RemoveCurrentLocator();

        if (_dishLocator != null)
        {
            _dishLocator.Relase();
            _dishLocator = null;
        }

        if (ListenClickEvents && _itemInteractionManager != null)
            _itemInteractionManager.interactionSignal -= OnItemClick;

        _skinSelectionSignal.Unlisten(OnSkinSelection);
        _cutsceneSignal.Unlisten(OnCutscene);

        StopAllCoroutines();
    }
}
