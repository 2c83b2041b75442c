using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The profile screen over the map, with its nickname field, and the rate prompt that the level's
/// win screen opens by name. The saver's player gets a new player's data, put back afterwards.
/// </summary>
public class ProfileAndRateUsTests : IDisposable
{
    private readonly IDisposable _player;
    private readonly (string, string, string) _scenesAndUrl;

    public ProfileAndRateUsTests()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        _scenesAndUrl = (LoaderContext.LoadScene, SceneManager.LastRequested, Application.LastOpenedURL);
        _player = LoadedGame.NewPlayer();
    }

    public void Dispose()
    {
        _player.Dispose();
        (LoaderContext.LoadScene, SceneManager.LastRequested, Application.LastOpenedURL) = _scenesAndUrl;
    }

    private static void Press(ScreenManager manager, string button)
    {
        manager.transform.Find(button).GetComponent<Button>().Press();
    }

    [Fact]
    public void ProfileKeepsTheNicknameOrPlayerAndOnlyBtnRateRatesAndOpensTheStore()
    {
        var manager = new GameObject("menu").AddComponent<ScreenManager>();
        manager.StartScreen = "map";
        Screen<GuiScreen>(manager, "map", true);
        var profile = Screen<ProfileWnd>(manager, "profile");
        var nickname = Add<InputField>(profile, "edit_nickname");
        Btn(profile, "btn_fb_login").gameObject.AddComponent<Animatroller>();
        Btn(profile, "btn_close", "_back_");
        var rate = Screen<RateUsWnd>(manager, "rate");
        Btn(rate, "btn_rate");
        Btn(rate, "btn_close");
        EngineLoop.Step();

        // The player clears the nickname and closes, then types one.
        manager.SwitchScreen("profile");
        nickname.text = string.Empty;
        Press(manager, "profile/btn_close");
        Assert.Equal("player", DataStorage.Player.Name);
        manager.SwitchScreen("profile");
        nickname.text = "Ann";
        Press(manager, "profile/btn_close");
        Assert.Equal("Ann", DataStorage.Player.Name);

        // The other button leaves for the menu through the loading scene, without rating.
        SceneManager.LastRequested = null;
        Application.LastOpenedURL = null;
        manager.SwitchScreen("rate");
        Press(manager, "rate/btn_close");
        Assert.Equal(("loading", "menu"), (SceneManager.LastRequested, LoaderContext.LoadScene));
        Assert.False(DataStorage.Player.Rated);
        Assert.Null(Application.LastOpenedURL);

        SceneManager.LastRequested = null;
        LoaderContext.LoadScene = null;
        manager.SwitchScreen("rate");
        Press(manager, "rate/btn_rate");
        Assert.Equal("https://play.google.com/store/apps/details?id=" + Application.identifier, Application.LastOpenedURL);
        Assert.Equal(("loading", "menu"), (SceneManager.LastRequested, LoaderContext.LoadScene));
        var saved = EconomyTests.Saved();
        Assert.True(saved.Rated);
        Assert.Equal("Ann", saved.Name);
        Assert.Empty(EngineLoop.Errors);
    }
}
