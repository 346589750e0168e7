using System;
using System.IO;
using UnityEngine;

// The start's scene in a fresh data folder, stepped in simulated time.
public static class TestGame
{
    public static void NewScene()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Reload();
    }

    // A new scene on the same data folder: the game started again.
    public static void Reload()
    {
        EngineLoop.Reset();
        Scene.Build();
        GameManager.Instance.random = new System.Random(1);
        Run(0.5f);
    }

    public static void Run(float seconds, float dt = 0.1f)
    {
        for (float t = 0; t < seconds; t += dt)
        {
            EngineLoop.Frame(dt);
        }
    }

    // The title's start leads here once the login is done and the phone number kept.
    public static GameData NewGame()
    {
        NewScene();
        GameSaveLoad.User = "13800000000";
        GameManager.Instance.StartGame();
        Run(2f);
        return GameManager.Instance.game;
    }
}
