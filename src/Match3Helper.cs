/*
 * Helper routines for a match-3 board, mostly stateless functions over the board (M3Field) and
 * level data. Colour spawning draws a weighted random colour from the current iteration's chance
 * table, using the same order as the Colors array. FindTips rebuilds the shared Tips pool with
 * every swap that would make a combo, join two bonuses or use a swap-ability chip. BuildChains
 * groups cells of one type into directed chains, where each cell's Health gives the direction to
 * the next cell. The other methods handle emitter setup, task health totals, special-spawn
 * counters and rectangular area queries. Static fields such as Tips and the Neighbours scratch
 * list are shared by all callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class Match3Helper
{
  /// <summary>
  /// Position in this array is the colour index: the iteration Chance arrays and GetRandomColor's
  /// result both use this order.
  /// </summary>
  private static readonly M3ChipType[] Colors = new M3ChipType[] { M3ChipType.Red, M3ChipType.Yellow, M3ChipType.Blue, M3ChipType.Purple, M3ChipType.Green, M3ChipType.White };
  private static readonly List<int[]> Chanses = new List<int[]>();
  public static float WeightCoef = 4f;
  /// <summary>
  /// Number of preceding Chance entries that GetRandomColor adds onto each entry's weight; 0 makes
  /// the weights the plain chances.
  /// </summary>
  public static int Columns = 0;
  /// <summary>
  /// Shared tip pool; FindTips clears and refills it, so readers see the result of the latest scan
  /// only.
  /// </summary>
  public static M3TipsPool Tips = new M3TipsPool();
  /// <summary>
  /// Scratch buffer reused by the random-neighbour pickers; its contents are valid only until the
  /// next such call.
  /// </summary>
  private static readonly List<M3Place> Neighbours = new List<M3Place>(8);

  /// <summary>
  /// Accepts the six board colours plus Random; every other chip type is rejected.
  /// </summary>
  public static bool IsValidColorType(M3ChipType type)
  {
    if (Array.IndexOf<M3ChipType>(Match3Helper.Colors, type) != -1)
      return true;
    return type == M3ChipType.Random;
  }

  public static void InitWeights()
  {
  }

  /// <summary>
  /// Draws a colour from the current level iteration's Chance weights. Both loops compute each
  /// entry's weight the same way, as its own chance plus up to Columns preceding chances, and the
  /// second loop stops at the first cumulative sum that passes the draw. Example with Columns = 0
  /// and Chance {2,0,3}: total is 5, draws 0 to 1 give Red, and draws 2 to 4 skip the zero entry
  /// and give index 2, Blue.
  /// </summary>
  public static M3ChipType GetRandomColor(int cell)
  {
    int iteration = GameData.Iteration;
    int[] chance = GameData.Level.Iterations[iteration].Chance;
    int total = 0;
    for(int index = 0; index < chance.Length; ++index)
    {
      total += chance[index];
      for(int i = 0; i < Match3Helper.Columns; ++i)
      {
        if(index > i)
          total += chance[index - 1 - i];
      }
    }
    int colorIndex = Helper.SyncRand(0, total);
    int sum = 0;
    for(int index = 0; index < chance.Length; ++index)
    {
      // Entries with zero chance are never selected, even when neighbouring chances give them
      // weight.
      if(chance[index] > 0)
      {
        sum += chance[index];
        for(int i = 0; i < Match3Helper.Columns; ++i)
        {
          if(index > i)
            sum += chance[index - 1 - i];
        }
        if(colorIndex < sum)
        {
          colorIndex = index;
          break;
        }
      }
    }
    // Fallback when the draw ends beyond the table: the last colour with a positive chance is
    // used, or index 0 if no colour has one.
    if(colorIndex >= chance.Length)
    {
      colorIndex = 0;
      for(int index = chance.Length - 1; index >= 0; --index)
      {
        if(chance[index] > 0)
        {
          colorIndex = index;
          Debug.Log((object) "!!!!");
          break;
        }
      }
    }
    return Match3Helper.Colors[colorIndex];
  }

  /// <summary>
  /// Reads the current iteration's chance for one colour; a type outside Colors, such as Random,
  /// gives 0.
  /// </summary>
  public static int GetColorChance(M3ChipType color)
  {
    int index = Array.IndexOf<M3ChipType>(Match3Helper.Colors, color);
    if(index < 0)
      return 0;
    return GameData.Level.Iterations[GameData.Iteration].Chance[index];
  }

  /// <summary>
  /// Both lists are cleared and refilled. Each column is scanned from the top down in row-major
  /// steps of Width, and the first cell that is not Space becomes that column's emitter. A column
  /// made only of Space cells gets no emitter.
  /// </summary>
  public static void SetupEmmiters(M3Level level, List<int> emmiters, List<int> specialEmmiters)
  {
    emmiters.Clear();
    specialEmmiters.Clear();
    for(int column = 0; column < M3Field.Width; ++column)
    {
      int cellIndex = column;
      for(int row = 0; row < M3Field.Height; ++row)
      {
        M3Cell cell = level.Cells[cellIndex];
        // Only cells reached before the break are tested, so a special emitter counts only when it
        // is the topmost non-Space cell of its column.
        if(cell.Type == M3CellType.SpecialEmmiter)
          specialEmmiters.Add(cellIndex);
        if(cell.Type != M3CellType.Space)
        {
          emmiters.Add(cellIndex);
          break;
        }
        cellIndex += M3Field.Width;
      }
    }
    // When the level defines no special emitters, every ordinary emitter also serves as a special
    // one.
    if(specialEmmiters.Count != 0)
      return;
    specialEmmiters.AddRange((IEnumerable<int>) emmiters);
  }

  /// <summary>
  /// Converts a task into the amount of that target still on the field, as an ISumHealthGetter
  /// query. Unlisted task types give 0.
  /// </summary>
  public static int GetHealthForTask(ISumHealthGetter field, M3TaskType task, int chipParam = -1)
  {
    switch(task)
    {
      case M3TaskType.Blue:
        return field.GetChipSumHealth(M3ChipType.Blue, chipParam);
      case M3TaskType.Red:
        return field.GetChipSumHealth(M3ChipType.Red, chipParam);
      case M3TaskType.Yellow:
        return field.GetChipSumHealth(M3ChipType.Yellow, chipParam);
      case M3TaskType.Purple:
        return field.GetChipSumHealth(M3ChipType.Purple, chipParam);
      case M3TaskType.Green:
        return field.GetChipSumHealth(M3ChipType.Green, chipParam);
      case M3TaskType.White:
        return field.GetChipSumHealth(M3ChipType.White, chipParam);
      case M3TaskType.RunicPlate:
        return field.GetCellSumHealth(M3CellType.RunicPlate);
      case M3TaskType.Stone:
        return field.GetChipSumHealth(M3ChipType.Stone, chipParam);
      // Combo and Bottle tasks count chips through GetChipSum instead of summing their health.
      case M3TaskType.Combo:
        return field.GetChipSum(M3ChipType.Combo, chipParam);
      case M3TaskType.Ice:
        return field.GetBonusSumHealth(M3ChipBonus.Ice);
      case M3TaskType.TrolFire:
        return field.GetBonusSumHealth(M3ChipBonus.TrolFire);
      case M3TaskType.Roots:
        return field.GetChipSumHealth(M3ChipType.Roots, chipParam);
      case M3TaskType.Egg:
        return field.GetChipSumHealth(M3ChipType.Egg, chipParam);
      case M3TaskType.Hidden:
        return field.GetHiddenSumHealth();
      case M3TaskType.Frog:
        // Frog ignores chipParam and always asks for all frogs.
        return field.GetChipSumHealth(M3ChipType.Frog, -1);
      case M3TaskType.Item1:
        return field.GetChipSumHealth(M3ChipType.Item1, chipParam);
      case M3TaskType.Item2:
        return field.GetChipSumHealth(M3ChipType.Item2, chipParam);
      case M3TaskType.TimerBomb:
        return field.GetBonusSumHealth(M3ChipBonus.TimerBomb);
      case M3TaskType.Web:
        return field.GetBonusSumHealth(M3ChipBonus.Web);
      case M3TaskType.Cursed:
        return field.GetBonusSumHealth(M3ChipBonus.Cursed);
      case M3TaskType.WebTotem:
        return field.GetChipSumHealth(M3ChipType.Totem, chipParam);
      // All single-colour box tasks share one query; the colour is expected to come in through
      // chipParam.
      case M3TaskType.ColorBoxRed:
      case M3TaskType.ColorBoxYellow:
      case M3TaskType.ColorBoxBlue:
      case M3TaskType.ColorBoxPurple:
      case M3TaskType.ColorBoxGreen:
      case M3TaskType.ColorBoxWhite:
        return field.GetChipSumHealth(M3ChipType.ColorBox, chipParam);
      // Adds the box totals for each of these explicit parameter values.
      case M3TaskType.ColorBoxRandom:
        return field.GetChipSumHealth(M3ChipType.ColorBox, 3) + field.GetChipSumHealth(M3ChipType.ColorBox, 5) + field.GetChipSumHealth(M3ChipType.ColorBox, 7) + field.GetChipSumHealth(M3ChipType.ColorBox, 6) + field.GetChipSumHealth(M3ChipType.ColorBox, 4) + field.GetChipSumHealth(M3ChipType.ColorBox, 8) + field.GetChipSumHealth(M3ChipType.ColorBox, 2);
      case M3TaskType.Bottle:
        return field.GetChipSum(M3ChipType.Bottle, chipParam);
      default:
        return 0;
    }
  }

  /// <summary>
  /// Gives the bonus that two swapped bonus chips merge into; the check is symmetric in from and
  /// to. Two line bombs in any directions give CrossBomb, a line bomb with an area bomb gives the
  /// matching directional area bomb, and two area bombs give BigAreaBomb. health is always 1 here.
  /// </summary>
  public static M3ChipBonus CanCombined(M3ChipBonus from, M3ChipBonus to, out int health)
  {
    health = 1;
    if(from == M3ChipBonus.None || to == M3ChipBonus.None)
      return M3ChipBonus.None;
    if((from == M3ChipBonus.VertBomb || from == M3ChipBonus.HorBomb) && (to == M3ChipBonus.VertBomb || to == M3ChipBonus.HorBomb))
      return M3ChipBonus.CrossBomb;
    if(from == M3ChipBonus.HorBomb && to == M3ChipBonus.AreaBomb || from == M3ChipBonus.AreaBomb && to == M3ChipBonus.HorBomb)
      return M3ChipBonus.HorAreaBomb;
    if(from == M3ChipBonus.VertBomb && to == M3ChipBonus.AreaBomb || from == M3ChipBonus.AreaBomb && to == M3ChipBonus.VertBomb)
      return M3ChipBonus.VertAreaBomb;
    if(from == M3ChipBonus.AreaBomb && to == M3ChipBonus.AreaBomb)
      return M3ChipBonus.BigAreaBomb;
    return M3ChipBonus.None;
  }

  /// <summary>
  /// Scans each place once. It tests only the east and south swaps, so each adjacent pair is tried
  /// from one side only. Results go into Tips through the Setup overloads for combos, bonus merges
  /// and swap-ability moves.
  /// </summary>
  public static void FindTips(M3Field field)
  {
    Match3Helper.Tips.Clear();
    for(int index = 0; index < M3Field.Size; ++index)
    {
      M3Place m3Place = field.Place(index);
      if(!m3Place.Chip.IsEmpty && m3Place.Chip.CanMove)
      {
        M3Place eastNeighbour = m3Place.MoveNeighbours[M3Field.DirE];
        // field.Combos is read right after HaveCombosAfterSwap, so it holds the combos of that
        // same trial swap.
        if(!eastNeighbour.Chip.IsEmpty && eastNeighbour.Chip.CanMove && field.HaveCombosAfterSwap(index, index + 1))
          Match3Helper.Tips.GetNewTips().Setup(index, index + 1, field.Combos);
        M3Place southNeighbour = m3Place.MoveNeighbours[M3Field.DirS];
        if(!southNeighbour.Chip.IsEmpty && southNeighbour.Chip.CanMove && field.HaveCombosAfterSwap(index, index + M3Field.Width))
          Match3Helper.Tips.GetNewTips().Setup(index, index + M3Field.Width, field.Combos);
        int health;
        // A chip without a bonus makes CanCombined return None, so this branch adds tips only for
        // pairs that both carry bonuses.
        M3ChipBonus to = Match3Helper.CanCombined(m3Place.Chip.Bonus, eastNeighbour.Chip.Bonus, out health);
        if(to != M3ChipBonus.None)
        {
          // Bonus merges are stored in both directions, because either chip may be the one
          // dragged.
          Match3Helper.Tips.GetNewTips().Setup(index, index + 1, to);
          Match3Helper.Tips.GetNewTips().Setup(index + 1, index, to);
        }
        to = Match3Helper.CanCombined(m3Place.Chip.Bonus, southNeighbour.Chip.Bonus, out health);
        if(to != M3ChipBonus.None)
        {
          Match3Helper.Tips.GetNewTips().Setup(index, index + M3Field.Width, to);
          Match3Helper.Tips.GetNewTips().Setup(index + M3Field.Width, index, to);
        }
        // A chip with a swap ability gets a tip toward every movable colour chip in all four
        // directions, not just east and south.
        if(m3Place.Chip.HaveSwapFunc)
        {
          M3Chip chip = m3Place.MoveNeighbours[M3Field.DirN].Chip;
          if(chip.IsColor && chip.CanMove)
            Match3Helper.Tips.GetNewTips().Setup(index, index - M3Field.Width, true);
          chip = m3Place.MoveNeighbours[M3Field.DirE].Chip;
          if(chip.IsColor && chip.CanMove)
            Match3Helper.Tips.GetNewTips().Setup(index, index + 1, true);
          chip = m3Place.MoveNeighbours[M3Field.DirS].Chip;
          if(chip.IsColor && chip.CanMove)
            Match3Helper.Tips.GetNewTips().Setup(index, index + M3Field.Width, true);
          chip = m3Place.MoveNeighbours[M3Field.DirW].Chip;
          if(chip.IsColor && chip.CanMove)
            Match3Helper.Tips.GetNewTips().Setup(index, index - 1, true);
        }
      }
    }
  }

  /// <summary>
  /// Rebuilds the counter in two passes, tasks first and then iteration specials. Because task
  /// entries are added first, a later iteration entry with the same chip type and no bonus is
  /// skipped.
  /// </summary>
  public static void GenerateSpecialSpawnCounters(
    M3Level level,
    int iteration,
    M3Field field,
    M3SpecialSpawnManager counter)
  {
    counter.Clear();
    for(int index = 0; index < level.Tasks.Length; ++index)
    {
      M3Task task = level.Tasks[index];
      if(task.IsValid && task.Value > 0 && task.IsSpecialSpawn)
      {
        M3ChipType specialSpawnChip = task.GetSpecialSpawnChip();
        if(specialSpawnChip != M3ChipType.None)
        {
          M3ChipBonus specialSpawnBonus = task.GetSpecialSpawnBonus();
          int specialSpawnParam1 = task.GetSpecialSpawnParam1();
          // The task entry gets the task target minus what is already on the field; for example, a
          // target of 10 with 4 health present passes 6.
          if(!counter.Contains(specialSpawnChip, M3ChipBonus.None))
            counter.Add(new M3SpecialSpawn(specialSpawnChip, specialSpawnBonus, 0, specialSpawnParam1, 0, task.Value - Match3Helper.GetHealthForTask((ISumHealthGetter) field, task.Type, specialSpawnParam1), -1, 0));
        }
      }
    }
    M3Iteration currentIteration = level.Iterations[iteration];
    // SpecialChance, SpecialLimit and SpecialChip are parallel arrays read at the same index; an
    // entry needs a positive chance, a positive limit and a chip.
    for(int index = 0; index < currentIteration.SpecialChance.Length; ++index)
    {
      if(currentIteration.SpecialChance[index] > 0 && currentIteration.SpecialLimit[index] > 0 && currentIteration.SpecialChip[index] != null)
      {
        M3Chip m3Chip = currentIteration.SpecialChip[index];
        if(m3Chip.Type != M3ChipType.None && !counter.Contains(m3Chip.Type, m3Chip.Bonus))
          counter.Add(new M3SpecialSpawn(m3Chip.Type, m3Chip.Bonus, m3Chip.BonusHealth, m3Chip.Param1, m3Chip.CurParam1, -1, currentIteration.SpecialLimit[index], currentIteration.SpecialChance[index]));
      }
    }
  }

  /// <summary>
  /// None works as a wildcard for chip or bonus, but when both are None the method returns 0 at
  /// once and leaves cells untouched. Matching indices are appended, not replacing earlier
  /// contents, and cells may be null when only the count is needed.
  /// </summary>
  public static int GetCellsWith(
    M3Field field,
    M3ChipType chip,
    M3ChipBonus bonus,
    List<int> cells)
  {
    bool checkChip = chip != M3ChipType.None;
    bool checkBonus = bonus != M3ChipBonus.None;
    if(!checkChip && !checkBonus)
      return 0;
    int count = 0;
    for(int index = 0; index < M3Field.Size; ++index)
    {
      M3Chip placeChip = field.Place(index).Chip;
      if((!checkChip || placeChip.Type == chip) && (!checkBonus || placeChip.Bonus == bonus))
      {
        ++count;
        if(cells != null)
          cells.Add(index);
      }
    }
    return count;
  }

  /// <summary>
  /// Like the overload above, but every place must also have the given cell type.
  /// </summary>
  public static int GetCellsWith(
    M3Field field,
    M3ChipType chip,
    M3ChipBonus bonus,
    M3CellType cell,
    List<int> cells)
  {
    // Unlike the first overload, passing None for both chip and bonus still matches every place of
    // the given cell type.
    int count = 0;
    for(int index = 0; index < M3Field.Size; ++index)
    {
      M3Place place = field.Place(index);
      if((chip == M3ChipType.None || place.Chip.Type == chip) && (bonus == M3ChipBonus.None || place.Chip.Bonus == bonus) && place.Cell.Type == cell)
      {
        ++count;
        if(cells != null)
          cells.Add(index);
      }
    }
    return count;
  }

  /// <summary>
  /// A random side neighbour that matter can root into: a simple cell holding a chip that can be
  /// rooted. Null when there is none.
  /// </summary>
  public static M3Place GetRandomNeighbourForRooting(M3Place place)
  {
    Match3Helper.Neighbours.Clear();
    // Only even Neighbours indices are visited; a negative Idx marks a neighbour that is skipped.
    for(int index = 0; index < place.Neighbours.Length; index += 2)
    {
      M3Place neighbour = place.Neighbours[index];
      if(neighbour.Idx >= 0 && neighbour.Cell.Type == M3CellType.Simple && neighbour.Chip.CanBeRooted)
        Match3Helper.Neighbours.Add(neighbour);
    }
    if(Match3Helper.Neighbours.Count == 0)
      return (M3Place) null;
    return Match3Helper.Neighbours[Helper.SyncRand(0, Match3Helper.Neighbours.Count)];
  }

  /// <summary>
  /// Because the loop breaks at the first match, the buffer holds at most one place, so the random
  /// pick always returns the first qualifying even-index neighbour.
  /// </summary>
  public static M3Place GetRandomCrystalNeighbour(M3Place place)
  {
    Match3Helper.Neighbours.Clear();
    for(int index = 0; index < place.Neighbours.Length; index += 2)
    {
      M3Place neighbour = place.Neighbours[index];
      if(neighbour.Chip.CanBeDestroy && neighbour.Chip.IsColor && neighbour.Chip.Bonus == M3ChipBonus.None)
      {
        Match3Helper.Neighbours.Add(neighbour);
        break;
      }
    }
    if(Match3Helper.Neighbours.Count == 0)
      return (M3Place) null;
    return Match3Helper.Neighbours[Helper.SyncRand(0, Match3Helper.Neighbours.Count)];
  }

  /// <summary>
  /// Linear search through every chain's places, so chain building costs grow with chain count and
  /// length.
  /// </summary>
  private static bool IsChained(List<M3Chain> chains, M3Place element)
  {
    for(int index = 0; index < chains.Count; ++index)
    {
      if(chains[index].Places.Contains(element))
        return true;
    }
    return false;
  }

  /// <summary>
  /// The cell's Health encodes the chain direction: 1 north, 2 east, 3 south, and any other value
  /// west.
  /// </summary>
  public static M3Place GetChainNeighbour(M3Place place)
  {
    if(place.Cell.Health == 1)
      return place.Neighbours[M3Field.DirN];
    if(place.Cell.Health == 2)
      return place.Neighbours[M3Field.DirE];
    if(place.Cell.Health == 3)
      return place.Neighbours[M3Field.DirS];
    return place.Neighbours[M3Field.DirW];
  }

  /// <summary>
  /// Gives the opposite of GetChainNeighbour for the same Health code, that is, the place this cell
  /// would be reached from on a straight run.
  /// </summary>
  public static M3Place GetChainNeighbourReverse(M3Place place)
  {
    if(place.Cell.Health == 1)
      return place.Neighbours[M3Field.DirS];
    if(place.Cell.Health == 2)
      return place.Neighbours[M3Field.DirW];
    if(place.Cell.Health == 3)
      return place.Neighbours[M3Field.DirN];
    return place.Neighbours[M3Field.DirE];
  }

  /// <summary>
  /// Checks every neighbour index, not only the sides, for a same-type cell whose chain direction
  /// points at place; returns the first found or null.
  /// </summary>
  public static M3Place GetChainNeighbourDirToMe(M3Place place, M3CellType type)
  {
    for(int index = 0; index < place.Neighbours.Length; ++index)
    {
      M3Place neighbour = place.Neighbours[index];
      if(neighbour.Cell != null && neighbour.Cell.Type == type && Match3Helper.GetChainNeighbour(neighbour) == place)
        return neighbour;
    }
    return (M3Place) null;
  }

  /// <summary>
  /// Each unchained cell of the given type starts a new chain. The walks run forward from it,
  /// backward along the reversed direction, and then twice from whatever neighbour points at the
  /// current head. The chain is added to chains before walking, so IsChained also stops a walk that
  /// returns to its own cells; that is how rings end.
  /// </summary>
  public static void BuildChains(List<M3Chain> chains, M3Field field, M3CellType type)
  {
    chains.Clear();
    for(int index = 0; index < M3Field.Size; ++index)
    {
      M3Place start = field.Place(index);
      if(start.Cell.Type == type && !Match3Helper.IsChained(chains, start))
      {
        M3Chain m3Chain = new M3Chain();
        chains.Add(m3Chain);
        M3Place place;
        for(place = start; place.Cell != null && place.Cell.Type == type && !Match3Helper.IsChained(chains, place); place = Match3Helper.GetChainNeighbour(place))
          m3Chain.Places.Add(place);
        for(place = Match3Helper.GetChainNeighbourReverse(start); place.Cell != null && place.Cell.Type == type && !Match3Helper.IsChained(chains, place); place = Match3Helper.GetChainNeighbourReverse(place))
          m3Chain.Places.Insert(0, place);
        for(place = Match3Helper.GetChainNeighbourDirToMe(m3Chain.Places[0], type); place != null && place.Cell != null && place.Cell.Type == type && !Match3Helper.IsChained(chains, place); place = Match3Helper.GetChainNeighbourReverse(place))
          m3Chain.Places.Insert(0, place);
        for(place = Match3Helper.GetChainNeighbourDirToMe(m3Chain.Places[0], type); place != null && place.Cell != null && place.Cell.Type == type && !Match3Helper.IsChained(chains, place); place = Match3Helper.GetChainNeighbourReverse(place))
          m3Chain.Places.Insert(0, place);
        // Example: a 2x2 ring with Health 2, 3, 4, 1 going top-left, top-right, bottom-right,
        // bottom-left. The forward walk collects all four, and bottom-left points north to
        // top-left, so Loop is true.
        m3Chain.Loop = Match3Helper.GetChainNeighbour(m3Chain.Places[m3Chain.Places.Count - 1]) == m3Chain.Places[0];
      }
    }
  }

  public static bool ComboContainsCell(List<M3CmdItem> combo, int cell)
  {
    for(int index = 0; index < combo.Count; ++index)
    {
      if(combo[index].Cell == cell)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Converts center to column and row (row-major), then takes half-extents of width/2 and height/2
  /// clamped to the board, so width 2 covers the same columns as width 3. On a 9-wide board, center
  /// 10 with a 3x3 area returns 9 places; center 0 clips to 4. Places come row by row, and a center
  /// past the last row gives an empty list.
  /// </summary>
  public static List<M3Place> GetArea(
    M3Field field,
    int center,
    int width,
    int height,
    bool skipHole = false)
  {
    List<M3Place> m3PlaceList = new List<M3Place>();
    int x = center % M3Field.Width;
    int y = center / M3Field.Width;
    if(y >= M3Field.Height)
      return m3PlaceList;
    int minX = x - width / 2;
    int maxX = x + width / 2;
    int minY = y - height / 2;
    int maxY = y + height / 2;
    if(minX < 0)
      minX = 0;
    if(maxX >= M3Field.Width)
      maxX = M3Field.Width - 1;
    if(minY < 0)
      minY = 0;
    if(maxY >= M3Field.Height)
      maxY = M3Field.Height - 1;
    for(int row = minY; row <= maxY; ++row)
    {
      for(int column = minX; column <= maxX; ++column)
      {
        M3Place m3Place = field.Place(column + row * M3Field.Width);
        // With skipHole set, Space cells are left out; otherwise every place in the rectangle is
        // returned.
        if(!m3Place.Cell.IsSpace || !skipHole)
          m3PlaceList.Add(m3Place);
      }
    }
    return m3PlaceList;
  }

  /// <summary>
  /// View-side twin of the method above. Here a hole is any cell of type Space.
  /// </summary>
  public static List<M3PlaceView> GetArea(
    M3FieldView field,
    int center,
    int width,
    int height,
    bool skipHole = false)
  {
    // A new list is built on each call, so callers may keep or change it.
    List<M3PlaceView> m3PlaceViewList = new List<M3PlaceView>();
    int x = center % M3Field.Width;
    int y = center / M3Field.Width;
    if(y >= M3Field.Height)
      return m3PlaceViewList;
    int minX = x - width / 2;
    int maxX = x + width / 2;
    int minY = y - height / 2;
    int maxY = y + height / 2;
    if(minX < 0)
      minX = 0;
    if(maxX >= M3Field.Width)
      maxX = M3Field.Width - 1;
    if(minY < 0)
      minY = 0;
    if(maxY >= M3Field.Height)
      maxY = M3Field.Height - 1;
    for(int row = minY; row <= maxY; ++row)
    {
      for(int column = minX; column <= maxX; ++column)
      {
        M3PlaceView m3PlaceView = field.Place(column + row * M3Field.Width);
        if(m3PlaceView.Cell.Type != M3CellType.Space || !skipHole)
          m3PlaceViewList.Add(m3PlaceView);
      }
    }
    return m3PlaceViewList;
  }
}
