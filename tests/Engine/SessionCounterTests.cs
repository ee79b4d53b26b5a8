using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    public class SessionCounterTests : EngineTest
    {
        [Fact]
        public void SessionIndexSurvivesARestart()
        {
            new SessionCounter();
            new SessionCounter();
            Assert.Equal(2, SessionCounter.Instance.CurrentSessionIndex);

            EngineLoop.Reset(DataPath);
            Assert.Equal(3, new SessionCounter().CurrentSessionIndex);
            Assert.True(File.Exists(Path.Combine(DataPath, "PlayerPrefs.json")));
        }
    }
}
