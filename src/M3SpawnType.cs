/// <summary>
/// Kinds of chip emitters, as M3Field keeps them: the top cell of each column and the special
/// emitter cells.
/// </summary>
internal enum M3SpawnType
{
    Simple,
    Special
}
