/// <summary>
/// Both names are GameEvent.Hidden, the type that GameContext and M3EditorContext listen to; they
/// tell the hidden camera's "start" and "collect" apart by the event data.
/// </summary>
internal enum EventType
{
    Event = GameEvent.Hidden,
    HiddenCamera = GameEvent.Hidden
}
