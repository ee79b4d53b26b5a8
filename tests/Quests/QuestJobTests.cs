using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.core.objective;
using com.calnero.quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Quests
{
    /// <summary>The task jobs M10, M11, M12, M13 and M15 through the tasks list, its rows, the popups and the quest managers.</summary>
    public class QuestJobTests : QuestTest
    {
        [Fact]
        public void ATaskIsDoneOnlyWhenItsStarsArePaid()
        {
            StartGame();
            // A returning player's main scene (MainSceneLoader): the first quest becomes available.
            Assert.Equal(QuestStateType.NEW, Quest(29).QuestState);

            DoTask(OpenTasks(), 29);
            Assert.Equal(QuestStateType.ACTIVE, Quest(29).QuestState);
            Assert.True(Popups.IsOpen<NoStarPopup>());
            Assert.False(Quest(29).ActiveTaskList[0].IsCompleted());

            Popups.Hide<NoStarPopup>();
            GiveStars(1);
            DoTask(OpenTasks(), 29);
            Assert.Equal(0, Stars);
            Assert.Equal(TaskState.Completed, Quest(29).ActiveTaskList[0].State);
            // The task's reward is counted at once (AfterCutsceneRewardGiver) and shown when it lands.
            Assert.Equal(20, Saved("Score", (int)ScoreType.Coin));
            Assert.Equal(QuestStateType.ACTIVE, Quest(29).QuestState);
            PlayCutscenes();
            Assert.Equal(new[] { "task1_pre", "task1_post", "task2_pre" }, Played);
        }

        // M13
        [Fact]
        public void OutOfStarsThePlayerIsSentBackToTheTasksOrToALevel()
        {
            StartGame();
            DoTask(OpenTasks(), 29);
            EngineLoop.Frame();
            EngineLoop.Click(Get<Button>(Popups.GetActivePopup<NoStarPopup>(), "CloseButton").gameObject);
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<TasksPopup>(), 3));
            Popups.Hide<TasksPopup>();
            Assert.True(EngineLoop.RunUntil(() => !Popups.IsAnyPopupOpen(), 3));

            DoTask(OpenTasks(), 29);
            EngineLoop.Frame();
            EngineLoop.Click(Get<Button>(Popups.GetActivePopup<NoStarPopup>(), "PlayButton").gameObject);
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<LevelEnterPopup>(), 3));
        }

        [Fact]
        public void AQuestEndsWithItsLastTaskThenItsFollowerIsOfferedAndItIsClaimed()
        {
            StartGame();
            GiveStars(3);
            DoTask(OpenTasks(), 29);
            PlayCutscenes();
            DoTask(OpenTasks(), 29);

            Assert.Equal(QuestStateType.FINISHED, Quest(29).QuestState);
            // The next quest waits for the last task's post cutscene.
            Assert.Null(Quest(30));
            PlayCutscenes();
            Assert.Equal(QuestStateType.NEW, Quest(30).QuestState);

            OpenTasks();
            Assert.Equal(QuestStateType.ACCEPTED, Quest(29).QuestState);
            Assert.Equal(QuestStateType.ACTIVE, Quest(30).QuestState);
            Assert.Equal(50, Story.EpisodeCompletePercentage);
            Assert.Equal("task3_pre", Played[Played.Count - 1]);

            Restart();
            Assert.True(Quests.questCollection.FindQuestById(29).isAccepted);
            Assert.Equal(50, Story.EpisodeCompletePercentage);
        }

        [Fact]
        public void ATimedTaskIsPaidThenDoneForFreeOnceItsTimeIsUp()
        {
            StartGame();
            Claim(29);
            GiveStars(2);
            Story.ActivateNextQuest();
            DoTask(OpenTasks(), 30);

            Assert.Equal(0, Stars);
            var task = Quest(30).ActiveTaskList[0];
            Assert.Equal(TaskState.Completable, task.State);
            Assert.True(Get<TimeManager>().activeEntryExists(Story.gameObject, "TimedTasks_3"));
            // After the time-start cutscene the countdown popup shows.
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<TimedTaskPopup>(), 5));
            Assert.Contains("task3_timestart", Played);

            // Duration is one minute; the popup closes when it has counted down (each of its one-second waits is
            // first asked a frame later, so a little later at these long frames).
            EngineLoop.FrameTime = 0.5f;
            Assert.True(EngineLoop.RunUntil(() => !Popups.IsOpen<TimedTaskPopup>(), 95));
            EngineLoop.FrameTime = 1 / 60f;
            // The time-up cutscene waits in the popup queue (C10), then plays.
            Assert.True(EngineLoop.RunUntil(() => Played.Contains("task3_timeup"), 3));

            DoTask(OpenTasks(), 30);
            Assert.True(task.IsCompleted());
            Assert.Equal(QuestStateType.FINISHED, Quest(30).QuestState);
        }

        [Fact]
        public void ARunningTimedTaskIsFinishedNowWith2000CoinsWhichAreKept()
        {
            StartGame();
            Claim(29);
            GiveStars(2);
            Story.ActivateNextQuest();
            DoTask(OpenTasks(), 30);
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<TimedTaskPopup>(), 5));
            EngineLoop.Frame();

            Inventory.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, 2000));
            EngineLoop.Click(Get<Button>(Popups.GetActivePopup<TimedTaskPopup>(), "FinishNowButton").gameObject);

            Assert.True(Quest(30).ActiveTaskList[0].IsCompleted());
            Assert.Equal(2000, Coins);
        }

        [Fact]
        public void TheAreasLastQuestShowsItsRewardWhichIsGivenOnTap()
        {
            StartGame();
            Claim(29, 30, 31);
            Quests.ActivateQuest(Quests.questCollection.FindQuestById(40));
            Restart();
            Assert.Equal(100, Story.EpisodeCompletePercentage);
            GiveStars(3);
            var shown = new List<ExchangeData>();
            Inventory.OnInventoryProcess += shown.Add;
            DoTask(OpenTasks(), 40);
            Assert.True(EngineLoop.RunUntil(() => Popups.IsOpen<EpisodeCompletePopup>(), 5));
            var popup = Popups.GetActivePopup<EpisodeCompletePopup>();
            EngineLoop.Frame();

            // Episode 6's coins and booster count when the popup shows; the HUD shows them after the tap.
            Assert.Equal(100, Saved("Score", (int)ScoreType.Coin));
            Assert.Equal(1, Saved("Booster", (int)global::Match3.BoosterType.Hammer));
            Assert.Equal(0, Coins);
            Assert.DoesNotContain(shown, e => e.Type != ExchangeType.Score || e.SubType != (int)ScoreType.Star);
            // A tap counts once the popup has opened.
            EngineLoop.RunSeconds(0.5f);
            EngineLoop.Click(popup.gameObject);
            Assert.True(EngineLoop.RunUntil(() => popup == null, 3));
            Assert.Contains(shown, e => e.SubType == (int)ScoreType.Coin && e.Value == 100);
            Assert.Contains(shown, e => e.Type == ExchangeType.Booster && e.Value == 1);
            Assert.Equal(100, Coins);
        }
    }
}
