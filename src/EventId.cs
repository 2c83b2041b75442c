/// <summary>
/// A totem's activity is the GameEvent.TotemSpawn type, which PersView counts.
/// </summary>
internal enum EventId
{
    TotemActivity = GameEvent.TotemSpawn
}
