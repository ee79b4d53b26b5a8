/*
 * Shows one contact's bio panel. SetCharacterData passes each text field of a CharacterInfo to a
 * localized label as its key, and loads the bio sprite through the injected CharacterInfoManager.
 * Each time the panel is enabled, a coroutine waits one frame and then rebuilds the nested
 * ContentSizeFitter layouts, inner ones first and then the outer one. Start wires the back button
 * to the ContactsTab bio-back handler once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;

public class ContactBio : MonoBehaviour
{
	[Inject] private CharacterInfoManager _characterInfoManager;

	[SerializeField] private Button BackButton;
	[SerializeField] private Image CharacterImage;
	[SerializeField] private ContactsTab ContactsTab;
	[SerializeField] private LocalizedLabelUI CharacterNameKey;
	[SerializeField] private LocalizedLabelUI CharacterJobKey;
	[SerializeField] private LocalizedLabelUI CharacterAgeKey;
	[SerializeField] private LocalizedLabelUI CharacterZodiacKey;
	[SerializeField] private LocalizedLabelUI CharacterLikesKey;
	[SerializeField] private LocalizedLabelUI CharacterDislikesKey;
	[SerializeField] private LocalizedLabelUI CharacterMottoKey;
	[SerializeField] private LocalizedLabelUI CharacterDescriptionKey;
	[SerializeField] private ScrollRect TipsScrollRect;
	[SerializeField, Tooltip("ContentSizeFitters which has both parent and child transforms has ContentSizeFitter in hierarchy.")] private List<RectTransform> RectTransformOfLevel2NestedContentSizeFitters;
	[SerializeField, Tooltip("ContentSizeFitters which has level2 content size fitters.")] private RectTransform RectTransformOfLevel1NestedContentSizeFitter;
	private CharacterInfo _characterInfo;

	private void Start()
	{
		BackButton.onClick.AddListener(ContactsTab.OnContactsBioBackClick);
	}

	private void OnEnable()
	{
		// Runs on every enable, not only the first, so the layout is rebuilt each time the panel
		// reopens.
		StartCoroutine(UpdateContentSizeFitters());
	}

	private IEnumerator UpdateContentSizeFitters()
	{
		yield return null; //Must ejecuted at the next update at opening the popup
		// The inner fitters are queued for the next layout pass, and the outer container is then
		// rebuilt immediately.
		foreach(RectTransform rect in RectTransformOfLevel2NestedContentSizeFitters)
			UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild (rect);
		UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransformOfLevel1NestedContentSizeFitter);
	}

	public void SetCharacterData(CharacterInfo characterInfo)
	{
		_characterInfo = characterInfo;

		CharacterNameKey.SetLocalizationTextKey(_characterInfo.Name); 
		CharacterJobKey.SetLocalizationTextKey(_characterInfo.Job); 
		// Age is numeric, so its string form is passed where the other fields pass keys, e.g. 24
		// becomes "24".
		CharacterAgeKey.SetLocalizationTextKey(_characterInfo.Age.ToString());
		CharacterZodiacKey.SetLocalizationTextKey(_characterInfo.Zodiac);
		CharacterLikesKey.SetLocalizationTextKey(_characterInfo.Likes);
		CharacterDislikesKey.SetLocalizationTextKey(_characterInfo.Dislikes);
		CharacterMottoKey.SetLocalizationTextKey(_characterInfo.Motto);
		CharacterDescriptionKey.SetLocalizationTextKey(_characterInfo.Description);
		// The bio sprite is looked up by TemplateName, not by Id.
		CharacterImage.sprite = _characterInfoManager.GetBioSprite(_characterInfo.TemplateName);
	}
}
