using System.Linq;
using Xunit;

public class Match3AbilityTests
{
    [Theory]
    [InlineData("Fireball0", (int) M3ChipType.None, new[] { 18, 19, 20, 26, 27, 28, 34, 35, 36 })]
    [InlineData("Bigfoot0", (int) M3ChipType.None, new[] { 24, 25, 26, 27, 28, 29, 30, 31 })]
    [InlineData("Troll0", (int) M3ChipType.None, new[] { 3, 11, 19, 27, 35, 43, 51, 59 })]
    [InlineData("Astrologer0", (int) M3ChipType.SandClock, new[] { 18, 19, 20, 26, 27, 28, 34, 35, 36 })]
    public void EachCharactersFirstAbilityClearsItsShape(string ability, int left, int[] cleared)
    {
        Match3Scene.Build();
        var field = Match3Scene.Play(M3Level.Load(0, 0));
        var chips = field.State.Select(p => p.Chip).ToList();

        field.ApplyAbility(ability, 27, 0);
        Assert.Equal(cleared, Enumerable.Range(0, M3Field.Size).Where(i => chips[i].IsEmpty));
        Assert.Equal((M3ChipType) left, field.Chip(27).Type);
    }
}
