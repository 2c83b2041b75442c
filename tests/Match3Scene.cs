using System.Collections;
using System.Reflection;
using UnityEngine;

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

    public static void Build()
    {
        Sandbox.Reset();
        var storage = new GameObject("match3_storage").AddComponent<Match3Storage>();
        // Prefabs are not awake, as in the scene's prefab references.
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(storage.transform);

        Add<M3CellView>(storage, "_cells", prefabs, "{\"_type\":1}");
        // The empty chip's rules: an annihilated chip takes them.
        Add<M3ChipView>(storage, "_chips", prefabs, "{}");
        foreach (var type in Chips)
        {
            Add<M3ChipView>(storage, "_chips", prefabs,
                "{\"_type\":" + (int) type + ",\"_canMove\":true,\"_canDrop\":true,\"_canBeDestroy\":true,\"_scores\":20,\"_mana\":1}");
        }
        Add<M3SandClockView>(storage, "_chips", prefabs, "{\"_type\":" + (int) M3ChipType.SandClock + ",\"_canDrop\":true,\"_canBeDestroy\":true}");

        // The loaded player and personage, put back by Leave for whatever else runs in this process.
        _player = PlayerField.GetValue(null);
        DataStorage.Personages.TryGetValue(1, out _pers);
        PlayerField.SetValue(null, new Player { Data = JsonUtility.FromJson<DbPlayer>("{\"Personages\":[{\"PersId\":1,\"Level\":1}],\"StoredMana\":[0]}") });
        DataStorage.Personages[1] = JsonUtility.FromJson<DbPers>("{\"Id\":1,\"Name\":\"Fireball\"}");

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

    private static void Add<T>(Match3Storage storage, string list, GameObject prefabs, string json) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(prefabs.transform);
        var view = go.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, view);
        ((IList) typeof(Match3Storage).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(storage)).Add(view);
    }
}
