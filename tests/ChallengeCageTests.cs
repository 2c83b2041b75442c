using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The challenge scene as it loads: ChallengeContext with the challenge map (MapWnd named
/// "challenge", its key button and the key_open fx), message and pers; its ChallengeView takes the
/// first challenge page from the loader, and the cage comes with that page. The saver's player gets
/// a new player's data, put back afterwards.
/// </summary>
public class ChallengeCageTests : IDisposable
{
    private readonly IDisposable _player;
    private readonly int _challengeIdx;
    private readonly int _levelId;

    public ChallengeCageTests()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        _player = LoadedGame.NewPlayer();
        // A player who reaches a challenge has seen the tutorials that the map's checks would start.
        DataStorage.Player.DopTutor = -1;
        _challengeIdx = ChallengeContext.ChallengeIdx;
        _levelId = GameData.LevelId;
        ChallengeContext.ChallengeIdx = 0;
    }

    public void Dispose()
    {
        _player.Dispose();
        ChallengeContext.ChallengeIdx = _challengeIdx;
        GameData.LevelId = _levelId;
    }


    /// <summary>A part of a prefab: not in the scene, and not awake until cloned.</summary>
    private static T Part<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, true);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    private static ChallengeContext Scene()
    {
        // The first challenge page: the cage under its animated holder, with its arrow, mesh, fx, a
        // pivot and the place for the character. The page has no level points.
        var page = new GameObject("challenge_0", true).AddComponent<Page>();
        var cage = Part<CageView>(Part<Animator>(page, "cage_holder"), "cage");
        Part<MeshRenderer>(cage, "arrow");
        Set(cage, "_pivots", new[] { Part<Transform>(cage, "pivot") });
        Set(cage, "_persPlace", Part<Transform>(cage, "pers_place"));
        Set(cage, "_cageMesh", Part<MeshRenderer>(cage, "mesh").gameObject);
        Set(cage, "_fx", Part<Transform>(cage, "fx").gameObject);

        // The loader as the loading scene leaves it: its first characters and challenge page.
        var loader = new GameObject("DataLoader");
        loader.SetActive(false);
        var dataLoader = loader.AddComponent<DataLoader>();
        Set(dataLoader, "_firstPers", new GameObject("Fireball", true).AddComponent<PersView>());
        Set(dataLoader, "_secondPers", new GameObject("Bigfoot", true).AddComponent<PersView>());
        Set(dataLoader, "_firstChallenge", page);
        loader.SetActive(true);
        new GameObject("camera", typeof(Camera), typeof(ChallengeCamera));
        JsonUtility.FromJsonOverwrite("{\"_tutor\":-1}", new GameObject("tutorial").AddComponent<Tutorial>());

        var root = new GameObject("challenge", typeof(RectTransform));
        root.SetActive(false);
        Add<AudioSource>(root.transform, "music");
        var context = root.AddComponent<ChallengeContext>();
        Set(context, "_challenge", Add<ChallengeView>(context, "challenge_view"));
        context.StartScreen = "challenge";
        var map = Screen<MapWnd>(context, "challenge", true);
        Btn(map, "btn_friends");
        Btn(map, "btn_special_offer");
        Add<Text>(map, "txt_special_offer_timer").gameObject.AddComponent<TimerText>();
        Btn(map, "btn_key").gameObject.AddComponent<Animation>();
        var keyOpen = Add<OpenCageFx>(map, "key_open");
        Set(keyOpen, "_fxes", new[] { Add<RectTransform>(keyOpen, "fx") });
        var msg = Screen<MessageWnd>(context, "message");
        Add<Text>(msg, "txt_desc");
        foreach (var name in new[] { "btn_yes", "btn_no", "btn_ok" })
            Btn(msg, name).gameObject.AddComponent<Animatroller>();
        Screen<GuiScreen>(context, "pers");
        root.SetActive(true);
        EngineLoop.Step();
        return context;
    }

    [Fact]
    public void TheKeyOpensTheCageOnlyOnceTheLastLevelIsScoredAndGivesItsCharacter()
    {
        // Levels 1 to 4 won, the last one played but not won.
        var results = DataStorage.Player.GetChallegeResult(0).Results;
        for (var i = 1; i <= 5; i++)
            results.Add(new MissionResult { BestScores = i < 5 ? 100 : 0, Stars = i < 5 ? 1 : 0 });
        var context = Scene();
        var key = context.transform.Find("challenge/btn_key").GetComponent<Button>();

        key.Press();
        Assert.Equal("message", context.CurScreen.name);
        Assert.Equal("message_cage", context.CurScreen.ShowTag);
        EngineLoop.Run(6 * 60);
        Assert.Equal("message", context.CurScreen.name);
        Assert.False(DataStorage.Player.HavePers(2));

        // Once the last level is won, the cage opens and its character, Bigfoot, comes out.
        context.transform.Find("message/btn_ok").GetComponent<Button>().Press();
        results[5].BestScores = 100;
        key.Press();
        Assert.True(EngineLoop.RunUntil(() => context.CurScreen.name == "pers", 6 * 60));
        Assert.Equal(2, context.CurScreen.ShowParam);
        Assert.True(DataStorage.Player.HavePers(2));
        Assert.Empty(EngineLoop.Errors);
    }
}
