/// <summary>
/// Fetches server game events, loads each into a DbEvent registered with GameEventsManager, then
/// passes the manager's full list to the player's RemoveOldEvents.
/// </summary>
class GetEventCmd : NetGetCommand
{   
    protected override string GetUrl()
    {
        return "get_event";
    }

    protected override void OnComplete()
    {
        base.OnComplete();

        var events = Payload.GetArray("events");
        for (int i = 0; i < events.Count; ++i)
        {
            DbEvent newEvent = new DbEvent();
            newEvent.Load(events[i]);
            GameEventsManager.Instance.AddEvent(newEvent);
        }
        DataStorage.Player.RemoveOldEvents(GameEventsManager.Instance.GetEvents());
    }
}
