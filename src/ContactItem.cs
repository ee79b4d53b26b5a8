/*
 * One tile in the contacts list. Init stores the character, manager and tab, sets the name label,
 * the normal and locked sprites, and a badge that shows only if BadgeManager holds one under this
 * character's badge name. It then reads the unlocked state from the manager. Clicking an unlocked
 * tile clears the badge and passes the character to ContactsTab; clicking a locked tile does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization.ui;
using FluxCore;

public class ContactItem : MonoBehaviour
{
	[SerializeField] protected Image ContactImage;
	[SerializeField] protected Image ContactLockedImage;
	[SerializeField] protected GameObject NameContainer;
	[SerializeField] protected LocalizedLabelUI NameLabel;
	[SerializeField] protected Button Button;
	[SerializeField] protected GameObject Badge;

	private string _badgeName;
	private CharacterInfo _characterInfo;
	private CharacterInfoManager _characterInfoManager;
	private ContactsTab _contactsTab;
	private bool _isUnlocked;

	public void Init(CharacterInfo characterInfo, CharacterInfoManager characterInfoManager, ContactsTab contactsTab)
	{
		_characterInfo = characterInfo;
		_characterInfoManager = characterInfoManager;
		_contactsTab = contactsTab;
		// Per-character badge key, e.g. Id 3 gives "taskpopup.contacts.character3". The same
		// string is used for HasBadge and ClearBadge.
		_badgeName = "taskpopup.contacts.character" + characterInfo.Id;

		NameLabel.SetLocalizationTextKey(characterInfo.Name);
		ContactImage.sprite = _characterInfoManager.GetSprite(_characterInfo, false);
		ContactLockedImage.sprite = _characterInfoManager.GetSprite(_characterInfo, true);
		Badge.gameObject.SetActive(SingletonComponent<BadgeManager>.Instance.HasBadge(_badgeName));
		Button.onClick.AddListener(OnClick);
		CheckLocked();
	}

	private void OnClick()
	{
		if (_isUnlocked)
		{
			Badge.gameObject.SetActive(false);
			SingletonComponent<BadgeManager>.Instance.ClearBadge(_badgeName);
			_contactsTab.OnCharacterClick(_characterInfo);
		}
	}

	private void CheckLocked()
	{
		_isUnlocked = _characterInfoManager.IsUnlocked(_characterInfo.Id);
		// The argument is the unlocked flag. When it is true, the name and normal image show and
		// the locked image hides.
		SetLocked(_isUnlocked);
	}

	private void SetLocked(bool isUnlocked)
	{
		NameContainer.SetActive(isUnlocked);
		ContactImage.gameObject.SetActive(isUnlocked);
		ContactLockedImage.gameObject.SetActive(!isUnlocked);
	}
}
