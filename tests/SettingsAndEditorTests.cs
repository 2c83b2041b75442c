using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

public class SettingsAndEditorTests
{
    private static void Press(Component screen, string button)
    {
        screen.transform.Find(button).GetComponent<Button>().Press();
    }

    [Fact]
    public void LanguageAndSoundChosenInTheWindowsAreSavedAndComeBackWithTheNextLoad()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        // Options set up as DataStorage.Load sets them, under this test's own key; put back below.
        var loaded = DataStorage.Options;
        var options = new Options();
        new Saver(false, "settings_test").AddWanter(options);
        DataStorage.Options = options;
        AudioManager.Instance.SetOptions(options);
        try
        {
            // The menu scene's settings window and the language window over it, with the Russian
            // button's label localized.
            var manager = new GameObject("menu").AddComponent<ScreenManager>();
            manager.StartScreen = "settings";
            var settings = Add<SettingsWnd>(manager, "settings");
            var txtLang = Add<Text>(settings, "txt_lang");
            Add<Image>(settings, "ico_flag");
            Add<Button>(settings, "btn_sound").gameObject.AddComponent<ExToggle>();
            Add<Button>(settings, "btn_music").gameObject.AddComponent<ExToggle>();
            foreach (var name in new[] { "btn_fb_login", "btn_fb_logout", "btn_restore purchases", "btn_close" })
                Add<Button>(settings, name);
            var lang = Add<LangWnd>(manager, "lang");
            Add<ScrollRect>(lang, "scroller");
            var label = Add<Text>(Add<Button>(lang, "btn_ru"), "label");
            label.gameObject.AddComponent<Localized>().Key = "Russian";
            EngineLoop.Step();

            Press(settings, "btn_sound");
            Assert.False(AudioManager.Instance.IsSoundOn());
            manager.SwitchScreen("lang");
            Press(lang, "btn_ru");
            EngineLoop.Step();
            Assert.Equal("Русский", txtLang.text);
            Assert.Equal("Русский", label.text);
            // Closing the settings saves.
            Press(settings, "btn_close");

            // The next start: a new Lang in English, then the options read back from the save.
            new Lang().Load();
            EngineLoop.Step();
            Assert.Equal("Russian", label.text);
            var again = new Options();
            new Saver(false, "settings_test").AddWanter(again);
            EngineLoop.Step();
            Assert.Equal(SystemLanguage.Russian, again.CurLang);
            Assert.Equal(SystemLanguage.Russian, Lang.Instance.CurLang);
            Assert.Equal("Русский", label.text);
            Assert.False(again.Sound);
            Assert.True(again.Music);
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            DataStorage.Options = loaded;
            AudioManager.Instance.SetOptions(loaded);
            Lang.Instance.SetLang(loaded.CurLang);
        }
    }

    [Fact]
    public void TheBugReportHandsTheMailAppTheProgressAndLanguage()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        var progress = DataStorage.Player.Progress;
        var kept = (progress.LevelId, progress.Stage);
        (progress.LevelId, progress.Stage) = (12, 3);
        try
        {
            var manager = new GameObject("menu").AddComponent<ScreenManager>();
            manager.StartScreen = "bug_report";
            var wnd = Add<BugReportWnd>(manager, "bug_report");
            Add<Button>(wnd, "btn_report");
            EngineLoop.Step();

            Press(wnd, "btn_report");
            var url = Application.LastOpenedURL;
            Assert.StartsWith("mailto:support@studio.example?subject=MagicBookBugReport&body=", url);
            Assert.Contains("\nProgress=12.3\n", url);
            Assert.Contains("\nLang: " + Lang.Instance.CurLang + "\n", url);
        }
        finally
        {
            (progress.LevelId, progress.Stage) = kept;
        }
    }

    [Fact]
    public void ALevelSavedInTheEditorLoadsBackEqualAndNothingIsWrittenOutsideIt()
    {
        var dataPath = Application.dataPath;
        var level = M3Level.Load(0, 3);
        level.Moves = 7;
        level.IsTutorial = true;
        level.Chips[5].Type = M3ChipType.Stone;
        level.Tasks[1].Value = 4;
        try
        {
            // The editor's Assets folder, where Resources are read from, is a temporary one.
            Application.dataPath = Sandbox.Reset();
            level.Save(0, 3);
            level.SaveChallenge(2, 4);
            Assert.False(Directory.Exists(Path.Combine(Application.dataPath, "Resources")));

            Application.isEditor = true;
            level.Save(0, 3);
            level.SaveChallenge(2, 4);
            Assert.Equal(JsonUtility.ToJson(level), JsonUtility.ToJson(M3Level.Load(0, 3)));
            Assert.Equal(JsonUtility.ToJson(level), JsonUtility.ToJson(M3Level.LoadChallenge(2, 4)));
        }
        finally
        {
            Application.isEditor = false;
            Application.dataPath = dataPath;
        }
    }

    [Fact]
    public void TheStartSchedulesTheRemindersThroughTheNotificationService()
    {
        // The loading run's new player has full hearts: no hearts reminder, the daily one and three
        // back-to-play ones, in the player's language.
        LoadedGame.EnsureLoaded();
        var scheduled = NotificationManager.Scheduled;
        Assert.DoesNotContain(scheduled, n => n.Id == (int) LocalNotifType.Hearts);
        Assert.Equal(Lang.Get("push_daily_reward_0"), scheduled.Single(n => n.Id == (int) LocalNotifType.Day).Message);
        Assert.Equal(3, scheduled.Count(n => n.Id == (int) LocalNotifType.Other && n.Delay.TotalHours > 12));
    }
}
