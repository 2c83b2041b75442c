/*
 * Runs the game's network code against a local TestServer: analytics events that stay queued on
 * disk while the server is stopped and drain once it runs, sale events loaded once with ended
 * shown marks dropped, a friend's level read back after set_user, and the difficulty group taken
 * from app data. Each test first calls Sandbox.Reset and then polls with TestServer.Until for
 * results that arrive later. Three of the tests put back the flag or player field they change in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetTests
{
    [Fact]
    public void AnalyticsQueueStaysWholeWhileTheServerIsDownThenDrainsToIt()
    {
        Sandbox.Reset();
        // A request that an earlier test's scene dropped unanswered no longer holds the queue.
        AnalyticStorage.OnResult();
        // Kept so the finally block can start the loading scene again with the build flag this
        // test found.
        bool publish = LoaderContext.IsPublishBuild;
        // Sets LoaderContext.IsPublishBuild to true for the sends below.
        StartLoadingScene(true);
        var errors = new StringWriter();
        var stderr = Console.Error;
        // Standard error is captured so the test can wait for the "set_analytics failed" message
        // instead of sleeping.
        Console.SetError(errors);
        try
        {
            string a = "{\"event_name\":\"a\"}", b = "{\"event_name\":\"b\"}";
            // Sandbox.Reset pointed persistentDataPath at a new folder, so this queue file starts
            // fresh for this test.
            string queue = Application.persistentDataPath + "/" + Application.identifier + ".astorage";
            using (var down = new TestServer())
            {
                // With the server stopped, the Send below must fail and leave both events queued.
                down.Stop();
                AnalyticStorage.Add(a);
                AnalyticStorage.Add(b);
                AnalyticStorage.Send();
                Assert.True(TestServer.Until(() => errors.ToString().Contains("set_analytics failed")));
                Assert.False(AnalyticStorage.IsEmpty());
                // The last two lines of the queue file are the two events, in the order they were
                // added.
                Assert.Equal(new[] { a, b }, File.ReadAllLines(queue).TakeLast(2));
            }

            using (var server = new TestServer())
            {
                // The same queue is sent again, now with a server running; the wait ends only when
                // the queue reports empty.
                AnalyticStorage.Send();
                Assert.True(TestServer.Until(AnalyticStorage.IsEmpty));
                Assert.Equal(new[] { a, b }, File.ReadAllLines(Path.Combine(server.DataDir, "analytics.log")).TakeLast(2));
                // The queue file still exists after draining, but it has no lines.
                Assert.Empty(File.ReadAllLines(queue));
            }
        }
        finally
        {
            Console.SetError(stderr);
            StartLoadingScene(publish);
        }
    }

    [Fact]
    public void GameEventsManagerKeepsTheServersSalesOnceAndThePlayerForgetsEndedOnes()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        var player = DataStorage.Player;
        // This event is not among the server's; once marked shown, the next Load should drop its
        // mark.
        var ended = new DbEvent { Type = GameEventType.Sale, EndTime = 1 };
        using (new TestServer())
        {
            var events = new GameObject().AddComponent<GameEventsManager>();
            events.Load();
            Assert.True(TestServer.Until(() => events.GetEvents().Count == 3 && events.GetEvents().All(x => x.Icon != null)));
            Assert.Equal(new[] { Things.Crystals, Things.Hearts, Things.ManaPotions }, events.GetEvents().Select(x => x.Item));
            // The mana sale has ended: the nearest valid one is the crystal sale.
            Assert.Equal(Things.Crystals, events.GetNearest().Item);

            player.MarkEventShowed(ended);
            player.MarkEventShowed(events.GetNearest());
            events.Load();
            // Reloading must not add the server's three events a second time, and it keeps the
            // mark on the nearest sale.
            Assert.True(TestServer.Until(() => !player.IsEventShowed(ended)));
            Assert.True(player.IsEventShowed(events.GetNearest()));
            Assert.Equal(3, events.GetEvents().Count);
        }
    }

    [Fact]
    public void SetUserThenAFriendsListGetsThatPlayersLevelBack()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        var player = DataStorage.Player;
        string vid = player.Vid;
        try
        {
            using (new TestServer())
            {
                // The player's results are stored on the server under the id "friend".
                player.Vid = "friend";
                var set = new SetUserCmd();
                set.DoIt();
                Assert.True(TestServer.Until(() => set.Success));

                player.Vid = "me";
                FacebookData.LoadUserInfo("friend", null);
                new FacebookUserData("me", null).LoadFriendsList();
                // The friend's Progress comes back equal to the number of results this player
                // sent.
                Assert.True(TestServer.Until(() => FacebookData.GetUserInfo("friend").Progress == player.Results.Count));
            }
        }
        finally
        {
            player.Vid = vid;
        }
    }

    [Fact]
    public void AppDataPutsThePlayerInTheServersDifficultyGroup()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        var player = DataStorage.Player;
        int kept = player.AB_Difficulty;
        // Starting from zero means the wait below only passes once the server's group has been
        // applied.
        player.AB_Difficulty = 0;
        try
        {
            using (new TestServer())
            {
                new GetAppDataCmd().DoIt();
                // A device new to the server gets the first group of its data.
                Assert.True(TestServer.Until(() => player.AB_Difficulty == 1));
            }
        }
        finally
        {
            player.AB_Difficulty = kept;
            DataStorage.ReloadMissions();
        }
    }

    /// <summary>The loading scene's serialized flag sets LoaderContext.IsPublishBuild at its start.</summary>
    private static void StartLoadingScene(bool publish)
    {
        var loading = new GameObject("loading").AddComponent<LoaderContext>();
        JsonUtility.FromJsonOverwrite("{\"_isPublishBuild\":" + (publish ? "true" : "false") + "}", loading);
        // This first step runs the context's start, which reads the flag; the second step lets the
        // queued Destroy take effect.
        EngineLoop.Step();
        UnityEngine.Object.Destroy(loading.gameObject);
        EngineLoop.Step();
    }
}
