using System;
using System.IO;
using UnityEngine;

namespace Tests
{
    /// <summary>Base for tests that run frames: a fresh engine with its own data folder.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "cafe-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest() => EngineLoop.Reset(DataPath);

        public void Dispose()
        {
            EngineLoop.Reset(DataPath);
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
