/// <summary>
/// The book's events ("open", "flip") are the GameEvent.BookFinishOpen type, heard by MenuContext.
/// </summary>
internal enum MatchEventType
{
    Match = GameEvent.BookFinishOpen
}
