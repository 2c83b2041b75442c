/// <summary>
/// Game event types. Both names are type 1, the type GameContext and M3EditorContext listen to;
/// they tell the hidden camera's "start" and "collect" apart by the event data.
/// </summary>
public enum EventType
{
    Event = 1,
    HiddenCamera = 1
}
