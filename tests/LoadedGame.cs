using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// DataStorage loads once per process: the first call runs the host's loading scene on the frame
/// loop until it asks for a scene and keeps what that run gave; later calls find the tables loaded.
/// </summary>
internal static class LoadedGame
{
    private static bool _ran;

    /// <summary>The scene the loading scene asked for; null when it asked for none.</summary>
    public static string RequestedScene { get; private set; }

    /// <summary>What the loading run wrote to the error log: script exceptions and logged errors.</summary>
    public static string ErrorLog { get; private set; }

    public static void EnsureLoaded()
    {
        if (_ran)
            return;
        _ran = true;
        Sandbox.Reset();
        SceneManager.LastRequested = null;
        var stderr = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            // The start's server commands go to the test's own server, through the setting.
            using (new TestServer())
            {
                LoadingScene.Create();
                EngineLoop.RunUntil(() => SceneManager.LastRequested != null, 60 * 60);
            }
        }
        finally
        {
            Console.SetError(stderr);
        }
        RequestedScene = SceneManager.LastRequested;
        ErrorLog = log.ToString();
    }
}
