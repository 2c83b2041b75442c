/// <summary>
/// A frog move is the GameEvent.FrogEat type, which PersView counts.
/// </summary>
internal enum RuleEvents
{
    FrogMove = GameEvent.FrogEat
}
