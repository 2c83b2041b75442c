/// <summary>
/// Event types of the match-3 items. Nothing listens to TotemActivity yet; 4 is a type no other
/// event uses.
/// </summary>
public enum EventId
{
    TotemActivity = 4
}
