using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Match3AbilityTests : IDisposable
{
    public void Dispose() => Match3Scene.Leave();

    [Theory]
    [InlineData("Fireball0", (int) M3ChipType.None, new[] { 18, 19, 20, 26, 27, 28, 34, 35, 36 })]
    [InlineData("Bigfoot0", (int) M3ChipType.None, new[] { 24, 25, 26, 27, 28, 29, 30, 31 })]
    [InlineData("Troll0", (int) M3ChipType.None, new[] { 3, 11, 19, 27, 35, 43, 51, 59 })]
    [InlineData("Astrologer0", (int) M3ChipType.SandClock, new[] { 18, 19, 20, 26, 27, 28, 34, 35, 36 })]
    public void EachCharactersFirstAbilityClearsItsShape(string ability, int left, int[] cleared)
    {
        LoadedGame.EnsureLoaded();
        var pers = DataStorage.Personages.Values.First(p => p.Ability[0].Class == ability);
        Match3Scene.Build(pers.Id);
        var game = Match3Scene.Show(M3Level.Load(0, 0));
        var field = GameWnd.Field.Field;
        var chips = field.State.Select(p => p.Chip).ToList();
        GameData.Mana = pers.Ability[0].Cost + 1;

        // GameWnd's ability button arms it; the press of a tap on its cell applies it and pays
        // its mana.
        game.GetChild<Button>("ability0").Press();
        Input.SetMousePosition(GameWnd.Field.GetCellPos(27));
        Input.PressMouseButton(0);
        EngineLoop.Step();
        Assert.Equal(cleared, Enumerable.Range(0, M3Field.Size).Where(i => chips[i].IsEmpty));
        // The Astrologer's leaves its sand clock there; the others' cell is refilled from above.
        Assert.Equal(left == (int) M3ChipType.SandClock, field.Chip(27).Type == M3ChipType.SandClock);
        Assert.Equal(1, GameData.Mana);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ABossSpawnsItsChipsOnTheFieldAtItsTurn()
    {
        Match3Scene.Build();
        // The game scene's boss place, the loader holding the boss prefab and the level screen's
        // field view, kept inactive: only its model and touches are used here.
        var prefab = Resources.CreatePrefab("troll_boss");
        var anims = prefab.AddComponent<Animation>();
        var clip = new AnimationClip { length = 0.5f };
        clip.AddEvent(new AnimationEvent { time = 0.25f, functionName = "OnAnimationEvent", stringParameter = "onHit" });
        anims.AddClip(clip, "ability0");
        prefab.AddComponent<PersView>();
        var loader = new GameObject("loader").AddComponent<DataLoader>();
        ScreenNavigationTests.Set(loader, "_firstBoss", prefab.GetComponent<PersView>());
        var boss = new GameObject("boss").AddComponent<BossController>();
        var screen = new GameObject("field");
        new GameObject("clouds", typeof(Clouds)).transform.SetParent(screen.transform);
        var view = screen.AddComponent<M3FieldView>();
        screen.SetActive(false);

        var level = M3Level.Load(0, 0);
        // An empty slot before the spawn counts for nothing: the spawn is the boss's first ability.
        level.Iterations[0].BossJson = "{\"Prefab\":\"troll_boss\",\"Period\":1,\"Abilities\":[{},{\"Chip\":{\"Bonus\":"
            + (int) M3ChipBonus.HorBomb + "},\"Count\":2,\"Class\":\"Spawn\"},{}]}";
        GameData.SetupGame(level, 0, 1);
        M3CmdQueue.Clear();
        var field = view.Field;
        field.Setup(GameData.Level, 7);
        // GameWnd.Setup starts the boss on the field view.
        boss.StartCoroutine(boss.Setup(view));
        EngineLoop.Run(2);

        Match3Helper.FindTips(field);
        Assert.True(field.Swap(Match3Helper.Tips.GetTips(0).From, Match3Helper.Tips.GetTips(0).To));
        Match3Scene.Settle(field);
        Assert.Equal(0, field.State.Count(p => p.Chip.Bonus == M3ChipBonus.HorBomb));
        // The views have played the queued commands; the boss's clip reaches its hit.
        M3CmdQueue.Clear();
        EngineLoop.Run(80);

        Assert.Equal(2, field.State.Count(p => p.Chip.Bonus == M3ChipBonus.HorBomb));
        Assert.True(view.IsTouchesEnabled());
        Assert.Empty(EngineLoop.Errors);
    }
}
