using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene as a level finds it: Match3Storage holding the chip and cell views whose
/// serialized fields are the chip rules, the loaded player with a personage, and the function
/// tables that M3FieldView sets up on Awake. Scene references are set as the scene serializes them.
/// </summary>
internal static class Match3Scene
{
    private static readonly M3ChipType[] Chips =
    {
        M3ChipType.Random, M3ChipType.Red, M3ChipType.Yellow, M3ChipType.Blue, M3ChipType.Purple,
        M3ChipType.Green, M3ChipType.White, M3ChipType.ColorBomb
    };

    private static readonly FieldInfo PlayerField = typeof(DataStorage).GetField("_player", BindingFlags.NonPublic | BindingFlags.Static);
    private static object _player;
    private static DbPers _pers;

    /// <summary>
    /// With a character's id, the loaded game's tables stay and a new player plays that character.
    /// </summary>
    public static void Build(int pers = 0)
    {
        Sandbox.Reset();
        var storage = new GameObject("match3_storage").AddComponent<Match3Storage>();
        // Prefabs are not awake, as in the scene's prefab references.
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(storage.transform);

        // The space cell is the board view's invisible dummy.
        Add<M3CellView>(storage, "_cells", prefabs, "{}");
        Add<M3CellView>(storage, "_cells", prefabs, "{\"_type\":1}");
        // The empty chip's rules: an annihilated chip takes them.
        Add<M3ChipView>(storage, "_chips", prefabs, "{}");
        foreach (var type in Chips)
        {
            Add<M3ChipView>(storage, "_chips", prefabs,
                "{\"_type\":" + (int) type + ",\"_canMove\":true,\"_canDrop\":true,\"_canBeDestroy\":true,\"_scores\":20,\"_mana\":1}");
        }
        // A totem that gives a line bomb to a plain neighbour it picks at random.
        Add<M3TotemView>(storage, "_chips", prefabs,
            "{\"_type\":" + (int) M3ChipType.Totem + ",\"_spawnBonus\":" + (int) M3ChipBonus.HorBomb + ",\"_spawnDir\":" + (int) M3Dir.Random + "}");
        var sandClock = Add<M3SandClockView>(storage, "_chips", prefabs, "{\"_type\":" + (int) M3ChipType.SandClock + ",\"_canDrop\":true,\"_canBeDestroy\":true}");
        ScreenNavigationTests.Add<Text>(sandClock, "txt_val");

        // The loaded player and personage, put back by Leave for whatever else runs in this process.
        _player = PlayerField.GetValue(null);
        DataStorage.Personages.TryGetValue(1, out _pers);
        if (pers == 0)
        {
            PlayerField.SetValue(null, new Player { Data = JsonUtility.FromJson<DbPlayer>("{\"Personages\":[{\"PersId\":1,\"Level\":1}],\"StoredMana\":[0]}") });
            DataStorage.Personages[1] = JsonUtility.FromJson<DbPers>("{\"Id\":1,\"Name\":\"Fireball\"}");
        }
        else
        {
            var data = new DbPlayer();
            data.NewPlayer();
            data.AddPers(pers);
            data.TakePers(DataStorage.Personages[pers]);
            PlayerField.SetValue(null, new Player { Data = data });
        }

        // M3FieldView's Awake.
        FuncFabric.Init();
    }

    public static void Leave()
    {
        PlayerField.SetValue(null, _player);
        DataStorage.Personages.Remove(1);
        if (_pers != null)
            DataStorage.Personages[1] = _pers;
    }

    /// <summary>
    /// A level started as GameWnd starts it: GameData takes a copy, and the field view clears the
    /// command queue and sets the field up on it.
    /// </summary>
    public static M3Field Play(M3Level level, long seed = 7)
    {
        GameData.SetupGame(level, 0, 1);
        M3CmdQueue.Clear();
        var field = new M3Field();
        field.Setup(GameData.Level, seed);
        return field;
    }

    /// <summary>
    /// The level screen "game" in its scene's context, with the children GameWnd's OnLoad looks up:
    /// the board view (at the screen's origin, so with no camera a screen point is its local
    /// point), the task item, counters, ability buttons and stars, its nodes and
    /// popups. Build with a character comes first: the ability buttons show its ability.
    /// </summary>
    public static GameWnd Screen(ScreenManager manager)
    {
        new GameObject("task_storage").AddComponent<Match3TaskStorage>();
        var wnd = ScreenNavigationTests.Screen<GameWnd>(manager, "game");
        FieldView(wnd);
        ScreenNavigationTests.Set(wnd, "_starsBar", ScreenNavigationTests.Add<Transform>(wnd, "stars_bar").gameObject);
        ScreenNavigationTests.Set(wnd, "_black", ScreenNavigationTests.Add<Image>(wnd, "black"));

        TaskItem(wnd);
        foreach (var name in new[] { "txt_move_val", "txt_score_val" })
            ScreenNavigationTests.Add<Text>(wnd, name).gameObject.AddComponent<ScoresText>();
        for (var i = 0; i < 4; i++)
        {
            var ability = ScreenNavigationTests.Btn(wnd, "ability" + i);
            ScreenNavigationTests.Add<Image>(ability, "icon");
            ability.gameObject.AddComponent<AbilityItem>();
        }
        foreach (var name in new[] { "pb_stars", "star0", "star1", "star2" })
            ScreenNavigationTests.Add<Image>(wnd, name);
        ScreenNavigationTests.Btn(wnd, "btn_editor");
        ScreenNavigationTests.Screen<GuiScreen>(wnd, "node_starfall");
        ScreenNavigationTests.Screen<GuiScreen>(wnd, "node_abillity_miss_click");

        var movesEnded = ScreenNavigationTests.Screen<GameMovesEndedPopup>(wnd, "node_moves_ended");
        TaskItem(movesEnded);
        ScreenNavigationTests.Add<Text>(movesEnded, "txt_crystal_price");
        ScreenNavigationTests.Btn(movesEnded, "btn_yes");
        ScreenNavigationTests.Btn(movesEnded, "btn_no");
        var lose = ScreenNavigationTests.Screen<GameLosePopup>(wnd, "node_lose");
        ScreenNavigationTests.Add<Text>(lose, "txt_level");
        ScreenNavigationTests.Btn(lose, "btn_restart");
        ScreenNavigationTests.Btn(lose, "btn_close");
        var pause = ScreenNavigationTests.Screen<GamePausePopup>(wnd, "node_pause");
        ScreenNavigationTests.Add<Text>(pause, "txt_level");
        ScreenNavigationTests.Btn(pause, "btn_sound").gameObject.AddComponent<ExToggle>();
        ScreenNavigationTests.Btn(pause, "btn_music").gameObject.AddComponent<ExToggle>();
        return wnd;
    }

    /// <summary>
    /// The board view "field" with its clouds, 100 units a cell at its screen's origin.
    /// </summary>
    public static M3FieldView FieldView(Component screen)
    {
        var field = new GameObject("field", typeof(RectTransform));
        field.transform.SetParent(screen.transform, false);
        new GameObject("clouds", typeof(Clouds)).transform.SetParent(field.transform);
        // The scene's drop speed for its cell size: 15 cells a second.
        JsonUtility.FromJsonOverwrite("{\"_maxDropSpeed\":1500}", field.AddComponent<Match3Params>());
        var view = field.AddComponent<M3FieldView>();
        JsonUtility.FromJsonOverwrite("{\"_cellSize\":100}", view);
        return view;
    }

    /// <summary>
    /// A level played on the level screen, beside the other screens given: GameData set up as the
    /// mission screen does, and the screen shown at the context's start.
    /// </summary>
    public static GameWnd Show(M3Level level, System.Action<ScreenManager> screens = null)
    {
        var manager = new GameObject("game").AddComponent<ScreenManager>();
        var wnd = Screen(manager);
        screens?.Invoke(manager);
        GameData.SetupGame(level, 0, 1);
        manager.StartScreen = "game";
        EngineLoop.Step();
        return wnd;
    }

    private static void TaskItem(Component parent)
    {
        var item = ScreenNavigationTests.Add<Transform>(parent, "item");
        ScreenNavigationTests.Add<RectTransform>(item, "icon");
        ScreenNavigationTests.Add<Text>(item, "txt_task_count").gameObject.AddComponent<ScoresText>();
        ScreenNavigationTests.Add<Image>(item, "complete");
        item.gameObject.AddComponent<TaskItem>();
    }

    /// <summary>
    /// The player's finger as Input reports it: pressed on one cell, moved onto another and
    /// released, a frame for each.
    /// </summary>
    public static void Drag(M3FieldView view, int from, int to)
    {
        Input.SetMousePosition(view.GetCellPos(from));
        Input.PressMouseButton(0);
        EngineLoop.Step();
        Input.SetMousePosition(view.GetCellPos(to));
        EngineLoop.Step();
        Input.ReleaseMouseButton(0);
        EngineLoop.Step();
    }

    /// <summary>
    /// Frames run until the board view has played its commands and the field is still.
    /// </summary>
    public static void Settle(M3FieldView view)
    {
        if (!EngineLoop.RunUntil(() => view.IsStatic() && !view.Field.IsDynamic && !view.Field.HaveWaiters, 1200))
            throw new System.InvalidOperationException("the board does not settle");
    }

    /// <summary>
    /// The field updates, as M3FieldView does each frame, until nothing moves and nothing waits.
    /// </summary>
    public static void Settle(M3Field field)
    {
        for (var i = 0; i < 200; i++)
        {
            field.DoUpdate();
            if (!field.IsDynamic && !field.HaveWaiters)
                return;
        }
        throw new System.InvalidOperationException("the field does not settle");
    }

    private static T Add<T>(Match3Storage storage, string list, GameObject prefabs, string json) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.transform.SetParent(prefabs.transform);
        var view = go.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, view);
        ((IList) typeof(Match3Storage).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(storage)).Add(view);
        return view;
    }
}
