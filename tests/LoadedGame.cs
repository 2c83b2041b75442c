using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// DataStorage loads once per process: the first call runs the host's loading scene on the frame
/// loop until it asks for a scene and keeps what that run gave; later calls find the tables loaded.
/// </summary>
internal static class LoadedGame
{
    private static readonly FieldInfo PlayerField = typeof(DataStorage).GetField("_player", BindingFlags.NonPublic | BindingFlags.Static);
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

    /// <summary>
    /// The loaded player starts over as a new player, still the one the saver saves; disposing the
    /// result puts the old data back.
    /// </summary>
    public static IDisposable NewPlayer()
    {
        EnsureLoaded();
        var player = (Player) PlayerField.GetValue(null);
        var kept = player.Data;
        player.Data = new DbPlayer();
        player.Data.NewPlayer();
        return new PutBack(() => player.Data = kept);
    }

    private sealed class PutBack : IDisposable
    {
        private readonly Action _undo;

        public PutBack(Action undo)
        {
            _undo = undo;
        }

        public void Dispose()
        {
            _undo();
        }
    }
}
