using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIns;
using UnityEngine;

namespace Tests.Editor
{
    /// <summary>
    /// Base for tests that talk to the content server stand-in: one server on a free loopback port
    /// for the whole run, named to the requesters through CONTENT_SERVER_URL.
    /// </summary>
    public abstract class ContentTest : EngineTest
    {
        static ContentTest()
        {
            var folder = Path.Combine(Path.GetTempPath(), "content-server-" + Guid.NewGuid().ToString("N"));
            var server = new ContentServer(folder);
            Environment.SetEnvironmentVariable("CONTENT_SERVER_URL", server.Url);
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                server.Dispose();
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            };
        }

        /// <summary>Runs frames until the condition holds; answers come in wall-clock time.</summary>
        protected static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10)) return false;
                EngineLoop.Frame();
                Thread.Sleep(1);
            }
            return true;
        }
    }
}
