/*
 * Sets a server minimum version of 1.3, which the app is expected to fall below, and starts the
 * project. It checks that the update popup appears and that its button asks to open this app's
 * store page.
 */
using System.Collections.Generic;
using Backend;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class VersionUpdateTests : ServicesTest
    {
        [Fact]
        public void TooOldAppShowsTheUpdatePopupWhoseButtonOpensTheStore()
        {
            GameServer.SetSetting("minimumVersion", "1.3");
            new GameObject("MainCanvas").AddComponent<Canvas>();
            var logs = new List<string>();
            // An opened URL shows up only as a log message, so every message is collected here.
            Application.logMessageReceived += (message, stack, type) => logs.Add(message);
            Project.Start();

            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<VersionUpdatePopup>() != null, 5));
            var popup = Object.FindObjectOfType<VersionUpdatePopup>();
            EngineLoop.Frame();
            EngineLoop.Click(popup.transform.Find("UpdateButton").gameObject);
            Assert.Contains("Application.OpenURL: market://details?id=" + Application.identifier, logs);
        }
    }
}
