/*
 * These tests build the match-3 game scene for level 0,0 and add the screens that the end of a
 * level moves to. They end the level by setting GameData's scores, tasks and moves, then run the
 * frame loop until the screen manager shows the expected screen. Dispose leaves the match-3 scene,
 * so each test builds its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The end of a level in the game scene: the level screen with its moves-ended and lose popups,
/// beside the level_win screen with the children MissionWinWnd looks up and the bank_game and
/// null_hearts screens, played by a new player with the first character.
/// </summary>
public class LevelEndTests : IDisposable
{
    public void Dispose() => Match3Scene.Leave();

    private static GameWnd Scene()
    {
        LoadedGame.EnsureLoaded();
        Match3Scene.Build(1);
        // The callback adds the extra screens to the manager before the level is shown.
        return Match3Scene.Show(M3Level.Load(0, 0), manager =>
        {
            Screen<GuiScreen>(manager, "bank_game");
            Screen<GuiScreen>(manager, "null_hearts");
            Btn(Screen<LostHeartWnd>(manager, "lost_heart"), "btn_close");
            var win = Screen<MissionWinWnd>(manager, "level_win");
            // Three stars, star0 to star2, each with its fon image.
            for (var i = 0; i < 3; i++)
            {
                var star = Add<FlyBezierItem>(win, "star" + i);
                Add<Image>(star, "fon");
                star.gameObject.AddComponent<WinFlyStarItem>();
            }
            // Five reward slots, each with its icon image and a RewardItem.
            foreach (var name in new[] { "item0", "item1", "item2", "crystal", "chest" })
            {
                var item = Add<Transform>(win, name);
                Add<Image>(item, "icon");
                item.gameObject.AddComponent<RewardItem>();
            }
            foreach (var name in new[] { "txt_level", "txt_score", "txt_best_score", "txt_reward", "txt_miss_reward" })
                Add<Text>(win, name);
            foreach (var name in new[] { "btn_next", "btn_open", "btn_restart" })
                Btn(win, name);
            Add<AudioSource>(win, "loot_box");
        });
    }

    /// <summary>
    /// Presses the named button among the screen's children.
    /// </summary>
    private static void Press(GuiScreen screen, string button)
    {
        screen.GetChild<Button>(button).Press();
    }

    [Fact]
    public void AWonLevelSavesItsStarsAndBestScoreAndGivesThePlayedHeartBack()
    {
        var game = Scene();
        var player = DataStorage.Player;
        // One heart below the start count, with a restore running, as after paying a heart to
        // play.
        player.Hearts = DataStorage.Contants.StartupHearts - 1;
        player.HeartRestoreTimer = Helper.TimeStamp + 100;

        // The last move made the second star and finished the task.
        GameData.Scores = GameData.Level.Star2 + 10;
        GameData.Level.Tasks[0].Value = 0;
        GameData.Level.Moves = 0;
        Assert.True(EngineLoop.RunUntil(() => game.Manager.CurScreen.name == "level_win", 600));

        var result = player.GetResult(GameData.LevelId);
        Assert.Equal((2, GameData.Level.Star2 + 10), (result.Stars, result.BestScores));
        // Winning gives the heart back up to the start count and clears the restore timer.
        Assert.Equal((DataStorage.Contants.StartupHearts, 0L), (player.Hearts, player.HeartRestoreTimer));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WhenTheMovesRunOutMoreMovesCostCrystalsAndTheLosePopupsRestartNeedsAHeart()
    {
        var game = Scene();
        var manager = game.Manager;
        var player = DataStorage.Player;
        var price = DataStorage.Contants.MoreMovesPrice;
        var popup = game.GetScreenNode("node_moves_ended");

        // With no moves left, the moves-ended popup shows within 600 frames.
        GameData.Level.Moves = 0;
        Assert.True(EngineLoop.RunUntil(() => manager.CurScreen == popup, 600));
        Assert.Equal(price.ToString(), popup.GetChild<Text>("txt_crystal_price").text);
        player.GetRes(ResId.Crystals).Count = price - 1;
        // One crystal short, the yes button opens bank_game and gives no moves.
        Press(popup, "btn_yes");
        Assert.Equal("bank_game", manager.CurScreen.name);
        Assert.Equal((price - 1, 0), (player.Crystals, GameData.Level.Moves));

        // Going back returns to the popup, so its yes button can be pressed again.
        manager.MoveScreenBack();
        player.GetRes(ResId.Crystals).Count = price;
        Press(popup, "btn_yes");
        Assert.Same(game, manager.CurScreen);
        // With exactly the price, the crystals drop to 0, the moves become MoreMovesCount and the
        // game screen is back.
        Assert.Equal((0, DataStorage.Contants.MoreMovesCount), (player.Crystals, GameData.Level.Moves));

        // Out of moves again, and out of hearts: no more moves, and the restart asks for hearts.
        GameData.Level.Moves = 0;
        Assert.True(EngineLoop.RunUntil(() => manager.CurScreen == popup, 600));
        player.Hearts = 0;
        player.HeartRestoreTimer = Helper.TimeStamp + 100;
        // With no hearts and a restore still running, refusing more moves opens the lose popup.
        Press(popup, "btn_no");
        var lose = game.GetScreenNode("node_lose");
        Assert.Same(lose, manager.CurScreen);
        Press(lose, "btn_restart");
        // Restarting with no hearts opens null_hearts tagged "lost" and spends nothing.
        Assert.Equal(("null_hearts", "lost"), (manager.CurScreen.name, manager.CurScreen.ShowTag));
        Assert.Equal(0, player.Hearts);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheLostHeartRestartPaysOneHeartAndOneTryWhenClickedBeforeItsTimer()
    {
        var game = Scene();
        var player = DataStorage.Player;
        player.Hearts = 3;
        player.InfHeartTimer = 0;
        var tries = player.GetResult(GameData.LevelId).TryCount;

        // The "restart" tag opens the lost_heart window for a restart.
        game.SwitchScreen("lost_heart restart");
        var lost = game.Manager.CurScreen;
        Assert.Equal("lost_heart", lost.name);
        // The click closes the window, and 240 more frames let its own timer run out as well.
        Press(lost, "btn_close");
        // The window's own timer runs out after the click.
        EngineLoop.Run(240);

        // Although both the click and the timer end the window, only one heart and one try are
        // taken, and the game scene is set to load.
        Assert.Equal((2, tries + 1), (player.Hearts, player.GetResult(GameData.LevelId).TryCount));
        Assert.Equal("game", LoaderContext.LoadScene);
        Assert.Empty(EngineLoop.Errors);
    }
}
