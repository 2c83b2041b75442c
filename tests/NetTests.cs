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
        bool publish = LoaderContext.IsPublishBuild;
        StartLoadingScene(true);
        var errors = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(errors);
        try
        {
            string a = "{\"event_name\":\"a\"}", b = "{\"event_name\":\"b\"}";
            string queue = Application.persistentDataPath + "/" + Application.identifier + ".astorage";
            using (var down = new TestServer())
            {
                down.Stop();
                AnalyticStorage.Add(a);
                AnalyticStorage.Add(b);
                AnalyticStorage.Send();
                Assert.True(TestServer.Until(() => errors.ToString().Contains("set_analytics failed")));
                Assert.False(AnalyticStorage.IsEmpty());
                Assert.Equal(new[] { a, b }, File.ReadAllLines(queue).TakeLast(2));
            }

            using (var server = new TestServer())
            {
                AnalyticStorage.Send();
                Assert.True(TestServer.Until(AnalyticStorage.IsEmpty));
                Assert.Equal(new[] { a, b }, File.ReadAllLines(Path.Combine(server.DataDir, "analytics.log")).TakeLast(2));
                Assert.Empty(File.ReadAllLines(queue));
            }
        }
        finally
        {
            Console.SetError(stderr);
            StartLoadingScene(publish);
        }
    }

    /// <summary>The loading scene's serialized flag sets LoaderContext.IsPublishBuild at its start.</summary>
    private static void StartLoadingScene(bool publish)
    {
        var loading = new GameObject("loading").AddComponent<LoaderContext>();
        JsonUtility.FromJsonOverwrite("{\"_isPublishBuild\":" + (publish ? "true" : "false") + "}", loading);
        EngineLoop.Step();
        UnityEngine.Object.Destroy(loading.gameObject);
        EngineLoop.Step();
    }
}
