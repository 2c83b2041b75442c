/*
 * Tests of the bonus chips the field makes and fires, each on a field that Match3Scene.Play sets
 * up from a hand-made level after Match3Scene.Build, with Dispose calling Match3Scene.Leave. Moves
 * go straight to the model through Swap, DoUpdate and DoCollect, with no board view or frames.
 */
using System;
using System.Linq;
using Xunit;

public class Match3BombTests : IDisposable
{
    public void Dispose() => Match3Scene.Leave();

    /// <summary>
    /// Rows of six colours shifted by two, so no three in a line; row 4 reads B P G W R Y B P.
    /// Red at 26 dropped into 34 lines up 32..35, and with red at 36 too, 32..36.
    /// </summary>
    static M3Field Board(bool fiveInALine)
    {
        var level = new M3Level();
        for (var i = 0; i < M3Field.Size; i++)
            level.Chips[i].Type = M3ChipType.Red + (i % M3Field.Width + 2 * (i / M3Field.Width)) % 6;
        foreach (var i in new[] { 26, 32, 33, 35 })
            level.Chips[i].Type = M3ChipType.Red;
        if (!fiveInALine)
            level.Chips[36].Type = M3ChipType.Yellow;
        return Match3Scene.Play(level);
    }

    [Fact]
    public void FourInALineMakeALineBombThatClearsItsLine()
    {
        Match3Scene.Build();
        var field = Board(false);
        // The red from 26 drops into 34, inside the run 32..35.
        Assert.True(field.Swap(26, 34));
        field.DoUpdate();
        Assert.Equal(M3ChipBonus.VertBomb, field.Chip(34).Bonus);

        // Column 2, since 34 is x 2 on an eight-wide row; the chip objects are taken before the
        // collect so the check sees those same chips emptied.
        var column = Enumerable.Range(0, M3Field.Height).Select(y => field.Chip(2 + y * M3Field.Width)).ToList();
        field.DoCollect(34);
        Assert.All(column, c => Assert.True(c.IsEmpty));
    }

    [Fact]
    public void ARowThatCrossesAColumnWithThreeOnEachSideMakesOneComboOfEachChipOnce()
    {
        Match3Scene.Build();
        var level = new M3Level();
        for (var i = 0; i < M3Field.Size; i++)
            level.Chips[i].Type = M3ChipType.Yellow + (i % M3Field.Width + 2 * (i / M3Field.Width)) % 5;
        // The bottom row R R . R . R R . leaves the two moves that keep the board from a shuffle.
        var cross = new[] { 3, 9, 10, 11, 12, 13, 19 };
        foreach (var i in cross.Concat(new[] { 56, 57, 59, 61, 62 }))
            level.Chips[i].Type = M3ChipType.Red;
        var field = Match3Scene.Play(level);

        Assert.Equal(1, field.CheckCombos());
        // The row 9..13 and the column 3, 11, 19 share cell 11, so one combo holds seven places
        // with 11 listed once.
        Assert.Equal(cross, field.Combos.GetCombo(0).Places.Select(p => p.Idx).OrderBy(i => i));
    }

    [Fact]
    public void FiveInALineMakeAColourBombThatClearsItsPartnersColour()
    {
        Match3Scene.Build();
        var field = Board(true);
        Assert.True(field.Swap(26, 34));
        field.DoUpdate();
        Assert.Equal(M3ChipType.ColorBomb, field.Chip(34).Type);

        var reds = field.State.Where(p => p.Chip.Type == M3ChipType.Red).Select(p => p.Chip).ToList();
        // The colour bomb clears its partner's colour, so the partner at 42 must be red.
        Assert.Equal(M3ChipType.Red, field.Chip(42).Type);
        Assert.True(field.Swap(34, 42));
        Assert.All(reds, c => Assert.True(c.IsEmpty));
        Assert.DoesNotContain(field.State, p => p.Chip.Type == M3ChipType.Red || p.Chip.Type == M3ChipType.ColorBomb);
    }

    [Fact]
    public void TwoLineBombsSwappedTogetherClearTheirRowAndColumn()
    {
        Match3Scene.Build();
        var level = new M3Level();
        level.Chips[27].Bonus = M3ChipBonus.HorBomb;
        level.Chips[28].Bonus = M3ChipBonus.VertBomb;
        var field = Match3Scene.Play(level);
        var cross = Enumerable.Range(0, M3Field.Size).Where(i => i / M3Field.Width == 3 || i % M3Field.Width == 4).Select(field.Chip).ToList();

        Assert.True(field.Swap(27, 28));
        Assert.All(cross, c => Assert.True(c.IsEmpty));
        // Row 3 and column 4 have eight cells each and share cell 28, so 15 cells end up empty.
        Assert.Equal(16 - 1, field.State.Count(p => p.Chip.IsEmpty));
    }
}
