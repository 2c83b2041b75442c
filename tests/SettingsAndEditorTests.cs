using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
            const string head = "mailto:support@studio.example?subject=MagicBookBugReport&body=";
            Assert.StartsWith(head, url);
            // The body is escaped: the link holds no bare line break or space.
            Assert.DoesNotContain("\n", url);
            Assert.DoesNotContain(" ", url);
            var body = Uri.UnescapeDataString(url.Substring(head.Length));
            Assert.Contains("\nProgress=12.3\n", body);
            Assert.Contains("\nLang: " + Lang.Instance.CurLang + "\n", body);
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
    public void TheEditorsPlayTestPlaysItsLevelOnTheGameScreenAndComesBackToIt()
    {
        LoadedGame.EnsureLoaded();
        Match3Scene.Build(1);
        Application.isEditor = true;
        try
        {
            // The editor scene with the level screen.
            var context = EditorScene();
            var editor = EditorScreen(context);
            var game = Match3Scene.Screen(context);
            context.gameObject.SetActive(true);
            EngineLoop.Step();
            Assert.Same(editor, context.CurScreen);
            var level = editor.GetLevelId();

            Press(editor, "btn_play");
            Assert.Same(game, context.CurScreen);
            Assert.False(editor.Visible);
            var edited = editor.GetLevel();
            Assert.Equal((level, edited.Moves, edited.Star3), (GameData.LevelId, GameData.Level.Moves, GameData.Level.Star3));
            EngineLoop.Run(60);
            // The task slots cloned on load sit beside the first, in the level screen.
            Assert.Equal(3, game.GetComponentsInChildren<TaskItem>(true).Count(x => x.transform.parent == game.transform));

            Press(game, "btn_editor");
            Assert.Same(editor, context.CurScreen);
            Assert.True(editor.Visible);
            Assert.False(game.Visible);
            Assert.Equal(level, editor.GetLevelId());
            EngineLoop.Run(2);
            Assert.Empty(EngineLoop.Errors);
        }
        finally
        {
            Application.isEditor = false;
            Match3Scene.Leave();
        }
    }

    [Fact]
    public void TheBossEditorShownAgainForALevelWithFewerIterationsStartsAtItsFirstIteration()
    {
        LoadedGame.EnsureLoaded();
        Match3Scene.Build();
        var dataPath = Application.dataPath;
        Application.isEditor = true;
        try
        {
            // Chapter 0 in a temporary Assets folder: its first level has three iterations, its
            // second, the one the editor opens at start, has one.
            Application.dataPath = Application.persistentDataPath;
            var three = new M3Level();
            three.Iterations.Add(new M3Iteration());
            three.Iterations.Add(new M3Iteration());
            three.Save(0, 0);
            new M3Level().Save(0, 1);
            new GameObject("task_storage").AddComponent<Match3TaskStorage>();
            var context = EditorScene();
            var editor = EditorScreen(context);
            var boss = BossNode(editor);
            context.gameObject.SetActive(true);
            EngineLoop.Step();
            var levels = editor.GetComponentsInChildren<M3EditorLevelItem>();
            var tabs = boss.transform.Find("tabs");

            // The first level's boss on its last iteration; then the node closes and the second
            // level opens.
            levels[0].GetComponent<Button>().Press();
            Press(editor, "btn_boss");
            EngineLoop.Step();
            tabs.GetComponentsInChildren<M3EditorIterTab>()[2].GetComponent<Button>().Press();
            Assert.True(tabs.GetComponentsInChildren<M3EditorIterTab>()[2].IsOn);
            Press(boss, "btn_close");
            levels[1].GetComponent<Button>().Press();

            Press(editor, "btn_boss");
            EngineLoop.Step();
            Assert.Empty(EngineLoop.Errors);
            Assert.True(boss.Visible);
            Assert.True(Assert.Single(tabs.GetComponentsInChildren<M3EditorIterTab>()).IsOn);
        }
        finally
        {
            Application.isEditor = false;
            Application.dataPath = dataPath;
            Match3Scene.Leave();
        }
    }

    /// <summary>
    /// The editor scene, not yet active: its context with the hidden camera, starting at the editor
    /// screen.
    /// </summary>
    private static M3EditorContext EditorScene()
    {
        var root = new GameObject("m3editor");
        root.SetActive(false);
        var context = root.AddComponent<M3EditorContext>();
        Set(context, "_hiddenCamera", Add<HiddenCamera>(context, "hidden_camera"));
        context.StartScreen = "editor";
        return context;
    }

    /// <summary>
    /// M3EditorWnd with the children its OnLoad, first show and Update look up: its board view, the
    /// chapter list that opens the last level, the level list, the task, value and layer fields, the
    /// cell, chip and bonus palettes, and the iteration and bot nodes.
    /// </summary>
    private static match3.M3EditorWnd EditorScreen(ScreenManager manager)
    {
        var editor = Screen<match3.M3EditorWnd>(manager, "editor");
        Match3Scene.FieldView(editor);
        var chapters = Screen<M3EditorChaptersNode>(editor, "chapters");
        foreach (var name in new[] { "item", "item_challenge" })
        {
            var item = Add<Transform>(chapters, name);
            Add<Text>(item, "txt_num");
            Add<Toggle>(item, "toggle");
            item.gameObject.AddComponent<M3EditorChapterItem>();
        }
        Screen<M3EditorIterNode>(editor, "iterations");
        Screen<M3EditorBotNode>(editor, "bot");
        var sample = Add<Button>(editor, "sample");
        Add<Text>(sample, "Text");
        Add<Image>(sample, "sel");
        sample.gameObject.AddComponent<M3EditorLevelItem>();
        ItemProps(editor);
        foreach (var name in new[] { "task_item0", "task_item1", "task_item2" })
            Add<M3EditorTaskItem>(editor, name);
        foreach (var name in new[] { "task_value0", "task_value1", "task_value2", "edit_move", "star0", "star1", "star2", "edit_challenge" })
            Add<InputField>(editor, name);
        foreach (var name in new[] { "level_difficulty", "reward" })
            Add<Dropdown>(editor, name);
        foreach (var name in new[] { "num_book", "txt_desc", "txt_iteration_count" })
            Add<Text>(editor, name);
        Add<Button>(editor, "btn_tutorial").gameObject.AddComponent<ExToggle>();
        for (var i = 1; i <= 5; i++)
            Add<Toggle>(editor, "layer" + i);
        Add<Image>(editor, "boss_icon");
        Add<Button>(editor, "btn_play");
        return editor;
    }

    /// <summary>
    /// The property panel "item_props" with its cell, chip and bonus palettes.
    /// </summary>
    private static void ItemProps(Component parent)
    {
        var props = Add<Transform>(parent, "item_props");
        foreach (var name in new[] { "cells", "chips", "bonuses" })
        {
            var pack = Add<Transform>(props, name);
            Add<ToggleGroup>(pack, "group");
            var item = Add<Toggle>(pack, "item");
            Add<Image>(item, "icon");
            item.gameObject.AddComponent<M3EditorChipItem>();
            pack.gameObject.AddComponent<M3EditorChipsPack>();
        }
        props.gameObject.AddComponent<M3EditorItemProps>();
    }

    /// <summary>
    /// The editor's boss node, opened by its button "btn_boss", with the children its OnLoad looks
    /// up: the iteration tab sample in its group, the ability class toggles in theirs, the period,
    /// order and prefab fields, the three ability slots and the chip panel; and a close button.
    /// </summary>
    private static M3EditorBossNode BossNode(match3.M3EditorWnd editor)
    {
        Add<Button>(editor, "btn_boss");
        var node = Screen<M3EditorBossNode>(editor, "boss");
        var tab = Add<Button>(Add<ExToggleGroup>(node, "tabs"), "tab").gameObject.AddComponent<M3EditorIterTab>();
        foreach (var state in new[] { "_active", "_notActive" })
        {
            var holder = Add<Transform>(tab, state);
            Add<Text>(holder, "num");
            typeof(ExToggle).GetField(state, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tab, holder.gameObject);
        }
        var classes = Add<ExToggleGroup>(node, "ability_class");
        foreach (var name in new[] { "chip_none", "chip_change", "reset_bonus", "regenerations", "reset_grower", "spawn_chip" })
            Add<ExToggle>(classes, name);
        Add<ExToggle>(node, "order");
        Add<ExToggle>(node, "random");
        Add<InputField>(node, "edit_iterations_duration");
        for (var i = 0; i < 3; i++)
        {
            var item = Add<ExToggle>(node, "item" + i);
            Add<Slider>(item, "slider");
            Add<Text>(item, "Text");
            Add<Image>(item, "icon");
            item.gameObject.AddComponent<M3EditorBossAbilityItem>();
        }
        ItemProps(node);
        Add<Dropdown>(node, "boss_prefab");
        Btn(node, "btn_close", "_back_");
        return node;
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
