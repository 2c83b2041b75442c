/*
 * Plays the match-3 board through the scene helpers and checks its rules: a valid swap clears its
 * combo, refills and spends a move; an invalid swap or a swap with no moves left changes nothing;
 * a seed fixes the board and a totem's choice; the star fall turns leftover moves into bombs. Each
 * test ends with Match3Scene.Leave through Dispose.
 */
using System;
using System.Linq;
using match3;
using UnityEngine;
using Xunit;

public class Match3PlayTests : IDisposable
{
    public void Dispose() => Match3Scene.Leave();

    [Fact]
    public void AMatchingSwapCollectsRefillsAndSpendsAMoveAnInvalidOneOrOneWithoutMovesDoesNot()
    {
        LoadedGame.EnsureLoaded();
        Match3Scene.Build(1);
        Match3Scene.Show(M3Level.Load(0, 0));
        var view = GameWnd.Field;
        var field = view.Field;
        var moves = GameData.Level.Moves;

        // The board is new each play: a swap that makes one line of three, and so no bonus.
        Match3Helper.FindTips(field);
        // Only a tip whose single combo has exactly three places qualifies.
        var tips = Enumerable.Range(0, Match3Helper.Tips.Count).Select(Match3Helper.Tips.GetTips)
            .First(t => t.Combos.Count == 1 && t.Combos.GetCombo(0).Places.Count == 3);
        // The combo's chips on the board as the swap leaves it.
        var chips = field.State.Select(p => p.Chip).ToArray();
        (chips[tips.From], chips[tips.To]) = (chips[tips.To], chips[tips.From]);
        // Each combo place is found by its index in field.State, so the chip object that sits
        // there after the swap is kept and can be checked once the board settles.
        var matched = tips.Combos.GetCombo(0).Places.Select(p => chips[Array.IndexOf(field.State, p)]).ToList();
        Match3Scene.Drag(view, tips.From, tips.To);
        Match3Scene.Settle(view);

        // Collected chips end empty yet keep their colour type in OldType.
        Assert.All(matched, c => Assert.True(c.IsEmpty && M3Chip.IsColorChip(c.OldType)));
        Assert.All(field.State, p => Assert.False(p.Chip.IsEmpty));
        Assert.Equal(moves - 1, GameData.Level.Moves);

        // The check on i % Width skips last-column cells, whose i + 1 would be the first cell of
        // the next row, so the pair is always a horizontal swap.
        var bad = Enumerable.Range(0, M3Field.Size - 1).First(i => i % M3Field.Width < M3Field.Width - 1 && !field.HaveCombosAfterSwap(i, i + 1));
        chips = field.State.Select(p => p.Chip).ToArray();
        Match3Scene.Drag(view, bad, bad + 1);
        Match3Scene.Settle(view);
        // The chips are compared as objects in place order, so an unchanged board keeps the same
        // chips in the same cells, and the move count stays as it was.
        Assert.Equal(chips, field.State.Select(p => p.Chip));
        Assert.Equal(moves - 1, GameData.Level.Moves);

        Match3Helper.FindTips(field);
        tips = Match3Helper.Tips.GetTips(0);
        // With no moves left, even a valid tip must leave the board as it was after the bad swap.
        GameData.Level.Moves = 0;
        Match3Scene.Drag(view, tips.From, tips.To);
        Match3Scene.Settle(view);
        Assert.Equal(chips, field.State.Select(p => p.Chip));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheSameSeedAndLevelGiveTheSameBoard()
    {
        Match3Scene.Build();
        var level = M3Level.Load(0, 0);
        var a = Match3Scene.Play(level, 5).State.Select(p => p.Chip.Type).ToArray();
        var b = Match3Scene.Play(level, 5).State.Select(p => p.Chip.Type).ToArray();
        // Seed 6 is expected to give a different board from seed 5, which repeats itself.
        var c = Match3Scene.Play(level, 6).State.Select(p => p.Chip.Type).ToArray();

        Assert.Equal(a, b);
        Assert.NotEqual(a, c);
    }

    [Fact]
    public void ATotemPicksItsRandomNeighbourFromTheSeed()
    {
        Match3Scene.Build();
        var level = new M3Level();
        level.Chips[27].Type = M3ChipType.Totem;
        // The same first move played again on the same seed; the totem acts after it.
        string Play()
        {
            // Each call builds a new field from the same level and seed.
            var field = Match3Scene.Play(level, 5);
            Match3Helper.FindTips(field);
            var tips = Match3Helper.Tips.GetTips(0);
            Assert.True(field.Swap(tips.From, tips.To));
            Match3Scene.Settle(field);
            Assert.Contains(field.Place(27).Neighbours, p => p.Chip.Bonus == M3ChipBonus.HorBomb);
            return string.Join(" ", field.State.Select(p => p.Chip.Type + "/" + p.Chip.Bonus));
        }

        var board = Play();
        // Four replays must give the same board string, bonuses included.
        for (var i = 0; i < 4; i++)
            Assert.Equal(board, Play());
    }

    [Fact]
    public void TheStarFallTurnsRemainingMovesIntoBombsThatGoOff()
    {
        Match3Scene.Build();
        var field = Match3Scene.Play(new M3Level { Moves = 3 });

        // The fall is stepped by hand: the first three steps turn the three remaining moves into
        // bombs, and the score reads 3000 after them.
        var fall = field.ShowStarFall();
        for (var i = 0; i < 3; i++)
            fall.MoveNext();
        Assert.Equal(3, field.State.Count(p => p.Chip.Bonus == M3ChipBonus.HorBomb || p.Chip.Bonus == M3ChipBonus.VertBomb));
        Assert.Equal(0, GameData.Level.Moves);
        Assert.Equal(3000, GameData.Scores);

        // The rest of the fall and the settling set off the bombs, so no bonus is left on the
        // board.
        while (fall.MoveNext()) { }
        Match3Scene.Settle(field);
        Assert.DoesNotContain(field.State, p => p.Chip.Bonus != M3ChipBonus.None);
    }
}
