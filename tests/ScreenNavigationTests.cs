using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screen system as a scene holds it: a plain ScreenManager (each of the five contexts needs
/// DataStorage loaded, or starts the data load) with the game's screens under it: plain GuiScreens
/// for map and shop, whose classes need prefab children, and the real MessageWnd, LoadBundleWnd and
/// ExitWnd with the children they read.
/// </summary>
public class ScreenNavigationTests
{
    internal static T Add<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    internal static T Screen<T>(Component parent, string name, bool isBase = false) where T : GuiScreen
    {
        var wnd = Add<T>(parent, name);
        JsonUtility.FromJsonOverwrite("{\"_isBase\":" + (isBase ? "true" : "false") + "}", wnd);
        return wnd;
    }

    /// <summary>
    /// A serialized field of a scene object, set as the scene sets it.
    /// </summary>
    internal static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    internal static Button Btn(Component owner, string name, string action = null)
    {
        var btn = Add<Button>(owner, name);
        if (action != null)
            btn.gameObject.AddComponent<ClickAction>().Action = action;
        return btn;
    }

    private static T Scene<T>() where T : ScreenManager
    {
        Sandbox.Reset();
        // The scene's objects are all there when its context wakes.
        var root = new GameObject("menu");
        root.SetActive(false);
        Add<AudioSource>(root.transform, "music");
        var manager = root.AddComponent<T>();
        manager.StartScreen = "map";
        Screen<GuiScreen>(manager, "map", true);
        Screen<GuiScreen>(manager, "shop", true);
        var msg = Screen<MessageWnd>(manager, "message");
        Add<Text>(msg, "txt_desc");
        Btn(msg, "btn_yes", "shop").gameObject.AddComponent<Animatroller>();
        Btn(msg, "btn_no").gameObject.AddComponent<Animatroller>();
        Btn(msg, "btn_ok").gameObject.AddComponent<Animatroller>();
        var load = Screen<LoadBundleWnd>(manager, "load_bundle");
        Add<Image>(load, "pr_download").rectTransform.sizeDelta = new Vector2(400f, 10f);
        Add<Image>(load, "black");
        var exit = Screen<ExitWnd>(manager, "exit");
        var lose = Screen<GuiScreen>(exit, "node_lose");
        Btn(lose, "btn_close", "_back_");
        Btn(lose, "btn_exit");
        Btn(Screen<GuiScreen>(exit, "node_tips"), "btn_close", "_back_");
        root.SetActive(true);
        EngineLoop.Step();
        return manager;
    }

    private static GameObject Child(ScreenManager manager, string path)
    {
        return manager.transform.Find(path).gameObject;
    }

    [Fact]
    public void ScreensOpenByNameFromTheStartScreenAndButtonsNavigate()
    {
        var manager = Scene<ScreenManager>();
        var map = manager.GetScreen("map");
        var msg = manager.GetScreen("message");
        Assert.True(map.Visible);
        Assert.False(msg.Visible);

        // Start loads every screen, as TutorStory sets one up before showing it.
        ((LoadBundleWnd)manager.GetScreen("load_bundle")).SetProgress(0.25f);
        Assert.Equal(100f, Child(manager, "load_bundle/pr_download").GetComponent<RectTransform>().sizeDelta.x);

        // CageView's call: the popup opens over the base screen, which stays visible.
        map.SwitchScreen("message message_cage 4");
        Assert.Same(msg, manager.CurScreen);
        Assert.True(map.Visible);
        Assert.Equal("message_cage", Child(manager, "message/txt_desc").GetComponent<Text>().text);
        Assert.False(Child(manager, "message/btn_yes").activeSelf);
        Assert.True(Child(manager, "message/btn_ok").activeSelf);

        // MessageWnd goes back on btn_ok by its name.
        Child(manager, "message/btn_ok").GetComponent<Button>().Press();
        Assert.Same(map, manager.CurScreen);
        Assert.False(msg.Visible);

        // btn_yes's ClickAction switches to shop, a base screen: the old screens are hidden.
        manager.SwitchScreen("message message_cage 1");
        Child(manager, "message/btn_yes").GetComponent<Button>().Press();
        Assert.Same(manager.GetScreen("shop"), manager.CurScreen);
        Assert.True(manager.CurScreen.Visible);
        Assert.False(map.Visible);
        Assert.False(msg.Visible);
        manager.MoveScreenBack();
        Assert.Equal("shop", manager.CurScreen.name);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void NameTagParamGivesAnEmptyTagAndZeroWhereMissing()
    {
        var manager = Scene<ScreenManager>();
        var msg = manager.GetScreen("message");

        // MissionPointItem's "level_info  5" form: an empty tag between two spaces.
        manager.SwitchScreen("message  3");
        Assert.Equal(string.Empty, msg.ShowTag);
        Assert.Equal(3, msg.ShowParam);

        manager.SwitchScreen("message");
        Assert.Equal(string.Empty, msg.ShowTag);
        Assert.Equal(0, msg.ShowParam);
    }

    [Fact]
    public void MoveScreenBackReturnsAlongTheStack()
    {
        var manager = Scene<ScreenManager>();
        var msg = manager.GetScreen("message");
        var load = manager.GetScreen("load_bundle");
        var text = Child(manager, "message/txt_desc").GetComponent<Text>();
        manager.SwitchScreen("message message_cage 4");

        // DataLoader's pair: load_bundle over the current screen, then back.
        manager.SwitchScreen("load_bundle black");
        Assert.True(Child(manager, "load_bundle/black").activeSelf);
        Assert.True(msg.Visible);
        manager.MoveScreenBack(string.Empty);
        Assert.False(load.Visible);
        Assert.Same(msg, manager.CurScreen);

        // The named form closes screens until that one is on top, which shows again.
        manager.SwitchScreen("load_bundle ");
        Assert.False(Child(manager, "load_bundle/black").activeSelf);
        text.text = string.Empty;
        manager.MoveScreenBack("message");
        Assert.False(load.Visible);
        Assert.Same(msg, manager.CurScreen);
        Assert.Equal("message_cage", text.text);

        // The last screen stays.
        manager.MoveScreenBack();
        manager.MoveScreenBack();
        Assert.Equal("map", manager.CurScreen.name);
        Assert.True(manager.CurScreen.Visible);
        Assert.False(msg.Visible);
    }

    [Fact]
    public void NodesOpenFromTheirScreenAndPassTheirButtonsToIt()
    {
        var manager = Scene<ScreenManager>();
        var exit = manager.GetScreen("exit");
        var lose = exit.GetScreenNode("node_lose");
        var tips = exit.GetScreenNode("node_tips");
        manager.SwitchScreen("exit");

        // GameWnd's SwitchScreen("node_moves_ended"): the node goes over its screen.
        exit.SwitchScreen("node_lose");
        Assert.Same(lose, manager.CurScreen);
        Assert.True(exit.Visible);
        Child(manager, "exit/node_lose/btn_close").GetComponent<Button>().Press();
        Assert.Same(exit, manager.CurScreen);
        Assert.False(lose.Visible);

        // A node shown in its screen hides on "_back_"; the screen stays on top.
        exit.ShowNode("node_tips");
        Child(manager, "exit/node_tips/btn_close").GetComponent<Button>().Press();
        Assert.False(tips.Visible);
        Assert.Same(exit, manager.CurScreen);

        // A node's button without a ClickAction reaches its screen's OnBtnClick.
        Application.QuitRequested = false;
        exit.ShowNode("node_lose");
        Child(manager, "exit/node_lose/btn_exit").GetComponent<Button>().Press();
        Assert.True(Application.QuitRequested);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EscapeInTheMenuGoesBackFromAPopupAndDoesNothingWhileABundleLoads()
    {
        LoadedGame.EnsureLoaded();
        MenuContext.IsFirst = true;
        var manager = Scene<MenuContext>();
        manager.SwitchScreen("message message_cage 4");
        Escape();
        Assert.Equal("map", manager.CurScreen.name);

        manager.SwitchScreen("load_bundle");
        Escape();
        Assert.Equal("load_bundle", manager.CurScreen.name);
        Assert.True(manager.CurScreen.Visible);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// The phone's back key, pressed and released a frame each.
    /// </summary>
    private static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
        Input.ReleaseKey(KeyCode.Escape);
        EngineLoop.Step();
    }

    [Fact]
    public void UnknownNamesAndUntouchableObjectsChangeNothing()
    {
        var manager = Scene<ScreenManager>();
        manager.SwitchScreen("message message_cage 4");
        manager.SwitchScreen("nowhere 1");
        Assert.Equal("message", manager.CurScreen.name);

        var taps = 0;
        var collider = Add<ClickableCollider>(manager, "arrow");
        collider.clickAction += x => taps++;
        collider.Click();
        Assert.Equal(1, taps);
        try
        {
            // A tutorial allows only the names in ValidTouch.
            ScreenManager.ValidTouch = new List<string> { "btn_no" };
            Child(manager, "message/btn_ok").GetComponent<Button>().Press();
            collider.Click();
        }
        finally
        {
            ScreenManager.ValidTouch = null;
        }
        Assert.Equal("message", manager.CurScreen.name);
        Assert.Equal(1, taps);
        Assert.Empty(EngineLoop.Errors);
    }
}
