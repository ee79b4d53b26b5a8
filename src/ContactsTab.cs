/*
 * Builds a scrollable list of unlockable characters sorted by their order value, and swaps between
 * that list and a bio view for a chosen character. Disabling the tab returns it to the list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ContactsTab : MonoBehaviour {

    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private BadgeManager _badgeManager;

    [SerializeField] protected ScrollRect ListItemRect;
    [SerializeField] protected ContactBio ContactsBio;

    [Header("Prefabs")]
    [SerializeField] protected ContactItem ContactItemPrefab;
    
    protected void Start()
    {
        var unlockableCharacters = _characterInfoManager.GetCharacters().Where(c => c.IsUnlockable).OrderBy(c => c.Order);
        foreach (var c in unlockableCharacters)
        {
            // Characters with no template name get no list entry.
            if (string.IsNullOrEmpty(c.TemplateName))
            {
                continue;
            }
            var contactItem = Instantiate(ContactItemPrefab, ListItemRect.content);
            contactItem.Init(c, _characterInfoManager, this);
        }

        _badgeManager.ClearBadge("taskpopup.contacts");
    }

    public void OnContactsBioBackClick() {
        ListItemRect.gameObject.SetActive(true);
        ContactsBio.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the bio before showing it, then hides the list so only one view is visible.
    /// </summary>
    public void OnCharacterClick(CharacterInfo characterInfo) {
        ContactsBio.SetCharacterData(characterInfo);
        ListItemRect.gameObject.SetActive(false);
        ContactsBio.gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets to the list view so the tab reopens on the list rather than on the last bio shown.
    /// </summary>
    private void OnDisable()
    {
        OnContactsBioBackClick();
    }
}
