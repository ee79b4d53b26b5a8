using System.Linq;
using Backend;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Story
{
    /// <summary>The story jobs around the cutscenes: dialogs (C2), task rewards (C9), the intro (C11), the cutscene test scene's item hint (C13) and the cutscene editor's helpers (C14).</summary>
    public class StoryJobTests : StoryTest
    {
        private static bool Shown(GameObject button) => button.activeInHierarchy;

        // C2: each speech types out; Next moves on, Skip ends the dialog (logged); the speaker's balloon shows meanwhile.
        // The speaker the data puts on the left shows with her name and portrait, facing the front, and exits at the end.
        [Fact]
        public void ADialogTypesOutItsSpeechesAndMovesOnOrIsSkipped()
        {
            Start();
            var ended = false;
            var subscriber = new DialogSub { OnDialogEnd = () => ended = true };
            Get<DialogManager>().AddDelegate(subscriber);
            Get<DialogManager>().StartDialog("gamestart_1");
            Assert.Equal("...", Says(Character("Meg")));
            var window = DialogWindow.instance;
            const string first = "Oh, hello! You must be the new chef. Welcome to our little cafe!";
            Assert.True(EngineLoop.RunUntil(() => window.Speech.text.text.Length > 0, 5));
            Assert.True(first.StartsWith(window.Speech.text.text) && window.Speech.text.text != first);
            Assert.True(EngineLoop.RunUntil(() => !window.Speech.isLoading && Shown(window.NextButton.gameObject), 5));
            Assert.Equal(first, window.Speech.text.text);
            var meg = window.speakerDic[Side.Left];
            Assert.True(Shown(meg.Name.gameObject));
            Assert.Equal("Meg", meg.Name.text.GetText());
            Assert.Equal("Meg_Happy_image", meg.image.sprite.name);
            Assert.True(meg.animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleFront_Character"));

            EngineLoop.Click(window.NextButton.gameObject);
            Assert.True(EngineLoop.RunUntil(() => window.Speech.text.text == "I'm Meg. What's your name?" && Shown(window.SkipButton.gameObject), 5));
            // A '<' that opens no tag is typed out like any letter.
            window.Speech.Fill("Two < three", Side.Left);
            window.Speech.Enter();
            Assert.True(EngineLoop.RunUntil(() => !window.Speech.isLoading && window.Speech.text.text == "Two < three", 5));
            Assert.False(ended);
            EngineLoop.Click(window.SkipButton.gameObject);
            Assert.True(meg.animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Exit_CharacterL1") && !Shown(meg.Name.gameObject));
            Assert.True(EngineLoop.RunUntil(() => ended && !window.gameObject.activeSelf, 5));
            Assert.NotEqual("...", Says(Character("Meg")));
            Assert.True(EngineLoop.RunUntil(() => GameServer.ReadLog("player").Any(l => l.Contains("\"id\":200102,")), 10));

            // A dialog started from the end of another shows.
            var chain = new DialogSub();
            chain.OnDialogEnd = () =>
            {
                Get<DialogManager>().RemoveDelegate(chain);
                Get<DialogManager>().StartDialog("gamestart_2");
            };
            Get<DialogManager>().StartDialog("gamestart_1");
            Assert.True(EngineLoop.RunUntil(() => Shown(window.SkipButton.gameObject), 5));
            Get<DialogManager>().AddDelegate(chain);
            EngineLoop.Click(window.SkipButton.gameObject);
            Assert.True(EngineLoop.RunUntil(() => window.Speech.text.text.StartsWith("Nice to meet you") && !window.Speech.isLoading, 5));
            Assert.True(window.gameObject.activeSelf);

            // A callback that replays its animation runs once; the replay's callback waits for its own end.
            var runs = 0;
            meg.animator.Play("GetFront_Character", () =>
            {
                if (++runs == 1)
                    meg.animator.Play("GetFront_Character", () => runs += 10);
            });
            meg.animator.OnAnimationCompleteWithName("GetFront_Character");
            Assert.Equal(1, runs);
            meg.animator.OnAnimationCompleteWithName("GetFront_Character");
            Assert.Equal(11, runs);
        }

        // C9: a task's reward counts at once, and lands (with the coin animation) 2 s after the HUD is back from the
        // task's cutscenes.
        [Fact]
        public void ATasksRewardLandsTwoSecondsAfterTheHudIsBack()
        {
            Start();
            var inventory = Get<com.calnero.managers.inventoryManager.InventoryManager>();
            inventory.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Score, (int)ScoreType.Star, 1));
            int Coins() => inventory.GetValue(ExchangeType.Score, (int)ScoreType.Coin);
            // The tasks list offers the first quest, whose first cutscene plays.
            Program.Run("press Hud/TasksButton");
            Assert.True(EngineLoop.RunUntil(() => Cutscenes.IsAnyCutsceneRunning(), 5));
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            EngineLoop.RunSeconds(1);

            var task = Object.FindObjectsOfType<TaskItem>().Single(i => i.ActiveQuest.Id == 29);
            EngineLoop.Click(task.transform.Find("TaskButton").gameObject);
            Assert.True(EngineLoop.RunUntil(() => !Popups.IsOpen<TasksPopup>(), 10));
            Assert.Equal(20, Get<FluxCore.DataGenerator.DataManager>().GetFluxData<FluxInventoryData>("Inventory").Score["1"]);
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            var back = Time.time;
            Assert.Equal(0, Coins());
            Assert.True(EngineLoop.RunUntil(() => Coins() == 20, 3));
            Assert.InRange(Time.time - back, 2f, 2.5f);
            Assert.True(GameObject.Find("Hud").transform.Find("CoinAnimator").GetComponent<Animator>().IsTriggerSet("Play"));
        }

        // C11: the intro slides its text for 4 s, Escape cannot end it, and its callback runs when it goes.
        [Fact]
        public void TheIntroPlaysFourSecondsWhateverIsPressed()
        {
            Start();
            var done = false;
            Popups.Show<IntroPopup>().Init(() => done = true);
            EngineLoop.RunSeconds(1);
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.RunSeconds(2.5f);
            Assert.True(Popups.IsOpen<IntroPopup>());
            Assert.False(done);
            Assert.True(EngineLoop.RunUntil(() => done, 1));
            Assert.False(Popups.IsOpen<IntroPopup>());
        }
    
        // C13: in the cutscene test scene, brought to quest 30's state, a tap on the counter shows its data on the hint
        // panel, which its button raises.
        [Fact]
        public void ATappedItemsDataShowsOnTheTestScenesHint()
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.CutsceneTest);
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Area_1") != null && ExtendedQuestManager.IsManagerActiveAndReady(), 10));
            var canvas = Object.FindObjectOfType<CutsceneTestCanvasController>();
            Program.Run("type QuestIdInput 30");
            EngineLoop.Click(canvas.progressToQuestButton.gameObject);
            EngineLoop.Frame();

            var counter = Object.FindObjectOfType<MapItemBase>().VisualController.GetComponentsInChildren<Collider>().First().gameObject;
            EngineLoop.MouseDown(counter);
            EngineLoop.Frame();
            EngineLoop.MouseUp();
            EngineLoop.Frame();
            var hint = Object.FindObjectOfType<CutsceneTestSceneItemHint>();
            Assert.Equal(new[] { "Id:1", "Name:Counter", "TemplateName:Counter", "Price:0", "AreaId:1", "Skinable:True" },
                new[] { "Id", "Name", "TemplateName", "Price", "AreaId", "Skinable" }.Select(t => hint.transform.Find(t).GetComponent<Text>().text));
            EngineLoop.Click(hint.transform.Find("Button").gameObject);
            Assert.Equal(300, ((RectTransform)hint.transform).anchoredPosition.y);
        }

        // C14: in the cutscene editor scene, the characters and their animations (the looped ones marked) are listed from
        // their prefabs.
        [Fact]
        public void TheCutsceneEditorListsCharactersAndTheirAnimations()
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.CutsceneEditor);
            Assert.True(EngineLoop.RunUntil(() => ItemDataManager.IsManagerActiveAndReady(), 10));

            Assert.Equal(new[] { "Bruno", "Customer1", "Janet", "Meg" }, CSECharacterHelper.GetCharacterList().OrderBy(n => n));
            Assert.Equal(new[] { ("Wave", false), ("Clap", true), ("SitEat", false) },
                CSECharacterHelper.GetAnimationListOfCharacter("Meg").Select(a => (a.name, a.isLoopable)));
        }

        // C14: the cutscene editor scene's dropdowns list the areas, the locator types and the chosen area's locators (area 3
        // has none); an area is found in its dropdown, and the map camera holds still while the pointer is over the UI.
        [Fact]
        public void TheCutsceneEditorsDropdownsListTheAreasAndTheirLocators()
        {
            Scenes.RegisterAll();
            Project.Start();
            SceneManager.LoadScene(Scenes.CutsceneEditor);
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Area_1_Locators") != null, 10));
            EngineLoop.Frame();

            var locators = Object.FindObjectOfType<CSELocatorSelectionController>();
            Assert.Equal(new[] { "Area 1", "Area 3" }, locators.areaDropdown.options.Select(o => o.text));
            Assert.Equal(1, CutsceneEditorUIHelper.GetDropdownIndex(locators.areaDropdown, "Area 3"));
            Assert.Equal(2, CutsceneEditorUIHelper.GetDropdownIndex(locators.areaDropdown, "Area 9"));
            Assert.Equal(new[] { "Counter", "Door", "Window" }, locators.locatorDropdown.options.Select(o => o.text).OrderBy(n => n));
            locators.areaDropdown.value = 1;
            Assert.Empty(locators.locatorDropdown.options);

            var camera = Camera.main.GetComponent<IsometricCamera>();
            Assert.True(camera.enabled);
            EngineLoop.Click(locators.areaDropdown.gameObject);
            EngineLoop.Frame();
            Assert.False(camera.enabled);
            EngineLoop.Frames(2);
            Assert.True(camera.enabled);
        }
    }
}
