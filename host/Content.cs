using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Prefab content the popups cannot do without (the rest of each popup prefab is the engine's
    /// placeholders).
    /// </summary>
    public static class Content
    {
        /// <summary>
        /// The Resources prefabs whose content the game cannot do without.
        /// </summary>
        public static void RegisterResources()
        {
            EngineLoop.RegisterPrefab("Dialog/DialogWindow", DialogWindow);
            foreach (var name in Files("Characters"))
            {
                EngineLoop.RegisterPrefab("Characters/" + name, () => Character(name));
            }

            EngineLoop.RegisterPrefab("Prefabs/TransitionEffect/SomeTimeLater", SomeTimeLater);
            EngineLoop.RegisterPrefab("Prefabs/TaskIntroduce/TaskIntroducePopup", () => Project.Prefab("TaskIntroducePopup", typeof(RectTransform), typeof(TaskIntroducePopup)));
            EngineLoop.RegisterPrefab("Prefabs/CheatAnimationUI", () => Project.Prefab("CheatAnimationUI", typeof(RectTransform), typeof(CheatAnimation)));
            EngineLoop.RegisterPrefab("Task/TaskMenu", TaskMenu);
            Map.Register();
        }

        /// <summary>
        /// The legacy task menu, with its close button.
        /// </summary>
        private static GameObject TaskMenu()
        {
            var menu = EngineLoop.CreatePrefab("TaskMenu", typeof(RectTransform), typeof(TaskMenu)).GetComponent<TaskMenu>();
            Button("CloseButton", menu, menu.Close);
            return menu.gameObject;
        }

        /// <summary>
        /// The names of the prefab files in a Resources folder.
        /// </summary>
        private static IEnumerable<string> Files(string folder)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.prefab").Select(Path.GetFileNameWithoutExtension) : Enumerable.Empty<string>();
        }

        /// <summary>
        /// The characters' ids in the "Characters" collection.
        /// </summary>
        private static readonly Dictionary<string, int> CharacterIds = new Dictionary<string, int> { { "Meg", 1 }, { "Bruno", 2 }, { "Janet", 3 }, { "Customer1", 101 } };

        /// <summary>
        /// The "some time later" overlay: its canvas "SomeTimeLaterCanvas", where a reveal finds
        /// the wipe (the effect, over the mask), and beside the wipe the hidden container its text
        /// tween shows in; the reveal removes the whole overlay.
        /// </summary>
        private static GameObject SomeTimeLater()
        {
            var overlay = EngineLoop.CreatePrefab("SomeTimeLater", typeof(RectTransform));
            var canvas = Part<Canvas>("SomeTimeLaterCanvas", overlay.transform);
            var effect = Part<SomeTimeLaterTransEffect>("Wipe", canvas);
            effect.mask = Scenes.Child("Mask", effect.transform);
            effect.textTweenContainer = Scenes.Child("TextTweenContainer", canvas.transform);
            effect.textTweenContainer.gameObject.SetActive(false);
            effect.toDestroy = overlay;
            return overlay;
        }

        /// <summary>
        /// A character (injected when made): its agent, animator, body, item holder, dialog
        /// animation and AI (a customer's own, else the idle cutscenes') on its own object, as the
        /// prefab's OnValidate wires them, its id, its animator controller and its speech balloon
        /// (on a canvas of its own). A story character also hides while a skin is chosen (a
        /// customer leaves then), listening after its AI, which has let go of its seat by then.
        /// </summary>
        private static GameObject Character(string name)
        {
            var customer = name.StartsWith("Customer");
            var control = Project.Prefab(name, typeof(CharacterControl), typeof(Animator), typeof(CharacterItemController), typeof(CharacterAnimateOnDialog),
                customer ? typeof(CustomerAI) : typeof(CutsceneAI)).GetComponent<CharacterControl>();
            if (!customer)
            {
                control.gameObject.AddComponent<CharacterSaveChairOnSkinSelection>();
            }

            Project.Own(control, "Agent", "Animator", "Rigidbody", "CharacterItemController", "CharacterAnimateOnDialog");
            Project.Set(control, "Customer", customer);
            control.CharacterPanelId = CharacterIds[name];
            control.GetComponent<Animator>().runtimeAnimatorController = CharacterAnimator();
            var balloon = Project.Prefab("SpeechBalloonCanvas", typeof(RectTransform), typeof(Canvas));
            Part<SpeechBalloon>("SpeechBalloon", balloon.transform);
            Project.Set(control, "SpeechBalloonPrefab", balloon);
            return control.gameObject;
        }

        /// <summary>
        /// The characters' animator controller: idle; walking and running (WalkState moves the
        /// agent and stops it on arrival); the actions PlayAction triggers by their enter parameter
        /// (a wave that ends, a looped clap); sitting, and eating at the table. WalkSpeed is 1.
        /// </summary>
        public static RuntimeAnimatorController CharacterAnimator()
        {
            AnimationClip Loop(string clip) => new AnimationClip { name = clip, length = 1f, isLooping = true };
            var controller = EngineLoop.CreateAnimatorController("Idle",
                new Dictionary<string, string> { { "StartWalk", "Walk" }, { "StartRun", "Run" }, { "StopWalk", "Idle" }, { "Stop", "Idle" }, { "Wave", "Wave" }, { "Clap", "Clap" }, { "SitEat", "SitEat" } },
                new Dictionary<string, string> { { "Wave", "Idle" }, { "SitEat", "Sit" } },
                Loop("Idle"), Loop("Walk"), Loop("Run"), Loop("Clap"), Loop("Sit"), new AnimationClip { name = "Wave", length = 1f }, new AnimationClip { name = "SitEat", length = 1f });
            EngineLoop.SetStateMachine(controller, new Dictionary<string, object> { { "WalkSpeed", 1f } }, typeof(WalkState));
            EngineLoop.AddStateBehaviour(controller, "Run", ScriptableObject.CreateInstance<WalkState>());
            EngineLoop.AddStateBehaviour(controller, "Wave", Action<WaveState>("Wave"));
            EngineLoop.AddStateBehaviour(controller, "Clap", Action<ClapState>("Clap"));
            EngineLoop.AddStateBehaviour(controller, "SitEat", Action<SitEatState>("SitEat"));
            return controller;
        }

        private static T Action<T>(string enterParameter) where T : GenericAnimationStateBehaviour
        {
            var state = ScriptableObject.CreateInstance<T>();
            state.EnterParameter = enterParameter;
            state.RequiredItems = new List<int>();
            return state;
        }

        /// <summary>
        /// The dialog window: its speech box plays its enter and exit clips on its own animator;
        /// the idle and disabled states they lead to call back the box's AnimationControl. Its
        /// speaker on the left (the only side the shipped dialogues use) plays its portrait's clips
        /// on an animator of its own. Its debug title is hidden.
        /// </summary>
        private static GameObject DialogWindow()
        {
            var window = EngineLoop.CreatePrefab("DialogWindow", typeof(RectTransform), typeof(DialogWindow)).GetComponent<DialogWindow>();
            window.Speech = Part<DialogArea>("Speech", window);
            window.Speech.animator = Part<AnimationControl>("SpeechAnimator", window.Speech);
            window.Speech.animator.animator = window.Speech.animator.gameObject.AddComponent<Animator>();
            window.Speech.animator.animator.runtimeAnimatorController = EngineLoop.CreateAnimatorController(null, null,
                new Dictionary<string, string> { { "Enter_DialogBox", "Idle_DialogBox" }, { "Exit_DialogBox", "Disabled_DialogBox" } },
                new AnimationClip { name = "Enter_DialogBox", length = 0.3f }, new AnimationClip { name = "Exit_DialogBox", length = 0.3f },
                Scenes.Clip("Idle_DialogBox", 0f, "OnAnimationCompleteWithName", "Enter_DialogBox"), Scenes.Clip("Disabled_DialogBox", 0f, "OnAnimationCompleteWithName", "Exit_DialogBox"));
            var speaker = Part<SpeakerImage>("SpeakerLeft", window);
            speaker.side = Side.Left;
            speaker.animator = Part<AnimationControl>("SpeakerAnimator", speaker);
            speaker.animator.animator = speaker.animator.gameObject.AddComponent<Animator>();
            speaker.animator.animator.runtimeAnimatorController = SpeakerAnimator("L1");
            window.speakers = new List<SpeakerImage> { speaker };
            // The debug title starts hidden: a dialog shows it only where cheats are allowed.
            window.DebugTitle = Part<DialogDebugTitle>("DebugTitle", window);
            window.DebugTitle.gameObject.SetActive(false);
            return window.gameObject;
        }

        /// <summary>
        /// A speaker's animator controller for its side: the enter clip calls back at its end
        /// (where the speaker turns to the front or the back, each idling after), and the disabled
        /// state the exit leads to calls back the exit.
        /// </summary>
        private static RuntimeAnimatorController SpeakerAnimator(string side) =>
            EngineLoop.CreateAnimatorController(null, null,
                new Dictionary<string, string> { { "Enter_Character" + side, "IdleFront_Character" }, { "GetFront_Character", "IdleFront_Character" }, { "GetBack_Character", "IdleBack_Character" }, { "Exit_Character" + side, "Disabled_Character" + side } },
                Scenes.Clip("Enter_Character" + side, 0.3f, "OnAnimationCompleteWithName", "Enter_Character" + side), new AnimationClip { name = "GetFront_Character", length = 0.3f },
                new AnimationClip { name = "GetBack_Character", length = 0.3f }, new AnimationClip { name = "Exit_Character" + side, length = 0.3f },
                Scenes.Clip("Disabled_Character" + side, 0f, "OnAnimationCompleteWithName", "Exit_Character" + side));

        /// <summary>
        /// The level-complete popup with the two coins it flies to the HUD (the last one changes
        /// the scene).
        /// </summary>
        public static void LevelSuccessPopup(BasePopup popup) =>
            ((LevelSuccessPopup)popup).coinAnimationComponents = new List<LevelSuccessCoinAnimationComponent> { Part<LevelSuccessCoinAnimationComponent>("Coin1", popup), Part<LevelSuccessCoinAnimationComponent>("Coin2", popup) };

        /// <summary>
        /// A button of the prefab wired in it to the action (its copies call their own popup).
        /// </summary>
        public static Button Button(string name, Component prefab, UnityEngine.Events.UnityAction action)
        {
            var button = Part<Button>(name, prefab);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, action);
            return button;
        }

        /// <summary>
        /// The level-quit popup's close, continue and quit buttons and the goal item it lists each
        /// goal's progress with.
        /// </summary>
        public static void LevelQuitPopup(BasePopup popup)
        {
            var quit = (LevelQuitPopup)popup;
            Button("CloseButton", popup, quit.CloseButtonClick);
            Button("ContinueButton", popup, quit.ContinueButtonClick);
            Button("QuitButton", popup, quit.QuitButtonClick);
            quit.QuitPopupTargetItem = EngineLoop.CreatePrefab("GoalItem", typeof(RectTransform), typeof(LevelQuitPopupTargetItem)).GetComponent<LevelQuitPopupTargetItem>();
        }

        /// <summary>
        /// The booster recommendation's Use and Close buttons, the three boosters' pictures and its
        /// text.
        /// </summary>
        public static void BoosterRecommendationPopup(BasePopup popup)
        {
            var recommendation = (BoosterRecommendationPopup)popup;
            Button("UseButton", popup, recommendation.UseButtonClicked);
            Button("CloseButton", popup, recommendation.CloseButtonClicked);
            recommendation.bombFireworkObj = Part<Image>("BombAndFirework", popup).gameObject;
            recommendation.doublePlaneObj = Part<Image>("DoublePlanes", popup).gameObject;
            recommendation.rainbowObj = Part<Image>("Rainbow", popup).gameObject;
            recommendation.popupInfo = Part<Text>("Info", popup);
        }

        /// <summary>
        /// The booster claim popup's Claim and Close buttons (both take the boosters).
        /// </summary>
        public static void BoosterClaimPopup(BasePopup popup)
        {
            var claim = (BoosterClaimPopup)popup;
            Button("ClaimButton", popup, claim.ClaimButtonClick);
            Button("CloseButton", popup, claim.CloseButtonClicked);
        }

        /// <summary>
        /// The tester invitation's apply and close buttons.
        /// </summary>
        public static void BecomeTesterPopup(BasePopup popup)
        {
            var invitation = (BecomeTesterPopup)popup;
            Button("ApplyButton", popup, invitation.ApplyTester);
            Button("CloseButton", popup, invitation.OnCloseButtonClicked);
        }

        /// <summary>
        /// The camera settings' four zoom sliders, whose range holds the camera's zoom limits.
        /// </summary>
        public static void CameraSettingsPopup(BasePopup popup)
        {
            foreach (var name in new[] { "SZoomMin", "SZoomMax", "HZoomMin", "HZoomMax" })
            {
                var zoom = Part<LabeledSlider>(name, popup);
                zoom.Slider = Part<Slider>("Slider", zoom);
                zoom.Slider.maxValue = 20;
                Project.Set(popup, name, zoom);
            }
        }

        /// <summary>
        /// The confirmation's buttons: each mode's under that mode's root, which the popup hides in
        /// the other mode.
        /// </summary>
        public static void ConfirmationPopup(BasePopup popup)
        {
            var confirmation = (ConfirmationPopup)popup;
            confirmation.oneButtonModeRoot = Part<RectTransform>("oneButtonModeRoot", popup).gameObject;
            confirmation.oneButtonModeAccept = Part<Button>("oneButtonModeAccept", confirmation.oneButtonModeRoot.transform);
            confirmation.twoButtonModeRoot = Part<RectTransform>("twoButtonModeRoot", popup).gameObject;
            confirmation.twoButtonModeAccept = Part<Button>("twoButtonModeAccept", confirmation.twoButtonModeRoot.transform);
            confirmation.twoButtonModeDecline = Part<Button>("twoButtonModeDecline", confirmation.twoButtonModeRoot.transform);
        }

        /// <summary>
        /// The testers' tool popup: a button per tool (BombButton for BombButtonClick …) and its
        /// close button.
        /// </summary>
        public static void ActionSelectionPopup(BasePopup popup)
        {
            foreach (var method in typeof(ActionSelectionPopup).GetMethods().Where(m => m.Name.EndsWith("ButtonClick")))
            {
                Button(method.Name.Substring(0, method.Name.Length - 5), popup, (UnityEngine.Events.UnityAction)method.CreateDelegate(typeof(UnityEngine.Events.UnityAction), popup));
            }
        }

        /// <summary>
        /// The testers' level list: its type button (with the type shown), the level number field
        /// and its button, the close button, and the list's rows, each a button with its number,
        /// test group, difficulty and MaxLevel marks, or a gap mark.
        /// </summary>
        public static void LevelSelectionPopup(BasePopup popup)
        {
            var list = (LevelSelectionPopup)popup;
            list.typeText = Part<Text>("Type", Button("TypeButton", popup, list.TypeButtonClicked));
            list.levelNoInput = Part<InputField>("LevelNoInput", popup);
            Button("LevelNoButton", popup, list.LevelNoButtonClicked);
            Button("CloseButton", popup, list.CloseButtonClicked);
            list.itemRoot = Part<RectTransform>("Items", popup);
            var item = EngineLoop.CreatePrefab("LevelItem", typeof(RectTransform), typeof(LevelSelectionItem), typeof(Button)).GetComponent<LevelSelectionItem>();
            item.button = item.GetComponent<Button>();
            item.normalRoot = Part<RectTransform>("Level", item).gameObject;
            item.text = Part<Text>("Number", item.normalRoot.transform);
            item.testGroupText = Part<Text>("Group", item.normalRoot.transform);
            item.difficultyText = Part<Text>("Difficulty", item.normalRoot.transform);
            item.maxLevelText = Part<Text>("MaxLevel", item.normalRoot.transform);
            item.maxLevelText.text = "Max";
            item.missingLevelRoot = Part<Text>("Gap", item).gameObject;
            item.missingLevelRoot.GetComponent<Text>().text = "...";
            list.LevelSelectionItemPrefab = item;
        }

        /// <summary>
        /// The out-of-moves popup's offer: a layout for no, one, two and three boosters, each with
        /// its moves item and three booster slots.
        /// </summary>
        public static void LevelOutOfMovesPopup(BasePopup popup)
        {
            var layouts = Part<OutOfMovesOfferLayoutsController>("OfferLayouts", popup);
            foreach (var name in new[] { "noBoosterLayout", "oneBoosterLayout", "twoBoosterLayout", "threeBoosterLayout" })
            {
                var layout = Part<OutOfMovesOfferLayout>(name, layouts);
                layout.movesItem = Part<OutOfMovesOfferMovesItem>("MovesItem", layout);
                layout.boosterItems = Enumerable.Range(0, 3).Select(i => Part<OutOfMovesOfferBoosterItem>("BoosterItem" + i, layout)).ToList();
                Project.Set(layouts, name, layout);
            }
            ((LevelOutOfMovesPopup)popup).offerLayoutsController = layouts;
            ((LevelOutOfMovesPopup)popup).boosterShopHudPrefab = BoosterShopHud();
        }

        /// <summary>
        /// The booster shop's buy and close buttons and its coin strip, above the shop.
        /// </summary>
        public static void BoosterShopPopup(BasePopup popup)
        {
            var shop = (BoosterShopPopup)popup;
            Button("BuyButton", popup, shop.BuyButtonClicked);
            Button("CloseButton", popup, shop.CloseButtonClicked);
            shop.boosterShopHudPrefab = BoosterShopHud();
        }

        /// <summary>
        /// The coin strip the booster shop and the out-of-moves popup put above themselves, with
        /// its coin button: the popup hands it the inventory and popup managers, so the prefab
        /// holds none of its own.
        /// </summary>
        private static GameObject BoosterShopHud()
        {
            var strip = EngineLoop.CreatePrefab("BoosterShopHud", typeof(RectTransform), typeof(BoosterShopHud)).GetComponent<BoosterShopHud>();
            Button("CoinButton", strip, strip.CoinButtonClick);
            EngineLoop.FillPlaceholders(strip.gameObject);
            Project.None(strip.inventoryManager, () => strip.inventoryManager = null);
            Project.None(strip.popupManager, () => strip.popupManager = null);
            return strip.gameObject;
        }

        /// <summary>
        /// The spin popup's wheel of eight slices, and its bulbs, whose win animation tells the
        /// popup when it is over.
        /// </summary>
        public static void SpinPopup(BasePopup popup)
        {
            Project.Set(popup, "SliceItems", Enumerable.Range(0, 8).Select(i => Part<SpinSliceItem>("Slice" + i, popup)).ToList());
            var wheel = Part<SpinWheel>("Wheel", popup);
            var bulbs = Part<SpinBulbs>("Bulbs", popup);
            Project.Set(bulbs, "SpinPopup", popup);
            var animator = bulbs.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = EngineLoop.CreateAnimatorController(Scenes.Clip("BulbLights_Win", 1f, "OnWinAnimationFinish"));
            Project.Set(wheel, "BulpAnimator", animator);
            Project.Set(popup, "Wheel", wheel);
        }

        /// <summary>
        /// The tasks popup's "AssetTab": the contacts (a list, a bio page) and the cookbook (a list
        /// of rows, a tip page whose first tip row stays), each page pointing back at its tab and
        /// the cookbook at its popup.
        /// </summary>
        private static AssetTab AssetTab(BasePopup popup)
        {
            var tab = Part<AssetTab>("AssetTab", popup);
            var contacts = Part<ContactsTab>("ContactsArea", tab);
            var bio = Part<ContactBio>("ContactsBio", contacts);
            Project.Set(bio, "ContactsTab", contacts);
            Project.Set(contacts, "ContactsBio", bio);
            Project.Set(contacts, "ListItemRect", Scroller("List", contacts));
            var cookbook = Part<CookbookTab>("CookbookArea", tab);
            var tip = Part<CookbookTip>("CookbookTip", cookbook);
            Project.Set(tip, "CookbookTab", cookbook);
            var tips = Scroller("Tips", tip);
            Scenes.Child("Intro", tips.content);
            Project.Set(tip, "TipsScrollRect", tips);
            Project.Set(cookbook, "CookbookTip", tip);
            var list = Scroller("List", cookbook);
            Project.Set(cookbook, "ScrollRect", list);
            Project.Set(cookbook, "ScrollRectEnsureVisible", list.gameObject.AddComponent<ScrollRectEnsureVisible>());
            Project.Set(cookbook, "TasksPopup", popup);
            // A cookbook row; a food's unlock flies its polaroid (a step, then the end, as the
            // clip's events).
            var row = EngineLoop.CreatePrefab("CookbookItem", typeof(RectTransform), typeof(CookbookItem)).GetComponent<CookbookItem>();
            var unlock = EngineLoop.CreatePrefab("FoodUnlockAnimation", typeof(RectTransform), typeof(FoodUnlockAnimation), typeof(Animator));
            var clip = Scenes.Clip("FoodUnlock", 1, "OnAnimationEnd");
            clip.AddEvent(new AnimationEvent { functionName = "OnAnimationStep", time = 0.3f });
            unlock.GetComponent<Animator>().runtimeAnimatorController = EngineLoop.CreateAnimatorController("FoodUnlock", null, null, clip);
            Project.Set(row, "FoodUnlockAnimationPrefab", unlock.GetComponent<FoodUnlockAnimation>());
            Project.Set(cookbook, "CookbookItemPrefab", row);
            Project.Set(tab, "ContactsArea", contacts);
            Project.Set(tab, "CookbookArea", cookbook);
            // The contacts show first (the tab's OnValidate state).
            cookbook.gameObject.SetActive(false);
            return tab;
        }

        /// <summary>
        /// A scroll view of the prefab with its content.
        /// </summary>
        private static ScrollRect Scroller(string name, Component prefab)
        {
            var scroller = Part<ScrollRect>(name, prefab);
            scroller.content = (RectTransform)Scenes.Child("Content", scroller.transform);
            return scroller;
        }

        /// <summary>
        /// The bank's bundle cards (plain and orange), each with three hidden item slots for a
        /// bundle's boosters and lives, and its hidden badges.
        /// </summary>
        public static void BankPopup(BasePopup popup)
        {
            foreach (var field in new[] { "SpecialPackagePrefab", "SpecialPackageOrangePrefab" })
            {
                var card = EngineLoop.CreatePrefab(field, typeof(RectTransform), typeof(BankSpecialPackage)).GetComponent<BankSpecialPackage>();
                var slots = Enumerable.Range(1, 3).Select(i => Part<BankPackageItem>("Item" + i, card)).ToList();
                slots.ForEach(slot => slot.gameObject.SetActive(false));
                Project.Set(card, "PackageItems", slots);
                Project.Set(popup, field, card);
            }

            foreach (var badge in new[] { "BadgeSale", "BadgeMostPopular", "BadgeBestPrice" })
            {
                var hidden = Part<RectTransform>(badge, popup).gameObject;
                hidden.SetActive(false);
                Project.Set(popup, badge, hidden);
            }
        }

        /// <summary>
        /// The level entry's three booster items, each a button that calls its item's OnButtonClick
        /// and with the sound its count plays as it ticks up after a buy.
        /// </summary>
        public static void LevelEnterPopup(BasePopup popup)
        {
            var enter = (LevelEnterPopup)popup;
            enter.rainbowBoosterItem = BoosterItem("rainbowBoosterItem", popup);
            enter.bombFireworkBoosterItem = BoosterItem("bombFireworkBoosterItem", popup);
            enter.doublePlaneBoosterItem = BoosterItem("doublePlaneBoosterItem", popup);
        }

        private static LevelEnterBoosterItem BoosterItem(string name, Component popup)
        {
            var item = Part<LevelEnterBoosterItem>(name, popup);
            item.button = item.gameObject.AddComponent<Button>();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(item.button.onClick, item.OnButtonClick);
            item.amountIncreaseSound = Part<Match3.Match3SoundComponent>("amountIncreaseSound", item);
            var source = item.amountIncreaseSound.gameObject.AddComponent<AudioSource>();
            source.clip = AudioClip.Create("BoosterIncrease", 1, 1, 44100, false);
            item.amountIncreaseSound.audioSources.Add(source);
            return item;
        }

        /// <summary>
        /// The jackpot popup's five reward items.
        /// </summary>
        public static void JackpotPopup(BasePopup popup) =>
            Project.Set(popup, "SpinRewardItems", Enumerable.Range(1, 5).Select(i => Part<SpinRewardItem>("Reward" + i, popup)).ToList());

        /// <summary>
        /// The settings popup's version and player id labels, with the keys of their texts.
        /// </summary>
        public static void SettingsPopup(BasePopup popup)
        {
            foreach (var (field, key) in new[] { ("Version", "ui.popup.settings.version"), ("PlayerId", "ui.popup.settings.playerid") })
            {
                var label = Part<Text>(field, popup);
                label.text = key;
                Project.Set(popup, field, label.gameObject.AddComponent<com.calnero.localization.ui.LocalizedLabelUI>());
            }
        }

        /// <summary>
        /// The tasks popup with its "TasksTab" tab, whose rows are TaskItems, its "InboxTab", its
        /// "AssetTab" and its "FriendsTab", whose list has rows of its own, and a toggle per tab
        /// ("TasksToggle" …) in its tab button group.
        /// </summary>
        public static void TasksPopup(BasePopup popup)
        {
            var tab = EngineLoop.CreatePrefab("TasksTab", typeof(TasksTab)).GetComponent<TasksTab>();
            tab.transform.SetParent(popup.transform, false);
            var friends = Part<FriendsTab>("FriendsTab", popup);
            var list = Part<ScrollRect>("ScrollList", friends);
            list.content = Part<RectTransform>("Content", list);
            Project.Set(friends, "ScrollList", list);
            Project.Set(friends, "TaskFriendItemPrefab", FriendRow<TaskFriendItem>("TaskFriendItemPrefab"));
            var tabs = new List<BaseTab> { tab, Part<InboxTab>("InboxTab", popup), AssetTab(popup), friends };
            Project.Set(popup, "Tabs", tabs);
            // The tab buttons: one toggle per tab in the popup's toggle group, outside the tabs it
            // switches on and off.
            var group = Part<ToggleGroup>("TabButtonGroup", popup);
            Project.Set(popup, "TabButtonGroup", group);
            foreach (var page in tabs)
            {
                page.Toggle = Part<Toggle>(page.name.Replace("Tab", "Toggle"), group);
                Project.Set(page.Toggle, "m_Group", group);
            }

            Project.Set(tab, "TasksPopup", popup);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(tab.transform, false);
            var scroller = tab.gameObject.AddComponent<ScrollRect>();
            scroller.content = (RectTransform)content.transform;
            Project.Set(tab, "TaskScroller", scroller);
            // The episode share, in percent.
            var share = Part<Slider>("DayProgressSlider", tab);
            share.maxValue = 100;
            Project.Set(tab, "DayProgressSlider", share);
            // The new stories mark, which the tab shows when no task is left.
            var news = Part<RectTransform>("NewStoriesArea", tab).gameObject;
            news.SetActive(false);
            Project.Set(tab, "NewStoriesArea", news);
            Project.Set(tab, "TaskItemPrefab", Project.Prefab("TaskItem", typeof(TaskItem)).GetComponent<TaskItem>());
        }

        /// <summary>
        /// The life request popup's friend row.
        /// </summary>
        public static void LifeRequestPopup(BasePopup popup) => Project.Set(popup, "FriendItemPrefab", FriendRow<LifeRequestFriendItem>("FriendItemPrefab"));

        /// <summary>
        /// A friend row: its name label and its level label, whose texts are the marks the row
        /// fills.
        /// </summary>
        private static T FriendRow<T>(string name) where T : Component
        {
            var row = EngineLoop.CreatePrefab(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
            var friendName = Part<SocialFriendNameLabel>("FriendName", row);
            Project.Set(friendName, "Label", Label("Label", friendName, "[[FriendName]]"));
            Project.Set(row, "FriendNameLabel", friendName);
            Project.Set(row, "FriendLevel", Label("FriendLevel", row, "[[Level]]"));
            return row;
        }

        /// <summary>
        /// A localized label of the prefab; its text is its key.
        /// </summary>
        private static com.calnero.localization.ui.LocalizedLabelUI Label(string name, Component prefab, string key)
        {
            var text = Part<Text>(name, prefab);
            text.text = key;
            return text.gameObject.AddComponent<com.calnero.localization.ui.LocalizedLabelUI>();
        }

        /// <summary>
        /// The episode-complete popup's animator, on the popup: its opening clip ends telling the
        /// popup it may be tapped, and "Close" plays its closing.
        /// </summary>
        public static void EpisodeCompletePopup(BasePopup popup)
        {
            var animator = popup.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = EngineLoop.CreateAnimatorController("Open", new Dictionary<string, string> { { "Close", "Close" } }, null,
                Scenes.Clip("Open", 0.5f, "OnAnimationIdle"), new AnimationClip { name = "Close", length = 0.5f });
            Project.Set(popup, "Animator", animator);
        }

        /// <summary>
        /// The cheat popup's list: the cheat rows go under the first child of its scroll view's
        /// viewport.
        /// </summary>
        public static void CheatPopup(BasePopup popup)
        {
            var scroller = Part<ScrollRect>("ScrollView", popup);
            scroller.viewport = (RectTransform)Scenes.Child("Viewport", scroller.transform);
            Scenes.Child("Content", scroller.viewport);
            Project.Set(popup, "ScrollView", scroller);
        }

        /// <summary>
        /// A UI child of the prefab carrying T (prefab content: its own fields get placeholders).
        /// </summary>
        public static T Part<T>(string name, Component prefab) where T : Component
        {
            var part = EngineLoop.CreatePrefab(name, typeof(RectTransform), typeof(T));
            part.transform.SetParent(prefab.transform, false);
            return part.GetComponent<T>();
        }
    }
}
