/*
 * Gives each test its own temporary save folder and a reset engine host, hooks the example's
 * scenes into the host, and collects log messages. Dispose removes the log hook, resets the host
 * and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test class: a fresh engine and save folder per test, the example's scenes, typed commands.
public class TestGame : IDisposable {
    /// <summary>
    /// A new GUID per instance keeps save folders from different tests apart.
    /// </summary>
    readonly string _dataPath = Path.Combine(Path.GetTempPath(), "sheep-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();

    public TestGame() {
        EngineHost.Reset();
        Directory.CreateDirectory(_dataPath);
        EngineHost.PersistentDataPath = _dataPath;
        // A fixed seed makes random choices repeat from run to run.
        UnityEngine.Random.InitState(1);
        // Every test starts in French, which the menu and translation tests rely on.
        SL.SetLanguage("fr");
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.SceneExists = Scenes.Exists;
        // Captured messages fill Log, which the analytics asserts search.
        Application.logMessageReceived += OnLog;
    }

    public void Dispose() {
        Application.logMessageReceived -= OnLog;
        EngineHost.Reset();
        Directory.Delete(_dataPath, true);
    }

    void OnLog(string condition, string stackTrace, LogType type) {
        Log.Add(condition);
    }

    public string Scene {
        get { return SceneManager.GetActiveScene().name; }
    }

    public void Start(string sceneName) {
        EngineHost.LoadScene(sceneName);
    }

    public void Do(params string[] commands) {
        foreach (var command in commands) {
            Commands.Execute(command);
        }
    }

    public void Run(float seconds) {
        EngineHost.Run(seconds);
    }

    public GameObject Find(string name) {
        return Commands.FindObject(name);
    }
}
