// The frame each test class starts from: the engine stand-in reset, and a fresh folder for the save file.
using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>Resets the engine and points persistentDataPath at a temporary folder, deleted afterwards.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string m_data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH", m_data);
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA_PATH", null);
            if (Directory.Exists(m_data))
            {
                Directory.Delete(m_data, true);
            }
        }
    }
}
