using System;
using System.Linq;
using Backend;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Story
{
    /// <summary>
    /// The story in the main scene: a returning player (Ada, level 2, the cafe's first area unlocked) whose cutscenes are
    /// played by name, the player taking part in their dialogs.
    /// </summary>
    public abstract class StoryTest : GameTest
    {
        protected CutsceneManager Cutscenes => Get<CutsceneManager>();
        protected PopupManager Popups => Get<PopupManager>();

        /// <summary>Starts the game for the player, who has done and claimed the quests given.</summary>
        protected void Start(params int[] doneQuests)
        {
            ReturningPlayer();
            var session = GameServer.StartSession("player");
            GameServer.PutSection("player", session, "Common", "{\"Level\":2,\"Name\":\"Ada\"}", 2);
            GameServer.PutSection("player", session, "Unlock", "{\"Area\":[1]}", 0);
            GameServer.PutSection("player", session, "Quests", "{\"CompletedQuests\":{" + string.Join(",", doneQuests.Select(q => "\"" + q + "\":3")) + "}}", 0);
            StartGame(() => Cutscenes.IsReady() && !Cutscenes.IsAnyCutsceneRunning() && Character("Meg") != null);
            // Meg, made as the scene starts, starts on the next frame.
            EngineLoop.Frame();
        }

        /// <summary>Runs until the condition holds (at most 10 s), tapping Next in the dialogs meanwhile.</summary>
        protected static void Until(Func<bool> condition) => Assert.True(Data.StoryPlayer.RunUntil(condition, 10));

        /// <summary>The character of that name in the scene, or null.</summary>
        protected static CharacterControl Character(string name) => GameObject.Find(name)?.GetComponent<CharacterControl>();

        /// <summary>The line the character's speech balloon shows, or null.</summary>
        protected static string Says(CharacterControl character) =>
            character.SpeechBalloon.gameObject.activeSelf ? character.SpeechBalloon.GetComponentInChildren<Text>(true).text : null;

        protected static bool Plays(CharacterControl character, string state) => character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

        /// <summary>At the point, or stopped by it (a walk ends 0.1 short of its point, the stopping distance after the first).</summary>
        protected static bool IsAt(Component thing, Vector3 position) => Vector3.Distance(thing.transform.position, position) < 0.11f;

        /// <summary>Types into the open popup's input field and presses its OK button.</summary>
        protected static void Enter(Component popup, string text)
        {
            EngineLoop.Frame();
            popup.GetComponentInChildren<InputField>(true).text = text;
            EngineLoop.Click(Array.Find(popup.GetComponentsInChildren<Button>(true), b => b.name == "OKButton").gameObject);
        }
    }
}
