/// <summary>
/// Chip colours as ints in M3ChipType numbering, for comparing with M3Chip.Color and Param1. None
/// is no colour; RandomChameleon is the random colour a frog is given when it spawns.
/// </summary>
internal static class M3ChipColor
{
    public const int None = (int) M3ChipType.None;
    public const int RandomChameleon = (int) M3ChipType.Random;
}
