using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Map
{
    /// <summary>
    /// The cafe map's jobs (M1–M9, M14, M19–M21): the HUD and its popups, the back key, the camera, the items, the
    /// story-made state, the customers and story characters, the music.
    /// </summary>
    public class MapJobTests : MapTest
    {
        /// <summary>The popup the HUD button opens, with its enter animation run.</summary>
        private T Press<T>(string hudButton) where T : BasePopup
        {
            global::Host.Program.Run("press Hud/" + hudButton);
            EngineLoop.RunSeconds(0.5f);
            return Popups.GetActivePopup<T>();
        }

        // M2
        [Fact]
        public void BackClosesTheOpenPopupElseAsksWhetherToQuit()
        {
            StartGame();
            Press<StarInfoPopup>("StarButton");
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.RunSeconds(0.5f);
            Assert.False(Popups.IsAnyPopupOpen());

            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.RunSeconds(0.5f);
            var confirmation = Popups.GetActivePopup<ConfirmationPopup>();
            Assert.Equal("Do you want to leave the cafe?", confirmation.informationLabel.GetComponent<Text>().text);
            // Back again is ignored: only its buttons answer.
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(Popups.IsOpen<ConfirmationPopup>());
            EngineLoop.Click(confirmation.twoButtonModeAccept.gameObject);
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 2));
        }

        // M3
        [Fact]
        public void DraggingTheMapMovesTheViewWithTheFingerWithinTheBounds()
        {
            StartGame();
            var camera = Camera.main;
            // Once the camera has come to Meg, the map is the player's.
            Assert.True(EngineLoop.RunUntil(() => camera.GetComponent<IsometricCamera>().enabled, 2));
            var counter = Counter.transform.position;
            var start = camera.WorldToScreenPoint(counter);
            EngineLoop.MouseMove(start);
            EngineLoop.MouseDown(null);
            EngineLoop.Frame();
            for (var x = start.x; x >= start.x - 300; x -= 50)
            {
                EngineLoop.MouseMove(new Vector3(x, start.y));
                EngineLoop.Frame();
            }

            // The point the finger took stays under it.
            Assert.Equal(start.x - 300, camera.WorldToScreenPoint(counter).x, 1);

            // Far to the left: the view's right edge stops at the map's bound.
            camera.GetComponent<IsometricCamera>().WorldUpperBound = new Vector3(30, 0, 30);
            for (var x = start.x; x >= -20000; x -= 400)
            {
                EngineLoop.MouseMove(new Vector3(x, start.y));
                EngineLoop.Frame();
            }

            EngineLoop.MouseUp();
            EngineLoop.Frame();
            var rightEdge = IsometricCamera.WorldToIsometricPoint(camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f)));
            Assert.Equal(30f, (rightEdge.x + rightEdge.z) / 2f, 1);
        }

        // M4
        [Fact]
        public void CameraSettingsTakeTheBoundsFromTheViewAndResetThem()
        {
            StartGame();
            var popup = Popups.Show<CameraSettingsPopup>();
            EngineLoop.RunSeconds(0.5f);
            var camera = Camera.main.GetComponent<IsometricCamera>();
            var corner = IsometricCamera.WorldToIsometricPoint(Camera.main.ScreenToWorldPoint(Vector3.zero));
            Get<Button>(popup, "SoftMin").onClick.Invoke();
            Assert.Equal(new Vector3(corner.x + corner.z, 0, corner.z - corner.x) / 2, camera.WorldSoftLowerBound);

            Get<Button>(popup, "ResetMin").onClick.Invoke();
            Assert.Equal(Vector3.one * -100, camera.WorldSoftLowerBound);
            Assert.Equal(Vector3.one * -100, camera.WorldLowerBound);

            // A zoom slider's label follows its value, which becomes the camera's limit.
            var zoom = Get<LabeledSlider>(popup, "SZoomMin");
            zoom.Slider.value = 0.25f;
            Assert.Equal("0.25", zoom.Value.text);
            Assert.Equal(0.25f, camera.ZoomSoftLimit.x);
        }

        // M14; M1: the HUD steps aside while a popup holds its lock.
        [Fact]
        public void TheStarButtonExplainsStarsUntilTapped()
        {
            StartGame();
            var hud = Get<Animator>(Object.FindObjectOfType<Hud>(), "BottomAreaAnimator");
            var popup = Press<StarInfoPopup>("StarButton");
            Assert.False(hud.GetBool("Visible"));
            EngineLoop.Click(popup.gameObject);
            Assert.True(EngineLoop.RunUntil(() => popup == null, 2));
            Assert.True(hud.GetBool("Visible"));
        }

        /// <summary>Runs until the loading curtain is up; whether it shows a level's tutorial.</summary>
        private static bool CurtainShowsTutorial()
        {
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName(global::Host.Scenes.Loading).isLoaded, 5));
            EngineLoop.Frames(2);
            return Object.FindObjectOfType<LoadingTutorialArea>() != null;
        }

        // M1: back from a level with no lives left, the lives popup opens by itself. S6: only the curtain before a
        // level shows a tutorial.
        [Fact]
        public void BackFromALevelWithoutLivesTheLivesPopupOpens()
        {
            StartGame();
            var loading = Get<LoadingManager>();
            loading.LoadMatch3Scene();
            Assert.True(CurtainShowsTutorial());
            Assert.True(EngineLoop.RunUntil(() => !loading.IsLoading(), 10));
            Get<LifeManager>().SpendLife(5, 0);
            loading.LoadMainScene();
            Assert.False(CurtainShowsTutorial());
            Assert.True(EngineLoop.RunUntil(() => !loading.IsLoading(), 10));
            Assert.True(Popups.IsOpen<LivesPopup>());
        }

        // M19
        [Fact]
        public void TheTasksRedDotShowsWhileAQuestIsNewUntilTheTasksAreSeen()
        {
            StartGame();
            var dot = Object.FindObjectOfType<Badge>(true).gameObject;
            Assert.True(dot.activeSelf);
            OpenTasks();
            Assert.False(dot.activeSelf);
        }

        // M20: the legacy task-menu button, which the main scene holds under its "Canvas"; it fades
        // out while a dialog runs.
        [Fact]
        public void TheLegacyTaskButtonOpensOneTaskMenuUnderTheCanvas()
        {
            StartGame();
            var canvas = GameObject.Find("Canvas");
            var button = canvas.GetComponentInChildren<TaskButton>();
            EngineLoop.Click(button.gameObject);
            EngineLoop.Click(button.gameObject);
            var menu = canvas.GetComponentsInChildren<TaskMenu>();
            Assert.Single(menu);
            EngineLoop.Click(menu[0].transform.Find("CloseButton").gameObject);
            EngineLoop.Frame();
            Assert.Empty(canvas.GetComponentsInChildren<TaskMenu>());

            Get<DialogManager>().StartDialog("gamestart_1");
            EngineLoop.RunSeconds(0.5f);
            Assert.False(button.gameObject.activeSelf);
        }

        // M21
        [Fact]
        public void CafeMusicPlaysItsClipsInTurnAndIsMutedByTheMusicSwitch()
        {
            StartGame();
            var music = Object.FindObjectOfType<MainSceneSounds>().GetComponentInChildren<AudioSource>(true);
            var first = music.clip;
            Assert.True(music.isPlaying);
            Assert.Equal(1f, music.volume);
            Get<com.calnero.sounds.SoundManager>().MusicEnable = false;
            Assert.Equal(0f, music.volume);

            EngineLoop.FrameTime = 0.5f;
            EngineLoop.RunSeconds(first.length);
            Assert.NotSame(first, music.clip);
            Assert.True(music.isPlaying);
        }

        // M5
        [Fact]
        public void ATapOnAnItemPressesItAndAHoldSaysItCannotBeChanged()
        {
            // The first task's story has put the counter in the cafe.
            StartGame();
            Claim(29);
            Restart();
            var look = Shown(Counter);
            Touch(look);
            EngineLoop.RunSeconds(0.05f);
            Assert.True(look.transform.position.y > 0.01f);
            EngineLoop.RunSeconds(0.3f);
            Assert.Equal(0f, look.transform.position.y, 3);

            // The counter has no skin of the story's choosing yet.
            Touch(look, 0.5f);
            EngineLoop.Frame();
            var text = GameObject.Find("UINotSkinnableItemTextTween(Clone)");
            Assert.Equal("This item cannot be changed", text.GetComponent<UnityEngine.UI.Text>().text);
            EngineLoop.RunSeconds(0.8f);
            Assert.True(text != null);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(text == null);
        }

        // M6
        [Fact]
        public void AHeldItemOffersItsSkinsAndAnotherIsBoughtKept()
        {
            // The story has chosen the counter's first skin.
            StartGame();
            Claim(29, 30, 31);
            Restart();
            Inventory.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, 300));

            Touch(Shown(Counter), 1f);
            var picker = Object.FindObjectOfType<SkinSelectionUIController>();
            EngineLoop.Frame();
            Assert.True(Get<SkinSelectionSignal>().IsInSelection());
            EngineLoop.Click(picker.skinItemControllerList[1].baseButton.gameObject);
            Assert.Equal(1, Counter.SkinController.ActiveSkinIndex);
            EngineLoop.Click(picker.confirmButton.gameObject);
            Assert.True(EngineLoop.RunUntil(() => picker == null, 2));
            Assert.False(Get<SkinSelectionSignal>().IsInSelection());
            Assert.Equal(0, Coins);

            Restart();
            Assert.Equal(1, Counter.SkinController.ActiveSkinIndex);
        }

        // M6: while a skin is chosen the story characters are out of sight; a customer leaves (CustomerAI), so only they
        // carry CharacterSaveChairOnSkinSelection.
        [Fact]
        public void AStoryCharacterHidesWhileASkinIsChosen()
        {
            StartGame();
            Claim(29, 30, 31);
            Restart();
            var meg = GameObject.Find("Meg").transform.Find("RendererRoot").gameObject;
            Assert.True(meg.activeSelf);

            Touch(Shown(Counter), 1f);
            var picker = Object.FindObjectOfType<SkinSelectionUIController>();
            EngineLoop.Frame();
            Assert.False(meg.activeSelf);
            EngineLoop.Click(picker.cancelButton.gameObject);
            Assert.True(EngineLoop.RunUntil(() => picker == null, 2));
            Assert.True(meg.activeSelf);
        }

        // M8
        [Fact]
        public void CustomersComeSitAtATableEatAndLeave()
        {
            // Tables take customers once their area's story is done.
            StartGame();
            Claim(29, 30, 31, 40);
            Restart();
            EngineLoop.FrameTime = 0.1f;
            var sits = Object.FindObjectsOfType<ItemSitMapLocator>();
            var dish = Object.FindObjectOfType<Table>().GetComponentInChildren<ItemDishLocator>().GetComponent<SpriteRenderer>();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CustomerAI>() != null, 30));
            var customer = Object.FindObjectOfType<CustomerAI>().transform;
            Assert.True(EngineLoop.RunUntil(() => System.Array.Exists(sits, s => s.IsReserved() && s.GetCharacter().transform == customer && s.transform.position == customer.position), 30));
            var sat = Time.time;
            var eaten = false;
            Assert.True(EngineLoop.RunUntil(() => (eaten |= dish.enabled) && customer == null, 60));
            // 30 s at the table, then the walk out of the door.
            Assert.InRange(Time.time - sat, 30, 45);
        }

        // M9
        [Fact]
        public void StoryCharactersChainTheirIdlesAndComeBackWithTheirSpawnIdle()
        {
            const string idleLine = "What a lovely day at the cafe!";
            StartGame();
            // Meg's loop idle: her line, a wait, then the idle again.
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == idleLine, 5));
            EngineLoop.FrameTime = 0.1f;
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == null, 5));
            Assert.True(EngineLoop.RunUntil(() => Said("Meg") == idleLine, 15));

            // Back on the map after an easy win, her spawn idle comments on it.
            Get<Match3ResultTracker>().OnMatch3End(true, 4, 5);
            Get<LoadingManager>().LoadMainScene();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<CharacterControl>().Length == 1 && Said("Meg") == "That was easy for you!", 15));
        }

        // M6: the story's first choice of a skin costs nothing and cannot be cancelled.
        [Fact]
        public void TheStorysFirstSkinChoiceIsFree()
        {
            StartGame();
            Claim(29, 30);
            Story.ActivateNextQuest();
            GiveStars(3);
            DoTask(OpenTasks(), 31);
            SkinSelectionUIController picker = null;
            Assert.True(Data.StoryPlayer.RunUntil(() => (picker = Object.FindObjectOfType<SkinSelectionUIController>()) != null, 10));
            EngineLoop.Frame();
            Assert.False(picker.cancelButton.gameObject.activeSelf);

            EngineLoop.Click(picker.skinItemControllerList[1].baseButton.gameObject);
            EngineLoop.Click(picker.confirmButton.gameObject);
            PlayCutscenes();
            Assert.Equal(0, Coins);
            Assert.Equal(1, Get<SkinInfoManager>().GetSelectedSkin(1));
        }

        // M7
        [Fact]
        public void TheMapIsBuiltFromTheStorysProgress()
        {
            StartGame();
            Claim(29, 30, 31);
            Restart();

            var counter = Counter;
            Assert.Equal(1, counter.GetItemData().id);
            // The finished quests' cutscenes replay at once: the counter's skin chosen in the story (none saved: the
            // first), the food and the characters they unlocked.
            Assert.Equal(0, counter.SkinController.ActiveSkinIndex);
            Assert.Equal("Skin0", Shown(counter).transform.parent.parent.name);
            Assert.True(Get<FoodManager>().IsUnlocked("1"));
            Assert.True(Get<CharacterInfoManager>().IsUnlocked("2"));

            // Area 3 is not reached yet: its sprites are dimmed and its floor is drawn from the messy atlases; area 1's
            // stay white.
            var floor = GameObject.Find("Area_3").GetComponentInChildren<SpriteRenderer>();
            Assert.True(EngineLoop.RunUntil(() => floor.sprite.name == "Area_3-Area_3_items-Floor", 2));
            Assert.Equal(new Color(75f / 255f, 75f / 255f, 75f / 255f), floor.color);
            Assert.Equal(Color.white, Shown(counter).GetComponent<SpriteRenderer>().color);
        }

        // M7: a quest of another area becoming active unlocks that area.
        [Fact]
        public void AnAreaIsUnlockedWhenAQuestOfItBecomesActive()
        {
            StartGame();
            // Test data: quest 30 is given to area 3.
            Get<StoryQuestCollection>(Story, "StoryQuests").GetStoryQuestByQuestId(30).AreaId = 3;
            Claim(29);
            Story.ActivateNextQuest();
            Assert.False(Get<UnlockManager>().IsUnlocked(UnlockType.Area, 3));
            // The tasks list shows quest 30 and makes it active.
            OpenTasks();
            Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Area, 3));
        }

        // M7: a running timed task marks the item it names, when it starts and when the map is built again.
        [Fact]
        public void ARunningTimedTasksItemIsMarkedOnTheMap()
        {
            StartGame();
            Claim(29);
            GiveStars(2);
            Story.ActivateNextQuest();
            DoTask(OpenTasks(), 30);
            Assert.NotNull(Object.FindObjectOfType<TimedQuestMapIndicator>());

            Restart();
            var marker = Object.FindObjectOfType<TimedQuestMapIndicator>();
            Assert.Equal("WorldCanvas", marker.transform.parent.name);
            Assert.Equal(3, Get<com.calnero.core.objective.ActiveTask>(marker, "_activeTask").TaskId);
            Assert.True(Get<GameObject>(marker, "Countdown").activeSelf);
            // Over the counter, near the top of what a touch hits.
            var bounds = Shown(Counter).GetComponent<Collider>().bounds;
            Assert.Equal(0f, Vector3.Distance(new Vector3(bounds.center.x, bounds.min.y + bounds.size.y * 0.95f, bounds.center.z), marker.transform.position), 3);

            // Once its minute is up (on the server's clock, read anew at the restart) the marker shows the task done.
            EngineLoop.FrameTime = 0.5f;
            Assert.True(EngineLoop.RunUntil(() => Get<GameObject>(marker, "Completed").activeSelf, 120));
            Assert.False(Get<GameObject>(marker, "Countdown").activeSelf);
        }
    }
}
