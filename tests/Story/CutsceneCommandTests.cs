using System.Collections.Generic;
using System.Linq;
using FluxCore.DataGenerator;
using Host;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Story
{
    /// <summary>
    /// The cutscene commands (C1's list) played in the cutscenes of the collection "Cutscenes", each checked by its
    /// effect as it runs.
    /// </summary>
    public class CutsceneCommandTests : StoryTest
    {
        private static Vector3 Point(string locator) => Object.FindObjectOfType<MapAreaLocatorController>().GetLocator(locator).transform.position;

        private static bool Centred(Vector3 point) =>
            Vector2.Distance(Camera.main.WorldToScreenPoint(point), new Vector2(Screen.width, Screen.height) / 2) < 1f;

        private static bool HudShown() => GameObject.Find("Hud").transform.Find("BottomAreaAnimator").GetComponent<Animator>().GetBool("Visible");

        // C1 (and C4, C5, C7, C8): Bruno's visit, one command after another, then the match-3 level.
        [Fact]
        public void BrunosVisitRunsEveryCommandInOrderThenEnds()
        {
            Start();
            var ended = false;
            Cutscenes.PlayCutsceneByName("bruno_visit").Then(() => ended = true);

            // While it runs, the HUD is hidden and queued popups wait.
            Assert.False(HudShown());
            Popups.Queue<StarInfoPopup>();
            Assert.False(Popups.IsOpen<StarInfoPopup>());

            // PetNameEnter (C4): the pet's name is saved.
            Until(Popups.IsOpen<PetNameEnterPopup>);
            Enter(Popups.GetActivePopup<PetNameEnterPopup>(), "Rex");
            Assert.Equal("Rex", Get<DataManager>().GetFluxData<FluxCommonData>("Common").PetName);

            // CameraZoomTo, CharacterCreateAndSet, CameraToPoint.
            var camera = Camera.main;
            Until(() => Mathf.Approximately(camera.orthographicSize, 5f));
            Until(() => Character("Bruno") != null);
            var bruno = Character("Bruno");
            Assert.True(IsAt(bruno, Point("Door")));
            Assert.Equal(90f, bruno.transform.eulerAngles.y, 1);
            Until(() => Centred(Point("Door")));

            // CharacterWalkToWithCamera: the camera follows Bruno to the counter.
            Until(() => bruno.IsMoving);
            EngineLoop.Frames(30);
            Assert.True(Centred(bruno.transform.position));
            Until(() => IsAt(bruno, Point("Counter")) && !bruno.IsMoving);

            // CharacterLookAt, CharacterWave, CharacterPlayAnimation (a clap of 1 s).
            Until(() => Vector3.Angle(bruno.transform.forward, Point("Window") - bruno.transform.position) < 1f);
            Until(() => Plays(bruno, "Wave"));
            Until(() => Plays(bruno, "Clap"));
            var clap = Time.time;
            Until(() => !Plays(bruno, "Clap"));
            Assert.InRange(Time.time - clap, 0.9f, 1.2f);

            // CharacterSetDialogAnimation, StartDialog: Bruno claps through his dialog.
            Assert.True(EngineLoop.RunUntil(() => DialogWindow.instance != null && DialogWindow.instance.gameObject.activeSelf, 5));
            EngineLoop.Frames(2);
            Assert.True(Plays(bruno, "Clap"));
            Until(() => DialogWindow.instance.Speech.text.text == "Morning! I brought fresh rolls for everyone.");
            Until(() => Plays(bruno, "Idle"));

            // CharacterSpeech (C5): each speaker's line in turn, the names filled in.
            Until(() => Says(bruno) == "Is Rex hungry, Ada?");
            var meg = Character("Meg");
            Until(() => Says(meg) == "Always!");

            // CharacterWalkTo, CharacterCustomWalkTo (running at twice the speed), CharacterRandomWalkTo.
            Until(() => IsAt(meg, Point("Door")) && !meg.IsMoving);
            Until(() => Plays(bruno, "Run"));
            Assert.Equal(2.4f, bruno.GetComponent<NavMeshAgent>().speed, 3);
            Until(() => IsAt(bruno, Point("Window")) && !bruno.IsMoving);
            Until(() => (IsAt(meg, Point("Counter")) || IsAt(meg, Point("Window"))) && !meg.IsMoving);

            // CharacterKeepAfterCutscene (no keep), CharacterDestroy, FoodUnlock, SubCutscene: task4_post turns Meg
            // (CharacterRotate), waits a second (CutsceneWait) and has the counter's skin chosen (StartSkinSelection, C6).
            Until(() => bruno == null);
            Until(() => Mathf.Abs(Mathf.DeltaAngle(meg.transform.eulerAngles.y, 90f)) < 0.5f);
            var turned = Time.time;
            SkinSelectionUIController picker = null;
            Until(() => (picker = Object.FindObjectOfType<SkinSelectionUIController>()) != null);
            Assert.InRange(Time.time - turned, 1f, 1.2f);
            Assert.Equal("bruno_visit", Cutscenes.currentCutscene.CutsceneName);
            EngineLoop.Frame();
            EngineLoop.Click(picker.skinItemControllerList[1].baseButton.gameObject);
            EngineLoop.Click(picker.confirmButton.gameObject);
            Assert.Equal(1, Get<SkinInfoManager>().GetSelectedSkin(1));

            // SomeTimeLaterTransition (C8): the overlay closes over the scene and says so.
            Until(() => GameObject.Find("SomeTimeLater(Clone)")?.GetComponentsInChildren<Text>().Any(t => t.text == "Some time later...") == true);
            // PlayCustomMapAnimation: the map animation plays for its half second.
            Until(() => GameObject.Find("Sparkle(Clone)") != null);
            Until(() => GameObject.Find("Sparkle(Clone)") == null);
            // SomeTimeLaterTransition: the transition opens, and nothing of it is left.
            Until(() => GameObject.Find("SomeTimeLater(Clone)") == null);

            // NewTaskIntroduce (C7): a row per active quest, then the popup goes.
            Until(() => Object.FindObjectsOfType<TaskIntroduceItem>().Length == Get<ExtendedQuestManager>().GetActiveQuests().Count);
            Assert.NotEmpty(Object.FindObjectsOfType<TaskIntroduceItem>());

            // StartMatch3: the level loads; the cutscene has ended and the queued popup shows.
            Until(() => ended);
            Assert.Null(Cutscenes.currentCutscene);
            Assert.True(Popups.IsOpen<StarInfoPopup>());
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName(Scenes.Match3).isLoaded, 10));
        }
    
        // CharacterUnlock, StartDialog and SetItemVisualState (task1_pre), CharacterSpeechBalloon (task1_post),
        // StartFoodUnlockProcess (task3_post): the tasks' cutscenes.
        [Fact]
        public void TheTasksCutscenesUnlockMegSpeakAndUnlockTheBread()
        {
            Start();
            var counter = Object.FindObjectsOfType<MapItemBase>().Single(i => i.name == "Counter").VisualController;
            Assert.Null(counter.GetComponentInChildren<Collider>());
            Cutscenes.PlayCutsceneByName("task1_pre");
            Assert.True(Get<CharacterInfoManager>().IsUnlocked("1"));
            Assert.True(Get<BadgeManager>().HasBadge("taskpopup.contacts.character1"));
            Until(() => DialogWindow.instance?.Speech.text.text == "Look at all this dust! Let's start with the floor.");
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            // The counter's plain look is put in the cafe: it fades in.
            Assert.Equal("Base", counter.GetComponentInChildren<Collider>().transform.parent.parent.name);
            Until(() => counter.GetComponentInChildren<SpriteRenderer>().color == Color.white);

            Cutscenes.PlayCutsceneByName("task1_post");
            Assert.Equal("Much better!", Says(Character("Meg")));
            Until(() => !Cutscenes.IsAnyCutsceneRunning());

            // The tasks list opens on the cookbook; once it is closed, the bread is unlocked with its badges.
            Cutscenes.PlayCutsceneByName("task3_post");
            Until(Popups.IsOpen<TasksPopup>);
            var food = Get<FoodManager>();
            Assert.False(food.IsUnlocked("1"));
            EngineLoop.Frame();
            EngineLoop.Click(Popups.GetActivePopup<TasksPopup>().transform.Find("CloseButton").gameObject);
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            Assert.True(food.IsUnlocked("1"));
            Assert.True(Get<BadgeManager>().HasBadge("taskpopup.cookbook.food1"));
        }

        // CharacterSit, CharacterPutDish, CharacterStand (bruno_breakfast, once the counter stands in the cafe): Bruno walks
        // to the counter's stool and sits, eats the bread put before him and gets up; StartSkinSetSelection: a skin of the
        // counter's set is chosen.
        [Fact]
        public void BrunoBreakfastsAtTheCounterThenItsSetIsReskinned()
        {
            Start();
            Cutscenes.PlayCutsceneByName("task1_pre");
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            Cutscenes.PlayCutsceneByName("bruno_breakfast");
            var seat = Object.FindObjectsOfType<ItemSitMapLocator>().Single(s => s.transform.parent.name == "Stool");
            var dish = GameObject.Find("CounterDish").GetComponent<SpriteRenderer>();
            var bruno = Character("Bruno");
            Until(() => bruno.IsMoving);
            Until(() => Plays(bruno, "Sit"));
            Assert.True(IsAt(bruno, seat.transform.position));
            Assert.Equal(bruno, seat.GetCharacter());
            Until(() => Plays(bruno, "SitEat"));
            Assert.True(dish.enabled);
            Until(() => Plays(bruno, "Idle"));
            Assert.False(dish.enabled);

            SkinSelectionUIController picker = null;
            Until(() => (picker = Object.FindObjectOfType<SkinSelectionUIController>()) != null);
            EngineLoop.Frame();
            EngineLoop.Click(picker.skinItemControllerList[1].baseButton.gameObject);
            EngineLoop.Click(picker.confirmButton.gameObject);
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            Assert.Equal(1, Get<SkinInfoManager>().GetSelectedSkin(1));
        }

        // SpawnCustomer (first_guest, once the cafe is open): a guest walks in from the door, sits at the table, and stays
        // seated when the cutscene ends.
        [Fact]
        public void TheFirstGuestWalksInFromTheDoorAndSits()
        {
            Start(29, 30, 31, 40);
            EngineLoop.FrameTime = 0.1f;
            // Once no guest is in the cafe.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CustomerAI>() == null && Cutscenes.PlayCutsceneByName("first_guest") != null, 60));
            var guest = Object.FindObjectOfType<CustomerAI>().GetComponent<CharacterControl>();
            Assert.True(IsAt(guest, GameObject.Find("AISpawnLocators").transform.GetChild(0).GetChild(0).position));
            EngineLoop.Frame();
            Assert.True(guest.IsMoving);
            Until(() => Object.FindObjectsOfType<ItemSitMapLocator>().Any(s => s.GetCharacter() == guest && IsAt(guest, s.transform.position)));
            Assert.True(Cutscenes.IsAnyCutsceneRunning());
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            EngineLoop.Frame();
            Assert.True(guest != null);
        }

        // MakeMatch3Conclusion (meg_spawn): Meg comments on this session's last match only.
        [Fact]
        public void MegCommentsOnThisSessionsLastMatchOnly()
        {
            Start();
            // A level won on its last move, in an earlier session.
            Get<Match3ResultTracker>().OnMatch3End(true, 0, 5);
            EngineLoop.Reset(DataPath);
            StartGame(() => Cutscenes.IsReady() && !Cutscenes.IsAnyCutsceneRunning());
            var meg = Character("Meg");
            var ended = false;
            Cutscenes.PlayCutsceneByName("meg_spawn").Then(() => ended = true);
            Assert.True(ended);
            Assert.NotEqual("Phew, on the very last move!", Says(meg));

            // This session's level, won the same way, as its end reports it.
            Get<Match3ResultTracker>().OnMatch3End(true, 0, 5);
            Cutscenes.PlayCutsceneByName("meg_spawn");
            Until(() => Plays(meg, "Wave"));
            Assert.Equal("Phew, on the very last move!", Says(meg));
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
        }

        private static CutsceneCommandData Command(int id, string name, params string[] parameters)
        {
            var command = new CutsceneCommandData { id = id, commandName = name };
            for (int i = 0; i < parameters.Length; i += 2) command.parameters[parameters[i]] = parameters[i + 1];
            return command;
        }

        // C1: a command with nothing to do (a wait of 0, a dish put down by a standing character, a walk
        // to locked areas only) or one that fails (an area that isn't there) does not hold up the
        // cutscenes: a later one plays to its end.
        [Theory]
        [InlineData("CutsceneWait", "Duration", "0")]
        [InlineData("CharacterPutDish", "CharacterName", "Bruno", "FoodId", "1")]
        [InlineData("CharacterRandomWalkTo", "CharacterName", "Meg", "LocatorAreaIds", "2", "LocatorNames", "Door")]
        [InlineData("SetItemVisualState", "AreaId", "999", "ItemId", "1", "MapItemVisualState", "Visible", "VisualCommandType", "SetBaseEnable")]
        public void ACommandWithNothingToDoOrFailingEndsItsCutscene(string name, params string[] parameters)
        {
            Start();
            Cutscenes.PlayCutSceneByData(new CutsceneData(0, "test") { data = new List<CutsceneCommandData> {
                Command(1, "CharacterCreateAndSet", "CharacterName", "Bruno", "LocatorAreaId", "1", "LocatorName", "Door", "RotationY", "0"),
                Command(2, name, parameters) } });
            Until(() => !Cutscenes.IsAnyCutsceneRunning());
            var later = false;
            Cutscenes.PlayCutSceneByData(new CutsceneData(0, "later") { data = new List<CutsceneCommandData> { Command(1, "CutsceneWait", "Duration", "0.1") } }).Then(() => later = true);
            Until(() => later);
        }
    }
}
