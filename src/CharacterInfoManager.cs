/*
 * Loads character data and sprites once at startup, then serves lookups for characters,
 * thumbnails, speaker and bio sprites, and task unlock state. InitializeManager starts the
 * collection read and the locked bundle request, waits until no asset is pending, loads the
 * thumbnail atlas and marks the manager ready. The getters rely on that sequence having finished.
 * Unlocks are held only in memory, in _taskUnlockedCharacters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.quests;
using FluxCore;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

public sealed class CharacterInfoManager : BaseManager<CharacterInfoManager>
{
    [Inject]
    private QuestManager _questManager;

    private const string CollectionPath = "Characters";
    private const string AtlasPath = "Atlases/CharacterThumbnailAtlas";

    private CharacterInfoCollection _characterCollection;
    private SpriteAtlas _characterUnlockAtlas;
    private AssetBundle _speakerSpriteBundle;
    private List<string> _taskUnlockedCharacters = new List<string>();

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<CharacterInfoCollection>(CollectionPath, (collection) => _characterCollection = collection);
        // If the bundle arrives null, the error is logged and _speakerSpriteBundle stays null, so
        // GetSpeakerSprite and GetBioSprite return null rather than throw.
        GetAssetBundleLocked("character_sprites", GetType().Name, bundle =>
        {
            if (bundle == null)
            {
                LogManager.sendLogErrorEvent("character_sprites is null");
                return;
            }

            _speakerSpriteBundle = bundle;
        });
        yield return new WaitWhile(IsWaitingAnyAsset);
        _characterUnlockAtlas = Resources.Load<SpriteAtlas>(AtlasPath);
        SetManagerReady();
    }

    public CharacterInfo GetCharacterById(string id)
    {
        // Dictionary indexer: an unknown id throws KeyNotFoundException rather than returning
        // null.
        return _characterCollection.CharacterDic[id];
    }

    public CharacterInfo GetCharacterByTemplateName(string templateName)
    {
        // Linear search; returns null when no template name matches.
        return _characterCollection.Characters.Find(i => i.TemplateName == templateName);
    }

    public List<CharacterInfo> GetCharacters()
    {
        return _characterCollection.Characters;
    }

    public bool IsUnlocked(string id)
    {
        // AddTaskUnlockedCharacter does not check for repeats, so an id may appear more than once;
        // Any still answers correctly.
        return _taskUnlockedCharacters.Any(c => c == id);
    }

    public void AddTaskUnlockedCharacter(string id, bool firstTime)
    {
        _taskUnlockedCharacters.Add(id);
        if (firstTime)
        {
            BadgeManager.Instance.AddBadge("taskpopup.contacts");
            BadgeManager.Instance.AddBadge("taskpopup.asset");
            BadgeManager.Instance.AddBadge("taskpopup.contacts.character" + id);
        }
    }

    public Sprite GetSprite(CharacterInfo info, bool isLocked)
    {
        // The name is built from the prefix, the template name and, when locked, the Inactive
        // suffix.
        string spriteName = FluxUtils.stringArrayToString(new[] { "UI_friends_image_", info.TemplateName, isLocked ? "Inactive" : string.Empty });
        return _characterUnlockAtlas.GetSprite(spriteName);
    }

    public Sprite GetSpeakerSprite(string spriteName)
    {
        if (_speakerSpriteBundle == null)
        {
            return null;
        }

        return _speakerSpriteBundle.LoadAsset<Sprite>(spriteName);
    }

    public Sprite GetBioSprite(string characterTemplateName)
    {
        if (_speakerSpriteBundle == null)
        {
            return null;
        }

        // No separator is added: template "Meg" looks up "UI_friends_bg_bioMeg".
        return _speakerSpriteBundle.LoadAsset<Sprite>("UI_friends_bg_bio" + characterTemplateName);
    }

    public bool IsDuckUnlocked()
    {
        var quest = _questManager.questCollection.FindQuestById(97);
        if (quest == null)
        {
            return false;
        }

        return quest.isCompleted || quest.isAccepted;
    }
}
