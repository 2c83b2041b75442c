/// <summary>
/// Match-3 rule events; a frog move is type 0, which PersView counts.
/// </summary>
public enum RuleEvents
{
    FrogMove = 0
}
