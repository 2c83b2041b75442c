/// <summary>
/// In-app button of a mana potion pack; it works as a crystal pack, and its own type keeps the mana
/// shop's packs apart.
/// </summary>
class ManaInap : CrystallInap
{
}
