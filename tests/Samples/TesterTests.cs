using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers.exchangeManager;
using FluxCore.DataGenerator;
using Tests.Story;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests.Samples
{
    /// <summary>
    /// The testers and context-menu hooks (T8–T13) in the main scene: each tester is placed as its test scene holds
    /// it, and the method the engine or the editor calls is called.
    /// </summary>
    public class TesterTests : StoryTest
    {
        /// <summary>A copy of a prefab with the components (its other content placeholders), injected from the main scene.</summary>
        private static GameObject Place(string name, params System.Type[] components) => Object.Instantiate(global::Host.Project.Prefab(name, components));

        /// <summary>Calls a context-menu or inspector-button method, as the editor does.</summary>
        private static object Call(object target, string method) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);

        // T8: the tester's sprite is set from its map atlas, then released.
        [Fact]
        public void TheAtlasTesterLoadsAndReleasesItsSprite()
        {
            Start();
            var tester = Place("AtlasTester", typeof(SpriteRenderer), typeof(AtlasManagerTester)).GetComponent<AtlasManagerTester>();
            var renderer = tester.GetComponent<SpriteRenderer>();
            EngineLoop.Frame();
            tester.LoadSprite();
            Assert.True(EngineLoop.RunUntil(() => renderer.sprite != null, 5));
            Assert.Equal("area1-Area_1_messy_items-OldChairType1_2", renderer.sprite.name);
            tester.ReleaseSprite();
            Assert.Null(renderer.sprite);
            tester.ReleaseUnusedAssets();
        }

        // T9: on the shipped room, the furniture under its "Items" shows as chosen, a program
        // character from "TestCharacters" on each of its seats.
        [Fact]
        public void TheSitTesterSeatsTestCharactersOnTheChosenFurniture()
        {
            Start();
            Get<CharacterManager>().CreateOrGetCharacter("Janet").transform.SetParent(new GameObject("TestCharacters").transform);
            var tester = GameObject.Find("Area_1").AddComponent<MapAreaSitTester>();
            tester.Messy = true;
            EngineLoop.Frames(3);
            var counter = tester.transform.Find("Items/Counter").gameObject;
            Assert.True(counter.activeInHierarchy);
            var seat = counter.GetComponentsInChildren<ItemSitMapLocator>().Single(s => s.name == "Sit").transform;
            Assert.True(IsAt(seat.GetComponentsInChildren<CharacterControl>().Single(), seat.position));

            tester.Messy = false;
            EngineLoop.Frames(3);
            Assert.False(counter.activeSelf);
        }

        // T10: the offer tester asks for a new offer and logs the offer's state and its signals.
        [Fact]
        public void TheOfferTesterRequestsAnOfferAndLogsIt()
        {
            Start();
            var tester = Place("SpecialOfferTest", typeof(SpecialOfferTest)).GetComponent<SpecialOfferTest>();
            var log = new List<string>();
            Application.logMessageReceived += (line, stack, type) => log.Add(line);
            EngineLoop.Frame();
            var offers = Get<SpecialOfferManager>();
            Assert.True(EngineLoop.RunUntil(offers.HaveActiveOffer, 5));
            Call(tester, "IsActive");
            Assert.Contains("[SpecialOffer] active: True, id 1", log);

            // The offer runs out after a day, and may come again three days after it was shown.
            EngineLoop.FrameTime = 1800;
            Assert.True(EngineLoop.RunUntil(() => !offers.HaveActiveOffer(), 86400 + 3600));
            Assert.Contains("[SpecialOffer] id: 1, started  False", log);
            EngineLoop.RunSeconds(2 * 86400);
            Call(tester, "RequestNewOffer");
            Assert.Contains("[SpecialOffer] id: 1, started  True", log);
        }

        // T11: one button per animator clip, and a typed name, jump the character to that animation.
        [Fact]
        public void TheAnimationTesterJumpsToAnyAnimation()
        {
            global::Host.Scenes.RegisterAll();
            global::Host.Project.Register();
            SceneManager.LoadScene(global::Host.SampleScenes.Test);
            EngineLoop.Frames(2);
            var ui = Object.FindObjectOfType<TestSceneUI>();
            var character = ui.CharacterControl;
            var buttons = ui.GetComponentsInChildren<Button>().Where(b => b.name.StartsWith("AnimationButton")).ToList();
            Assert.Equal(character.GetComponent<Animator>().runtimeAnimatorController.animationClips.Select(c => c.name), buttons.Select(b => b.GetComponentInChildren<Text>().text));
            EngineLoop.Click(buttons.First(b => b.GetComponentInChildren<Text>().text == "Clap").gameObject);
            Assert.True(Plays(character, "Clap"));
            ui.JumpInputField.text = "Sit";
            EngineLoop.Click(ui.TextJumpButton.gameObject);
            Assert.True(Plays(character, "Sit"));
        }

        // T12: set to run after the main scene loads (as CheatQuest's AutoPlay does), the auto-player starts for staff at the
        // top level with stars to spare, and its stop button ends it; run again (as CheatAutoPlay does), it opens the
        // tasks list through the tasks button after 2 s and plays the episode through.
        [Fact]
        public void TheAutoPlayerRunsAfterTheSceneLoadsUntilStopped()
        {
            ReturningPlayer(staff: true);
            AutoPlayer.RunAfterMainSceneLoader = true;
            StartGame(() => Object.FindObjectOfType<AutoPlayer>()?.transform.Find("StopButton")?.gameObject.activeSelf == true);
            Assert.Equal(100, Get<MockScoreManager>().GetLevel());
            var player = Object.FindObjectOfType<AutoPlayer>();
            var stop = player.transform.Find("StopButton").gameObject;
            EngineLoop.Click(stop);
            Assert.False(stop.activeSelf);
            Assert.False(AutoPlayer.RunAfterMainSceneLoader);
            EngineLoop.RunSeconds(3);
            Assert.False(Popups.IsOpen<TasksPopup>());

            player.Run();
            EngineLoop.RunSeconds(1.5f);
            Assert.False(Popups.IsOpen<TasksPopup>());
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<TasksPopup>(), 1));
            // It goes through the quests' dialogs, cutscenes and skin choice, paying every task of the episode (1+2+2+3+3
            // stars), and ends by itself when none is left.
            var inventory = Get<com.calnero.managers.inventoryManager.InventoryManager>();
            var stars = inventory.GetValue(ExchangeType.Score, (int)ScoreType.Star);
            EngineLoop.FrameTime = 0.1f;
            Assert.True(EngineLoop.RunUntil(() => !stop.activeSelf, 300));
            Assert.Equal(stars - 11, inventory.GetValue(ExchangeType.Score, (int)ScoreType.Star));
        }

        // T13: the editor's context-menu hooks run the real behaviour.
        [Fact]
        public void TheContextMenuHooksRunTheirBehaviour()
        {
            Start();
            int Saved(string section, int type) => Get<DataManager>().GetFluxData<FluxInventoryData>("Inventory").Score.TryGetValue(type.ToString(), out var v) ? v : 0;
            var coins = Saved("Score", (int)ScoreType.Coin);
            // AfterCutsceneRewardGiver "AddRewards": 500 coins are counted at once.
            Call(Object.FindObjectOfType<AfterCutsceneRewardGiver>(), "DebugAddRewards");
            Assert.Equal(coins + 500, Saved("Score", (int)ScoreType.Coin));

            // InboxItemLifeReceived "TestTween": five lives fly to the HUD of a player who has none left.
            Get<LifeManager>().SpendLife(5, 0);
            var inbox = Place("InboxItemLifeReceived", typeof(RectTransform), typeof(InboxItemLifeReceived)).GetComponent<InboxItemLifeReceived>();
            EngineLoop.Frame();
            Call(inbox, "DebugTestTween");
            Assert.True(EngineLoop.RunUntil(() => Get<LifeManager>().GetLife() == 5, 10));

            // CharacterControl "Wave", SpeechBalloon "Show" and "BigTest".
            var meg = Character("Meg");
            meg.ContexWave();
            Assert.True(EngineLoop.RunUntil(() => Plays(meg, "Wave"), 3));
            Call(meg.SpeechBalloon, "BigTest");
            Assert.StartsWith("Reference site about Lorem Ipsum", meg.SpeechBalloon.GetComponentInChildren<Text>(true).text);

            // TaskItemSlider "Test2": two steps, the first filled after 3 s.
            var slider = Place("TaskItemSlider", typeof(RectTransform), typeof(TaskItemSlider)).GetComponent<TaskItemSlider>();
            EngineLoop.Frame();
            Call(slider, "Test2");
            EngineLoop.RunSeconds(3.5f);
            Assert.Equal("1/2", slider.GetComponentsInChildren<Text>(true).Single(t => t.name == "RatioText").text);

            // ItemHoldArrowController "StartAnimation" on the shipped arrow: its parts fade in,
            // then it resolves.
            var arrow = Object.Instantiate(Resources.Load<ItemHoldArrowController>("Prefabs/MapUI/ItemHoldArrow"));
            var done = false;
            arrow.StartAnimation().Then(() => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 1));
            Assert.True(arrow.partList.Count > 0 && arrow.partList.All(p => p.color.a == 1f));

            // ExchangeSpriteCollection "Sort" on the shipped collection, turned round: by type,
            // then subtype.
            var sprites = Resources.Load<ExchangeSpriteCollection>("ExchangeSpriteCollection");
            var sorted = sprites.ExchangeSprites.Select(s => (s.Type, s.SubType)).OrderBy(p => p).ToList();
            sprites.ExchangeSprites.Reverse();
            sprites.Sort();
            Assert.Equal(sorted, sprites.ExchangeSprites.Select(s => (s.Type, s.SubType)));
        }
    }
}
