using System.Linq;
using UnityEngine;

namespace Tests.Map
{
    /// <summary>A returning player's cafe (the quest tests' start): its items, touched as a finger touches them.</summary>
    public abstract class MapTest : Quests.QuestTest
    {
        /// <summary>The counter (item 1) of area 1's room.</summary>
        protected static MapItemVisualController Counter => Object.FindObjectsOfType<MapItemBase>().Single(i => i.name == "Counter").VisualController;

        /// <summary>The look of the counter a touch hits: its active skin's, else its plain one.</summary>
        protected static GameObject Shown(MapItemVisualController item) =>
            item.GetComponentsInChildren<Collider>().Single().gameObject;

        /// <summary>What the character's speech balloon shows; null while it shows nothing.</summary>
        protected static string Said(string character)
        {
            var balloon = Object.FindObjectsOfType<CharacterControl>().Single(c => c.name == character).SpeechBalloon;
            return balloon.isActiveAndEnabled ? balloon.GetComponentInChildren<UnityEngine.UI.Text>(true).text : null;
        }

        /// <summary>A finger on the object for the seconds, then lifted.</summary>
        protected static void Touch(GameObject target, float seconds = 0)
        {
            EngineLoop.MouseDown(target);
            EngineLoop.Frame();
            EngineLoop.RunSeconds(seconds);
            EngineLoop.MouseUp();
            EngineLoop.Frame();
        }
    }
}
