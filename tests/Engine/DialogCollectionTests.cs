/*
 * Checks that a DialogCollection filled only by JsonUtility.FromJsonOverwrite, with no other
 * setup, already answers lookups by dialog id and by active speaker.
 */
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    public class DialogCollectionTests : EngineTest
    {
        /// <summary>
        /// The one dialog's id has spaces around it, yet the test looks it up as "intro", so the
        /// expected lookup does not depend on those spaces.
        /// </summary>
        const string Json = @"{ ""Dialogs"": [ { ""id"": "" intro "", ""speechs"": [
            { ""order"": 1, ""text"": ""Hi!"", ""side"": 0,
              ""speakersList"": [ { ""speakerId"": ""chef"", ""side"": 0 }, { ""speakerId"": ""guest"", ""side"": 0 } ] } ] } ] }";

        [Fact]
        public void AssetReadThroughJsonUtilityBuildsItsLookupTables()
        {
            var collection = ScriptableObject.CreateInstance<DialogCollection>();
            JsonUtility.FromJsonOverwrite(Json, collection);

            var dialog = collection.GetDialogById("intro");
            var speech = dialog.speechs[0];
            Assert.Equal("Hi!", speech.text);
            // Later speaker on the same side wins; the speech's own callback built the table.
            Assert.Equal("guest", speech.GetActiveSpeaker());
        }
    }
}
