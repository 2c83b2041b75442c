using System;
using System.Collections.Generic;

/// <summary>
/// Chains of side-linked places whose level cell or chip is of one type, such as roads and
/// garlands. A chain starts at one of its ends, so its places run in order along it; a chain with
/// no end is a loop.
/// </summary>
internal static class Match3HelperChains
{
  public static void BuildChains(List<M3Chain> chains, M3Place[] state, M3CellType type, M3Level level)
  {
    BuildChains(chains, state, idx => level.Cells[idx].Type == type);
  }

  public static void BuildChains(List<M3Chain> chains, M3Place[] state, M3ChipType type, M3Level level)
  {
    BuildChains(chains, state, idx => level.Chips[idx].Type == type);
  }

  /// <summary>
  /// The first pass starts chains only at ends (places with at most one link); the second pass
  /// takes what is left, which are loops.
  /// </summary>
  private static void BuildChains(List<M3Chain> chains, M3Place[] state, Func<int, bool> isLink)
  {
    chains.Clear();
    var used = new bool[state.Length];
    for(int pass = 0; pass < 2; ++pass)
    {
      for(int index = 0; index < state.Length; ++index)
      {
        if(used[index] || !isLink(index) || pass == 0 && CountLinks(state[index], isLink) > 1)
          continue;
        M3Chain chain = new M3Chain();
        for(M3Place place = state[index]; place != null; place = NextLink(place, isLink, used))
        {
          used[place.Idx] = true;
          chain.Places.Add(place);
        }
        chain.Loop = chain.Places.Count > 2 && chain.Places[chain.Places.Count - 1].IsSideNeighbour(chain.Places[0]);
        chains.Add(chain);
      }
    }
  }

  private static int CountLinks(M3Place place, Func<int, bool> isLink)
  {
    int count = 0;
    for(int index = 0; index < place.Neighbours.Length; index += 2)
    {
      if(place.Neighbours[index].Idx >= 0 && isLink(place.Neighbours[index].Idx))
        ++count;
    }
    return count;
  }

  private static M3Place NextLink(M3Place place, Func<int, bool> isLink, bool[] used)
  {
    for(int index = 0; index < place.Neighbours.Length; index += 2)
    {
      M3Place neighbour = place.Neighbours[index];
      if(neighbour.Idx >= 0 && !used[neighbour.Idx] && isLink(neighbour.Idx))
        return neighbour;
    }
    return (M3Place) null;
  }
}
