using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from an emptied engine with its own PlayerPrefs folder, and sees the log.
    /// </summary>
    public abstract class EngineFixture : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineFixture()
        {
            Engine.Reset();
            // Each test is a fresh start of the program, so the Facebook SDK has not been initialised yet.
            typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
            Debug.WriteToConsole = false;
            Application.persistentDataPath = DataFolder;
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (Log)
            {
                Log.Add(type == LogType.Log ? condition : $"{type}: {condition}");
            }
        }

        protected bool Logged(string text)
        {
            lock (Log)
            {
                return Log.Exists(x => x.Contains(text));
            }
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            Application.logMessageReceived -= OnLog;
            if (Directory.Exists(DataFolder))
                Directory.Delete(DataFolder, true);
        }
    }
}
