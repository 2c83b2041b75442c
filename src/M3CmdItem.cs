/*
 * Pairs a field cell index with a chip uid, which commands use to lock, find and check chips.
 * Equality compares both parts.
 */
using UnityEngine;

internal struct M3CmdItem
{
    public int Cell;
    public int Uid;

    public M3CmdItem(int cell, int uid)
    {
        Cell = cell;
        Uid = uid;
    }

    public static bool operator ==(M3CmdItem item1, M3CmdItem item2)
    {
        return item1.Equals(item2);
    }
    
    public static bool operator !=(M3CmdItem item1, M3CmdItem item2)
    {
        return !(item1 == item2);
    }

    public bool Equals(M3CmdItem other)
    {
        return Cell == other.Cell && Uid == other.Uid;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        return obj is M3CmdItem && Equals((M3CmdItem) obj);
    }

    public override int GetHashCode()
    {
        // The hash is Cell × 397 xor Uid, e.g. cell 2 and uid 5 give 794 ^ 5 = 799; unchecked lets
        // large products wrap instead of throwing.
        unchecked
        {
            return (Cell * 397) ^ Uid;
        }
    }

    /// <summary>
    /// Null marks "no item" with -1 in both parts.
    /// </summary>
    public static M3CmdItem Null = new M3CmdItem(-1, -1);
}
