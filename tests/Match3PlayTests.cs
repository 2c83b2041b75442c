using System;
using System.Linq;
using match3;
using Xunit;

public class Match3PlayTests : IDisposable
{
    public void Dispose() => Match3Scene.Leave();

    [Fact]
    public void AMatchingSwapCollectsRefillsAndSpendsAMoveAnInvalidOneOrOneWithoutMovesDoesNot()
    {
        Match3Scene.Build();
        var field = Match3Scene.Play(M3Level.Load(0, 0), 42);
        var moves = GameData.Level.Moves;

        Match3Helper.FindTips(field);
        var tips = Match3Helper.Tips.GetTips(0);
        Assert.True(field.Swap(tips.From, tips.To, View(field, tips.From), View(field, tips.To)));
        var matched = tips.Combos.GetCombo(0).Places.Select(p => p.Chip).ToList();
        Match3Scene.Settle(field);

        Assert.All(matched, c => Assert.True(c.IsEmpty && M3Chip.IsColorChip(c.OldType)));
        Assert.All(field.State, p => Assert.False(p.Chip.IsEmpty));
        Assert.Equal(moves - 1, GameData.Level.Moves);

        var bad = Enumerable.Range(0, M3Field.Size - 1).First(i => i % M3Field.Width < M3Field.Width - 1 && !field.HaveCombosAfterSwap(i, i + 1));
        Assert.False(field.Swap(bad, bad + 1, View(field, bad), View(field, bad + 1)));
        Assert.Equal(moves - 1, GameData.Level.Moves);

        Match3Helper.FindTips(field);
        tips = Match3Helper.Tips.GetTips(0);
        GameData.Level.Moves = 0;
        Assert.False(field.Swap(tips.From, tips.To, View(field, tips.From), View(field, tips.To)));
    }

    [Fact]
    public void TheSameSeedAndLevelGiveTheSameBoard()
    {
        Match3Scene.Build();
        var level = M3Level.Load(0, 0);
        var a = Match3Scene.Play(level, 5).State.Select(p => p.Chip.Type).ToArray();
        var b = Match3Scene.Play(level, 5).State.Select(p => p.Chip.Type).ToArray();
        var c = Match3Scene.Play(level, 6).State.Select(p => p.Chip.Type).ToArray();

        Assert.Equal(a, b);
        Assert.NotEqual(a, c);
    }

    [Fact]
    public void TheStarFallTurnsRemainingMovesIntoBombsThatGoOff()
    {
        Match3Scene.Build();
        var field = Match3Scene.Play(new M3Level { Moves = 3 });

        var fall = field.ShowStarFall();
        for (var i = 0; i < 3; i++)
            fall.MoveNext();
        Assert.Equal(3, field.State.Count(p => p.Chip.Bonus == M3ChipBonus.HorBomb || p.Chip.Bonus == M3ChipBonus.VertBomb));
        Assert.Equal(0, GameData.Level.Moves);
        Assert.Equal(3000, GameData.Scores);

        while (fall.MoveNext()) { }
        Match3Scene.Settle(field);
        Assert.DoesNotContain(field.State, p => p.Chip.Bonus != M3ChipBonus.None);
    }

    static M3ChipView View(M3Field field, int cell)
    {
        return Match3Storage.Instance.GetChip(Match3Storage.Instance.transform, field.Chip(cell));
    }
}
