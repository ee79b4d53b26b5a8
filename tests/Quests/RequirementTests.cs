/*
 * Checks that requirements hold progress back. A quest shows up only after the quest before it is
 * completed, and a cutscene command stays idle until the commands it requires are done. Both tests
 * start the game through the QuestTest base. The cutscene test builds its commands with Wait and
 * then steps the engine clock past each duration.
 */
using System.Collections.Generic;
using com.calnero.quests;
using UnityEngine;
using Xunit;

namespace Tests.Quests
{
    public class RequirementTests : QuestTest
    {
        [Fact]
        public void AQuestIsOfferedOnlyOnceTheQuestItRequiresIsDone()
        {
            // The main scene of a returning player (MainSceneLoader) offered the first quest.
            StartGame();
            Assert.Equal(QuestStateType.NEW, Quest(29).QuestState);
            Assert.Null(Quest(30));
            // Quest 29 is still open, so there is no next quest to activate.
            Assert.False(Story.ActivateNextQuest());

            Quests.CompleteQuest(Quest(29));
            Assert.True(Story.ActivateNextQuest());
            Assert.Equal(QuestStateType.NEW, Quest(30).QuestState);
            // Only quest 30 is reported as new, so completing 29 took it off the new list.
            Assert.Equal(new List<int> { 30 }, Quests.GetNewQuestIds());
        }

        [Fact]
        public void ACutsceneCommandWaitsForTheCommandsItRequires()
        {
            StartGame();
            var manager = Get<CutsceneManager>();
            // Command 2 requires command 1 by id. Commands 1 and 3 require nothing, so they start
            // together.
            var data = new CutsceneData(0, "test") { data = new List<CutsceneCommandData> { Wait(1, 1f), Wait(2, 1f, 1), Wait(3, 0.5f) } };
            var done = false;
            manager.PlayCutSceneByData(data).Then(() => done = true);
            var commands = manager.currentCutscene.commandList;

            // At 0.7 s the 0.5 s wait (index 2) is done, while index 1 is still idle because its 1
            // s requirement has not finished.
            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(CutsceneCommand.State.Completed, commands[2].CurrentState);
            Assert.Equal(CutsceneCommand.State.Idle, commands[1].CurrentState);
            // By 1.2 s command 1 is done, so command 2 has started. Its own 1 s is not over, so
            // the cutscene's promise is still pending.
            EngineLoop.RunSeconds(0.5f);
            Assert.NotEqual(CutsceneCommand.State.Idle, commands[1].CurrentState);
            Assert.False(done);
            // The rest of command 2's second (about 0.8 s) fits within the bound of 2.
            Assert.True(EngineLoop.RunUntil(() => done, 2));
        }

        /// <summary>
        /// Requirements are the ids of commands that must finish before this one starts. Passing
        /// none leaves the list empty.
        /// </summary>
        private static CutsceneCommandData Wait(int id, float seconds, params int[] requirements)
        {
            var command = new CutsceneCommandData { id = id, commandName = nameof(CutsceneWait), requirements = new List<int>(requirements) };
            // Invariant culture keeps the decimal point, so 0.5 is never written as "0,5" under a
            // comma-decimal locale.
            command.parameters.Add("Duration", seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return command;
        }
    }
}
