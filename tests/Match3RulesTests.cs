/*
 * Checks that M3Task.OnCollect counts a task down and reports its completion, and that
 * GameData.Stars picks stars from the level's three thresholds.
 */
using Xunit;

public class Match3RulesTests
{
    [Fact]
    public void AColourTaskCountsItsColourDownToComplete()
    {
        var task = new M3Task { Type = M3TaskType.Red, Value = 2 };

        Assert.False(task.OnCollect(M3ChipType.Blue, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        Assert.Equal(2, task.Value);
        Assert.False(task.OnCollect(M3ChipType.Red, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        Assert.True(task.OnCollect(M3ChipType.Red, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        // Completion is reported once: a red collected at zero returns false and the value stays
        // 0.
        Assert.False(task.OnCollect(M3ChipType.Red, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        Assert.Equal(0, task.Value);
    }

    [Fact]
    public void AScoresTaskCountsScoresAndStopsAtZero()
    {
        var task = new M3Task { Type = M3TaskType.Scores, Value = 30 };

        // Each collect brings 20 scores: 30 goes to 10, then the second stops at 0 rather than
        // -10.
        Assert.False(task.OnCollect(M3ChipType.Red, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        Assert.True(task.OnCollect(M3ChipType.Blue, M3ChipBonus.None, M3CellType.Simple, 0, 20));
        Assert.Equal(0, task.Value);
    }

    [Theory]
    [InlineData(9, 0)]
    [InlineData(10, 1)]
    [InlineData(20, 2)]
    [InlineData(30, 3)]
    public void StarsFollowTheLevelsThresholds(int scores, int stars)
    {
        GameData.Level = new M3Level { Star1 = 10, Star2 = 20, Star3 = 30 };
        GameData.Scores = scores;
        Assert.Equal(stars, GameData.Stars());
    }
}
