/*
 * Hides the character during skin selection and, if it was seated, moves it to a free seat on the
 * same map item when selection ends. Begin caches the map item that owns the current sit group.
 * End reseats the character only when that cache is set and the old group's GameObject is no
 * longer active in the hierarchy. Events raised while a cutscene runs are ignored.
 */
using UnityEngine;
using Zenject;

public class CharacterSaveChairOnSkinSelection : MonoBehaviour
{
    [Inject]
    private SkinSelectionSignal skinSelectionSignal;
    private CharacterControl _character;
    private CharacterAI _ai;
    private MapItemVisualController _itemCache;

    private void Awake()
    {
        _character = GetComponent<CharacterControl>();
        _ai = GetComponent<CharacterAI>();
    }

    private void Start()
    {
        skinSelectionSignal.Listen(OnSkinSelection);
    }

    private void OnSkinSelection(bool isInSelectionMode, bool isCutsceneRunning)
    {
        if (isCutsceneRunning)
        {
            return;
        }

        if (isInSelectionMode)
        {
            OnSkinSelectionBegin();
        }
        else
        {
            OnSkinSelectionEnd();
        }
    }

    public void OnSkinSelectionBegin()
    {
        _character.Hide();
        // Clearing the cache each time stops a stale item from an earlier selection from
        // triggering a reseat.
        _itemCache = null;

        var group = _ai.GetCurrentLocator();
        if (group != null && group.HasSitLocator())
        {
            _itemCache = group.GetComponentInParent<MapItemVisualController>();
        }
    }

    public void OnSkinSelectionEnd()
    {
        _character.Show();

        var group = _ai.GetCurrentLocator();
        if (_itemCache != null && !group.gameObject.activeInHierarchy)
        {
            var newGroup = _itemCache.GetActiveLocatorGroups().GetRandomElement();
            _ai.SetCurrentLocator(newGroup);
            var locator = newGroup.GetSitLocator();
            _character.ChangeSeat(locator.transform.position, locator.transform.eulerAngles);
        }
    }

    private void OnDestroy()
    {
        skinSelectionSignal.Unlisten(OnSkinSelection);
    }
}
