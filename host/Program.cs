using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part for the loading scene, steps frames until the game asks for the
/// next scene, then prints what loaded.
/// </summary>
internal static class Program
{
    private static int Main()
    {
        LoadingScene.Create();
        // A frame takes its time, as in Unity, so the server's answers come while the scene loads.
        if (!EngineLoop.RunUntil(() => { Thread.Sleep(16); return SceneManager.LastRequested != null; }, 60 * 60))
        {
            Console.WriteLine("The loading scene asked for no scene; it shows: " + ScreenManager.CurManager.CurScreen.name);
            return 1;
        }
        // The app goes to the background as it ends, as on a phone, and the game saves then.
        EngineLoop.ApplicationPause(true);

        Console.WriteLine("resources: " + DataStorage.Resources.Count);
        Console.WriteLine("characters: " + DataStorage.Personages.Count);
        Console.WriteLine("bank items: " + DataStorage.Bank.Items.Count);
        Console.WriteLine("drop tables: " + DataStorage.DropTables.Count);
        Console.WriteLine("daily items: " + DataStorage.Daily.Items.Count);
        Console.WriteLine("player created: " + DateTimeOffset.FromUnixTimeSeconds(DataStorage.Player.CreateTime).UtcDateTime.ToString("u"));
        Console.WriteLine("hearts: " + DataStorage.Player.Hearts);
        Console.WriteLine("crystals: " + DataStorage.Player.Crystals);
        Console.WriteLine("progress: " + LoaderContext.PlayerProgress);
        Console.WriteLine("available parts: " + string.Join(", ", LoaderContext.AvailableParts));
        Console.WriteLine("sale events: " + GameEventsManager.Instance.GetEvents().Count);
        Console.WriteLine("scene: " + SceneManager.LastRequested);
        return EngineLoop.Errors.Count == 0 ? 0 : 1;
    }
}
