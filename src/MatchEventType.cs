/// <summary>
/// Book events ("open", "flip", "purchase" are sent as type 3), heard by MenuContext.
/// </summary>
public enum MatchEventType
{
    Match = 3
}
