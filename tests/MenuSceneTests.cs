using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The menu scene: MenuContext with its start menu, map and level_info screens, the book with the
/// parts Book and BookView take (bones, masks, a page sound, the open clip that calls the book's
/// event at its end, the next-page clip, the page arrows, the mission point prefab), and a loader
/// whose title page and next page (a debug prefab) hold 30 mission points each. A new player plays
/// it; the player, the build flag, MenuContext.IsFirst and the loader's progress counts are put
/// back afterwards.
/// </summary>
public class MenuSceneTests : IDisposable
{
    private static readonly PropertyInfo PublishBuild = typeof(LoaderContext).GetProperty(nameof(LoaderContext.IsPublishBuild));
    private static readonly string[] DebugButtons = { "reset", "complete", "cache", "challenge", "parts", "pers" };
    private readonly IDisposable _player;
    private readonly bool _publish;
    private readonly bool _isFirst;
    private readonly List<int> _parts;
    private readonly int _progress;

    public MenuSceneTests()
    {
        LoadedGame.EnsureLoaded();
        _publish = LoaderContext.IsPublishBuild;
        _isFirst = MenuContext.IsFirst;
        _parts = new List<int>(LoaderContext.AvailableParts);
        _progress = LoaderContext.PlayerProgress;
        Sandbox.Reset();
        _player = LoadedGame.NewPlayer();
        // The game's first menu of this run.
        MenuContext.IsFirst = true;
    }

    public void Dispose()
    {
        _player.Dispose();
        PublishBuild.SetValue(null, _publish);
        MenuContext.IsFirst = _isFirst;
        LoaderContext.AvailableParts.Clear();
        LoaderContext.AvailableParts.AddRange(_parts);
        LoaderContext.PlayerProgress = _progress;
    }

    private static MenuContext Scene()
    {
        Sandbox.Reset();
        // Prefabs are not awake, as in the scene's prefab references.
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        // The title page and, as the debug prefab the bundle table's page_1 names, the next page.
        var pages = new[] { "page_0", "page_1" }.Select(x => Add<Page>(prefabs.transform, x)).ToList();
        foreach (var page in pages)
        {
            var points = Add<Transform>(page, "points");
            for (var i = 0; i < 30; i++)
                Add<Transform>(points, "point" + i.ToString("00"));
        }
        var loader = new GameObject("DataLoader").AddComponent<DataLoader>();
        Set(loader, "_firstPage", pages[0]);
        Set(loader, "_prefabs", new List<GameObject> { pages[1].gameObject });

        var point = Add<MissionPointItem>(prefabs.transform, "level_point");
        foreach (var name in new[] { "complete", "current", "challenge", "star0", "star1", "star2" })
            Set(point, "_" + name, Add<Transform>(point, name).gameObject);
        Set(point, "_number", Add<TextMeshPro>(point, "number"));
        Set(point, "_friend", Add<SpriteRenderer>(point, "friend"));

        var bookObject = new GameObject("book");
        bookObject.SetActive(false);
        var book = bookObject.AddComponent<Book>();
        book.anim = bookObject.AddComponent<Animation>();
        var open = new AnimationClip { length = 2f };
        open.AddEvent(new AnimationEvent { time = 2f, functionName = "OnFinishPlayOpen" });
        book.anim.AddClip(open, "book_doOpen");
        book.anim.AddClip(new AnimationClip { length = 1f }, "nextPage");
        bookObject.AddComponent<BookAnimationEvents>();
        bookObject.AddComponent<AudioSource>();
        book.flipPages = new[] { new AudioClip() };
        book.rootBones = new[] { Add<Transform>(book, "bone0"), Add<Transform>(book, "bone1"), Add<Transform>(book, "bone2") };
        book.masks = new List<GameObject> { Add<Transform>(book, "mask0").gameObject, Add<Transform>(book, "mask1").gameObject };
        var view = bookObject.AddComponent<BookView>();
        Set(view, "_pointGui", point);
        Set(view, "_btnPrev", Add<BookArrow>(book, "btn_prev"));
        Set(view, "_btnNext", Add<BookArrow>(book, "btn_next"));

        var root = new GameObject("menu");
        root.SetActive(false);
        Add<AudioSource>(root.transform, "music");
        var menu = root.AddComponent<MenuContext>();
        menu.StartScreen = "start";
        Set(menu, "_book", view);
        var start = Screen<StartMenuWnd>(menu, "start", true);
        Btn(start, "btn_play", "map");
        foreach (var name in DebugButtons)
            Btn(start, "btn_debug_" + name);
        foreach (var name in new[] { "complete", "version", "challenge", "pers" })
            Add<Text>(start, "txt_debug_" + name);
        var map = Screen<MapWnd>(menu, "map", true);
        Btn(map, "btn_friends");
        Btn(map, "btn_special_offer");
        Btn(map, "btn_key");
        Add<Text>(map, "txt_special_offer_timer").gameObject.AddComponent<TimerText>();
        Screen<GuiScreen>(menu, "level_info");
        bookObject.SetActive(true);
        root.SetActive(true);
        EngineLoop.Step();
        return menu;
    }


    private static GameObject Child(Component owner, string path)
    {
        return owner.transform.Find(path).gameObject;
    }

    /// <summary>
    /// The results a saved game holds: missions 1 to last scored with three stars.
    /// </summary>
    private static void Score(int last)
    {
        for (var i = DataStorage.Player.Results.Count; i <= last; i++)
            DataStorage.Player.Results.Add(new MissionResult { BestScores = 1800, Stars = 3 });
    }

    private static MissionPointItem Mission(int number)
    {
        return MenuContext.Book.GetPage().points[number - 1].GetComponentInChildren<MissionPointItem>();
    }

    /// <summary>
    /// The menu as a level goes back to it: the map, with the book opened at once.
    /// </summary>
    private static bool NextPageArrowOnReturn()
    {
        var menu = Scene();
        Assert.True(EngineLoop.RunUntil(() => MenuContext.Book.IsOpen, 10));
        EngineLoop.Step();
        Assert.Equal("map", menu.CurScreen.name);
        Assert.Empty(EngineLoop.Errors);
        return Child(MenuContext.Book, "btn_next").activeSelf;
    }

    [Fact]
    public void PlayOpensTheBookOnTheMapWhereOnlyPlayableMissionsOpenAndTheNextPageWaitsForThePagesLastMission()
    {
        // Missions 1 to 28 scored and the book left at page 0: 29 is current, 30 is locked.
        Score(28);
        PublishBuild.SetValue(null, true);
        var menu = Scene();
        Assert.Equal("start", menu.CurScreen.name);
        Child(menu, "start/btn_play").GetComponent<Button>().Press();
        Assert.Equal("map", menu.CurScreen.name);
        Assert.True(EngineLoop.RunUntil(() => MenuContext.Book.IsOpen && Mission(1) != null, 300));
        EngineLoop.Step();

        Mission(29).Click();
        Assert.Equal(("level_info", 29), (menu.CurScreen.name, menu.CurScreen.ShowParam));
        menu.MoveScreenBack();
        Mission(30).Click();
        Assert.Equal("map", menu.CurScreen.name);
        Assert.Empty(EngineLoop.Errors);

        // Back from level 29 the next-page arrow still waits; back from level 30 it shows.
        Score(29);
        Assert.False(NextPageArrowOnReturn());
        Score(30);
        Assert.True(NextPageArrowOnReturn());
    }

    [Fact]
    public void TurningThePageForwardShowsTheNextPagesMissionsOnTheBooksCurrentPage()
    {
        // The first page's last mission is scored, so the next-page arrow shows on the map.
        Score(30);
        var menu = Scene();
        Child(menu, "start/btn_play").GetComponent<Button>().Press();
        Assert.True(EngineLoop.RunUntil(() => MenuContext.Book.IsStatic && Child(MenuContext.Book, "btn_next").activeSelf, 300));

        Child(MenuContext.Book, "btn_next").GetComponent<BookArrow>().Click();
        Assert.False(MenuContext.Book.IsStatic);
        Assert.True(EngineLoop.RunUntil(() => MenuContext.Book.IsStatic, 300));

        // The turned-away page is destroyed; the page given is the one shown, with missions 31 on.
        Assert.True(MenuContext.Book.GetPage() != null);
        Assert.Equal("31", Child(Mission(1), "number").GetComponent<TextMeshPro>().text);
    }

    [Fact]
    public void ADevBuildsStartMenuScoresThePageGivesResourcesAndACharacterAndAPublishBuildHidesItsButtons()
    {
        PublishBuild.SetValue(null, false);
        var menu = Scene();
        Assert.All(DebugButtons, x => Assert.True(Child(menu, "start/btn_debug_" + x).activeSelf));

        Child(menu, "start/btn_debug_complete").GetComponent<Button>().Press();
        var results = DataStorage.Player.Results;
        Assert.Equal(31, results.Count);
        Assert.All(results.Skip(1), x => Assert.Equal(3, x.Stars));
        Assert.Equal("30 (60)", Child(menu, "start/txt_debug_complete").GetComponent<Text>().text);

        var before = DataStorage.Resources.Keys.ToDictionary(x => x, x => DataStorage.Player.GetRes(x).Count);
        Child(menu, "start/btn_debug_parts").GetComponent<Button>().Press();
        Assert.All(before, x => Assert.Equal(x.Value + 500, DataStorage.Player.GetRes(x.Key).Count));

        // The player has Fireball: Bigfoot comes, and Troll is the next to get.
        Child(menu, "start/btn_debug_pers").GetComponent<Button>().Press();
        Assert.True(DataStorage.Player.HavePers(2));
        Assert.False(DataStorage.Player.HavePers(3));
        Assert.Equal("get Troll", Child(menu, "start/txt_debug_pers").GetComponent<Text>().text);
        Assert.Empty(EngineLoop.Errors);

        // The next menu in a publish build.
        PublishBuild.SetValue(null, true);
        menu = Scene();
        Assert.All(DebugButtons, x => Assert.False(Child(menu, "start/btn_debug_" + x).activeSelf));
        Assert.Empty(EngineLoop.Errors);
    }
}
