/*
 * Wires the log stack as the Preloader would, then checks that a logged level action reaches the
 * Answers events with its level, version code and test group. It also checks that losing and
 * regaining the server shows in a Crashlytics key, and that the action lands in the player's
 * server log.
 */
using System.Collections.Generic;
using System.Linq;
using Backend;
using FluxCore;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class CrashReportingTests : FrameworkTest
    {
        [Fact]
        public void CrashReporterGetsLevelActionsWithTheirDetailsAndTheServerConnectionState()
        {
            StartWithData();
            var fluxManager = Get<FluxManager>(Container);
            var logManager = Get<LogManager>(Container);
            // As Preloader.PrepareParameters wires the log.
            LogManager.SetFluxLogReasonCodes(LogCommonCodes.FluxReasonCodes);
            LogManager.setExtraHandler(new LogExtraHandler());
            LogManagerExtensions.SetTorrerenLogReasonCodes(LogCommonCodes.TorrerenReasonCodes);
            logManager.addLogger(new CrashlyticsWrapper(fluxManager, Get<ConnectionManager>(Container)));
            fluxManager.developmentPlatform = DevelopmentPlatform.Prod;
            // The version code is read from this static when the action is logged, so it must be
            // set before logAction.
            LogExtraHandler.LogExtraDetailed.LevelVersionCode = 12;

            logManager.logAction(100001, 5, new Dictionary<string, object> { { "level", 5 } });

            var (name, attributes) = Fabric.Answers.Answers.Events.Last();
            Assert.Equal("LEVEL_COMPLETE", name);
            Assert.Equal(5, attributes["level"]);
            Assert.Equal(12, attributes["levelVersionCode"]);
            Assert.Equal(fluxManager.getTestGroup(), attributes["testGroup"]);

            GameServer.Reachable = false;
            // Six seconds of frames give the connection check time to notice the change before the
            // key is read.
            EngineLoop.RunSeconds(6);
            Assert.Equal("ConnectionLoss", Fabric.Crashlytics.Crashlytics.Keys["FluxNetwork"]);
            GameServer.Reachable = true;
            EngineLoop.RunSeconds(6);
            Assert.Equal("ConnectionRestored", Fabric.Crashlytics.Crashlytics.Keys["FluxNetwork"]);
            Assert.Contains(GameServer.ReadLog(fluxManager.GetFluxAppUID()), line => line.Contains("LEVEL_COMPLETE"));
        }
    }
}
