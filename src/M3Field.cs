/*
 * Keeps an 8x8 match-three board as an array of places, each holding a cell and a chip and linked
 * to its neighbours in eight directions, with one shared dummy place standing in for every
 * off-board or blocked link. Setup loads a level, rebuilds the links, draws random colours without
 * adding to the matches already on the board, and gathers the field functions. DoUpdate then runs
 * one tick in a fixed order: collect matches, spawn and drop chips, trigger bottom-row chips, run
 * queued waiters, and call the field functions, adding their turn callback after a move. Each
 * visible change is pushed onto M3CmdQueue, and the drop steps of one CheckDropDown call share a
 * single drop command. Swap checks and applies a player move, and ShowStarFall turns the moves
 * that are left into bombs and then chains their detonations through waiters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Places are indexed row by row as x + y * Width with row 0 at the top, so north is idx - Width
/// and south is idx + Width.
/// </summary>
internal class M3Field : ISumHealthGetter {
  public static readonly int Width = 8;
  public static readonly int Height = 8;
  public static readonly int Size = Width * Height;

  /// <summary>
  /// Directions are numbered clockwise from north and index both Neighbours and MoveNeighbours of a
  /// place.
  /// </summary>
  public static readonly int DirN = 0;
  public static readonly int DirNE = 1;
  public static readonly int DirE = 2;
  public static readonly int DirSE = 3;
  public static readonly int DirS = 4;
  public static readonly int DirSW = 5;
  public static readonly int DirW = 6;
  public static readonly int DirNW = 7;

  /// <summary>
  /// A single chip object marks every empty place, so emptiness is tested with IsEmpty, and any
  /// write to this object is seen by all empty places at once.
  /// </summary>
  readonly M3Chip _empty = new M3Chip();
  /// <summary>
  /// The dummy is its own neighbour in every direction and holds the empty chip, so neighbour
  /// chains never reach null and chip checks past the edge read as empty.
  /// </summary>
  readonly M3Place _dummy = new M3Place();
  readonly M3Place[] _state = new M3Place[Size];
  /// <summary>
  /// Callbacks added during a tick go to _newWaiters and are moved here at the start of the next
  /// DoUpdate, so a callback that queues another one never changes the list being enumerated.
  /// </summary>
  readonly List<M3Waiter> _waiters = new List<M3Waiter>();
  readonly List<M3Waiter> _newWaiters = new List<M3Waiter>();

  M3Level _level;

  readonly List<int> _emmiters = new List<int>();
  readonly List<int> _specialEmmiters = new List<int>();
  /// <summary>
  /// Filled by RegSpecialSpawn and drained by special emitters when the spawn counters offer
  /// nothing.
  /// </summary>
  readonly Queue<M3SpecialSpawn> _specialSpawn = new Queue<M3SpecialSpawn>();
  readonly M3SpecialSpawnManager _specialSpawnCount = new M3SpecialSpawnManager();

  readonly M3ComboPool _combos = new M3ComboPool();

  /// <summary>
  /// Set by a successful Swap and cleared by DoUpdate, so OnTurn fires once per accepted move.
  /// </summary>
  bool _wasMove;

  /// <summary>
  /// Reused buffer for the path found by CanDropDown or CanCrossDrop, holding place indices in fall
  /// order.
  /// </summary>
  readonly List<int> _crossPath = new List<int>(Height);

  /// <summary>
  /// Chip and cell functions are added only when not already present, but task and boss functions
  /// are added without that check.
  /// </summary>
  readonly List<IFieldFunc> _funcs = new List<IFieldFunc>(3);

  bool _botMode;

  readonly M3Save _save = new M3Save();

  /// <summary>
  /// Counts accepted swaps since the last Setup.
  /// </summary>
  int _makedMoves;

  /// <summary>
  /// _level is still null here, so HaveShelf returns false and MoveNeighbours equal Neighbours;
  /// Setup rebuilds the links once shelves are known. Names read "[x;y]", for example index 10
  /// gives "[2;1]".
  /// </summary>
  public M3Field() {
    _empty.IsEmpty = true;
    _dummy.Chip = _empty;
    _dummy.Name = "dummy";
    _dummy.Idx = -1;

    for (var i = 0; i < _state.Length; i++) {
      _state[i] = new M3Place();
      _state[i].Name = "[" + i % Width + ";" + i / Width + "]";
      _state[i].Idx = i;
      _state[i].Field = this;
    }
    for (var i = 0; i < _dummy.Neighbours.Length; i++) {
      _dummy.Neighbours[i] = _dummy;
      _dummy.MoveNeighbours[i] = _dummy;
    }

    for (var i = 0; i < _state.Length; i++) {
      InitNeighbours(i);
    }
  }

  public void Setup(M3Level level, long random) {
    _level = level;

    IsStarFall = false;

    _makedMoves = 0;
    _save.Moves.Clear();
    _save.Level = _level.Copy();
    _save.Random = random;
    _save.Iteration = GameData.Iteration;
    _save.LevelId = GameData.LevelId;

    Match3Helper.InitWeights();

    if (!_botMode) {
      _save.Save();
    }

    _waiters.Clear();
    _newWaiters.Clear();

    // The saved seed is handed to Helper before any colour is drawn below, and the same value is
    // stored in _save.
    Helper.SetRandomize(_save.Random);
    // Neighbours are rebuilt here because the new level may have shelves that cut move links.
    for (var i = 0; i < _state.Length; i++) {
      InitNeighbours(i);
    }

    for (var i = 0; i < _state.Length; i++) {
      _state[i].Cell = _level.Cells[i];
      _state[i].Cell.OnSpawn();
      // A space cell always gets the shared empty chip, whatever the level lists for that index.
      _state[i].Chip = _level.Cells[i].IsSpace ? _empty : _level.Chips[i];

      // A space cell above another space cell loses its lower diagonal links; only Neighbours
      // change here, not MoveNeighbours.
      if (_state[i].Cell.IsSpace
          && _state[i].Neighbours[DirS].Cell != null
          && _state[i].Neighbours[DirS].Cell.IsSpace) {
        _state[i].Neighbours[DirSE] = _dummy;
        _state[i].Neighbours[DirSW] = _dummy;
      }
    }

    for (var i = 0; i < _state.Length; i++) {
      if (_state[i].Cell.IsSpace
          && _state[i].Neighbours[DirS].Cell != null
          && _state[i].Neighbours[DirS].Cell.IsSpace) {
        _state[i].Neighbours[DirSE] = _dummy;
        _state[i].Neighbours[DirSW] = _dummy;
      }
    }

    // The starting match count is the baseline: each Random chip is redrawn until its colour
    // differs from the ignored one and the count does not rise above it. For example, with a
    // baseline of 0, a colour that completes a row of three gives 1, so it is drawn again.
    var combos = CheckCombos();
    for (var i = 0; i < _state.Length; i++) {
      var chip = _state[i].Chip;
      if (!chip.IsEmpty && chip.Type == M3ChipType.Random) {
        var ignore = M3ChipType.Random;
        // A bottle directly below keeps its colour in Param1, and that colour is excluded for this
        // chip.
        if (_state[i].Neighbours[M3Field.DirS].Chip.Type == M3ChipType.Bottle) {
          ignore = (M3ChipType) _state[i].Neighbours[M3Field.DirS].Chip.Param1;
        }

        do {
          chip.Type = Match3Helper.GetRandomColor(i);
        } while (ignore == chip.Type || CheckCombos() > combos);
      }

      // false marks a chip placed at setup; CheckSpawns passes true for chips made by emitters.
      chip.OnSpawn(this, i, false);

      var param1 = chip.Ext<M3ColoredChipDataExt>();
      if (param1 != null && param1.Color == M3ChipType.Random) {
        chip.Param1 = (int) Match3Helper.GetRandomColor(i);
      }

      // The place to the north has a smaller index and was resolved earlier in this loop, so its
      // final colour is the one the bottle must differ from.
      var bottle = chip.Ext<M3BottleChipDataExt>();
      if (bottle != null && bottle.Color == M3ChipType.Random) {
        var ignore = (int) _state[i].Neighbours[DirN].Chip.Type;
        do {
          chip.Param1 = (int) Match3Helper.GetRandomColor(i);
        } while (ignore == chip.Param1);
      }
    }

    Match3Helper.Tips.Clear();
    Match3Helper.FindTips(this);
    // A level needs at least two possible moves, or one in a tutorial. Regenerate(2) binds to the
    // int overload, which rerolls colours without pushing a regenerate command.
    if (Match3Helper.Tips.Count < (_level.IsTutorial ? 1 : 2)) {
      Regenerate(2);
    }

    Match3Helper.SetupEmmiters(_level, _emmiters, _specialEmmiters);
    Match3Helper.GenerateSpecialSpawnCounters(_level, GameData.Iteration, this, _specialSpawnCount);

    _funcs.Clear();

    // Field functions are gathered from the valid tasks, then from chips and cell types on the
    // board, then from the boss of the current iteration, and OnStart runs only after all have
    // been gathered.
    for (var i = 0; i < _level.Tasks.Length; i++) {
      if (!_level.Tasks[i].IsValid) {
        continue;
      }

      var func = FuncFabric.GetField(_level.Tasks[i].Type);
      if (func != null) {
        _funcs.Add(func);
      }
    }

    for (var i = 0; i < _state.Length; i++) {
      var chip = _state[i].Chip;
      if (!chip.IsEmpty) {
        UpdateFieldFuncsFromChip(chip);
      }
      var func = FuncFabric.GetField(_state[i].Cell.Type);
      if (func != null && !_funcs.Contains(func)) {
        _funcs.Add(func);
      }
    }

    _specialSpawnCount.AddFuncs(_funcs);

    var boss = _level.Iterations[GameData.Iteration].Boss;
    if (boss != null && !string.IsNullOrEmpty(boss.Prefab)) {
      _funcs.Add(FuncFabric.BossFunc);
      boss.AddFuncs(_funcs);
    }

    for (var i = 0; i < _funcs.Count; i++) {
      _funcs[i].OnStart(this);
    }
  }

  /// <summary>
  /// Shelves are bit masks. Vertical ones are indexed by row with a bit per column edge, and
  /// horizontal ones by column with a bit per row edge; left false moves to the next bit, so the
  /// right edge of a cell is the left edge of the next one. For cell 10 (x 2, y 1): left is
  /// ShelfsVert[1] bit 2, right is bit 3, top is ShelfsHor[2] bit 1, bottom is bit 2.
  /// </summary>
  bool HaveShelf(int cell, bool isVert, bool left) {
    if (_level == null) {
      return false;
    }
    if (isVert) {
      var c = cell / Width;
      var r = cell % Width;
      if (!left) {
        r++;
      }
      return (_level.ShelfsVert[c] & 1 << r) != 0;
    } else {
      var c = cell % Width;
      var r = cell / Width;
      if (!left) {
        r++;
      }
      return (_level.ShelfsHor[c] & 1 << r) != 0;
    }
  }

  /// <summary>
  /// Off-board links point to the dummy. MoveNeighbours start as a copy of Neighbours, then shelves
  /// replace links with the dummy, including diagonals that would pass between two shelf segments.
  /// </summary>
  void InitNeighbours(int cell) {
    var place = _state[cell];
    var left = cell % Width;
    var top = cell / Width;

    place.Neighbours[DirN] = top == 0 ? _dummy : _state[cell - Width];
    place.Neighbours[DirNE] = left == Width - 1 || top == 0 ? _dummy : _state[cell - Width + 1];
    place.Neighbours[DirE] = left == Width - 1 ? _dummy : _state[cell + 1];
    place.Neighbours[DirSE] = left == Width - 1 || top == Height - 1
        ? _dummy
        : _state[cell + Width + 1];
    place.Neighbours[DirS] = top == Height - 1 ? _dummy : _state[cell + Width];
    place.Neighbours[DirSW] = left == 0 || top == Height - 1 ? _dummy : _state[cell + Width - 1];
    place.Neighbours[DirW] = left == 0 ? _dummy : _state[cell - 1];
    place.Neighbours[DirNW] = left == 0 || top == 0 ? _dummy : _state[cell - Width - 1];

    for (var i = 0; i < place.Neighbours.Length; i++) {
      place.MoveNeighbours[i] = place.Neighbours[i];
    }

    if (HaveShelf(cell, true, true)) {
      place.MoveNeighbours[DirW] = _dummy;
      // The index check keeps the bottom row from reading shelves of a row below the board.
      if (cell + Width < Size && HaveShelf(cell + Width, true, true)) {
        place.MoveNeighbours[DirSW] = _dummy;
      }
    }
    if (HaveShelf(cell, true, false)) {
      place.MoveNeighbours[DirE] = _dummy;
      if (cell + Width < Size && HaveShelf(cell + Width, true, false)) {
        place.MoveNeighbours[DirSE] = _dummy;
      }
    }
    // A shelf under the cell blocks the fall south, and a diagonal is blocked too when the shelf
    // goes on under the side neighbour or meets a vertical shelf on that side.
    if (HaveShelf(cell, false, false)) {
      place.MoveNeighbours[DirS] = _dummy;
      if (left != 0) {
        if (HaveShelf(cell - 1, false, false) || HaveShelf(cell, true, true)) {
          place.MoveNeighbours[DirSW] = _dummy;
        }
      }
      if (left != Width - 1) {
        if (HaveShelf(cell + 1, false, false) || HaveShelf(cell, true, false)) {
          place.MoveNeighbours[DirSE] = _dummy;
        }
      }
    }
    if (HaveShelf(cell, false, true)) {
      place.MoveNeighbours[DirN] = _dummy;
    }

    // Blocks the south-west diagonal at a corner formed by a shelf under the west neighbour and a
    // left shelf on the cell below; the next check does the same on the east side.
    if (left != 0 && HaveShelf(cell - 1, false, false)
        && cell + Width < Size && HaveShelf(cell + Width, true, true)) {
      place.MoveNeighbours[DirSW] = _dummy;
    }
    if (left != Width - 1 && HaveShelf(cell + 1, false, false)
        && cell + Width < Size && HaveShelf(cell + Width, true, false)) {
      place.MoveNeighbours[DirSE] = _dummy;
    }
  }

  /// <summary>
  /// Counts the run of one colour starting at place and including it, stopping at an empty,
  /// differently coloured or already combined place; the dummy stops it because it holds the empty
  /// chip. Colours A A A B going east give 3.
  /// </summary>
  int NumSameColors(M3Place place, int dir) {
    var n = place.Neighbours[dir];
    if (!n.Chip.IsEmpty && n.Chip.Color == place.Chip.Color && !n.IsCombined) {
      return 1 + NumSameColors(n, dir);
    }
    return 1;
  }

  /// <summary>
  /// Adds place and the rest of its run in dir to the combo, marking each as combined so the scan
  /// in CheckCombos skips them.
  /// </summary>
  void FeelCombo(M3Place place, int dir, M3Combo combo) {
    combo.Places.Add(place);
    place.IsCombined = true;

    var n = place.Neighbours[dir];
    if (!n.Chip.IsEmpty && n.Chip.Color == place.Chip.Color && !n.IsCombined) {
      FeelCombo(n, dir, combo);
    }
  }

  /// <summary>
  /// Scans places in index order and skips chips with colour 0. A run of three or more going east
  /// becomes a horizontal combo, and each chip in it may add a run going south. Otherwise a run
  /// going south becomes a vertical combo, and rows below its top may add chips to the sides.
  /// Combos stay in _combos for the caller, and the returned value is their count.
  /// </summary>
  public int CheckCombos() {
    _combos.Clear();

    var i = 0;

    while (i < _state.Length) {
      var p = _state[i];

      if (p.Chip.IsEmpty || p.Chip.Color == 0 || p.IsCombined) {
        i++;
        continue;
      }

      var n = NumSameColors(p, DirE);
      if (n >= 3) {
        var combo = _combos.GetNewCombo(M3Combo.Horizontal);
        FeelCombo(p, DirE, combo);
        for (var j = 0; j < n; j++) {
          var k = NumSameColors(_state[i + j], DirS);
          if (k >= 3) {
            // Attaching a crossing run makes the combo Mixed only when the main run is shorter
            // than 5.
            combo.Form = n < 5 ? M3Combo.Mixed : M3Combo.Horizontal;
            // The first chip of the downward run is already in the combo, so filling starts one
            // row below it.
            FeelCombo(_state[i + j + Width], DirS, combo);
          }
        }

        // The whole horizontal run is skipped at once because its places are already combined.
        i += n;
        continue;
      }
      n = NumSameColors(p, DirS);
      if (n >= 3) {
        var combo = _combos.GetNewCombo(M3Combo.Vertical);
        FeelCombo(p, DirS, combo);
        for (var j = 1; j < n; j++) {
          // Both side counts include the centre chip, so 3 means two more chips on that side, and
          // 2 on both sides makes a crossing line of three. For example, a column of A at x 3,
          // rows 0 to 2, with A at (2,1) and (4,1) gives 2 and 2 at j = 1 and a Mixed combo of 5.
          var rRC = NumSameColors(_state[i + j * Width], DirE);
          if (rRC >= 3) {
            combo.Form = n < 5 ? M3Combo.Mixed : M3Combo.Vertical;
            FeelCombo(_state[i + 1 + j * Width], DirE, combo);
          }

          var lRC = NumSameColors(_state[i + j * Width], DirW);
          if (lRC >= 3) {
            combo.Form = n < 5 ? M3Combo.Mixed : M3Combo.Vertical;
            FeelCombo(_state[i - 1 + j * Width], DirW, combo);
            if (rRC == 2) {
              FeelCombo(_state[i + 1 + j * Width], DirE, combo);
            }
          } else if (rRC >= 3) {
            if (lRC > 1) {
              FeelCombo(_state[i - 1 + j * Width], DirW, combo);
            }
          } else if (lRC == 2 && rRC == 2) {
            combo.Form = n < 5 ? M3Combo.Mixed : M3Combo.Vertical;
            FeelCombo(_state[i + 1 + j * Width], DirE, combo);
            FeelCombo(_state[i - 1 + j * Width], DirW, combo);
          }
        }
      }
      i++;
    }

    // Combined marks are cleared so the next call starts fresh, while the combos themselves are
    // kept.
    for (var c = 0; c < _combos.Count; c++) {
      var combo = _combos.GetCombo(c);
      for (var j = 0; j < combo.Places.Count; j++) {
        combo.Places[j].IsCombined = false;
      }
    }

    return _combos.Count;
  }

  /// <summary>
  /// Moves the chip straight down through empty places along move links, passing over space cells
  /// without landing on them, and emits one move step per landing. A chip at row 2 with rows 3 and
  /// 4 empty and row 5 full ends at row 4 after two steps.
  /// </summary>
  void DoDropChip(M3Place what) {
    var placeDown = what.MoveNeighbours[DirS];
    while (placeDown != _dummy && placeDown.Chip.IsEmpty) {
      var space = _level.Cells[placeDown.Idx].IsSpace;
      if (!space) {
        placeDown.Chip = what.Chip;
        what.Chip = _empty;
        placeDown.Chip.LastDropTime = Helper.LocalTimeStampMs;
        DropCmd.AddStep(new M3CmdMoveStep(what.Idx, placeDown.Chip.Uid, placeDown.Idx));
        what = placeDown;
      }
      placeDown = placeDown.MoveNeighbours[DirS];
    }
  }

  /// <summary>
  /// Records the straight fall in path and returns true once it reaches an empty non-space place. A
  /// fall over space cells only tries a diagonal from the place above where it stopped, and if that
  /// fails the path is cleared and a diagonal from what itself is tried. Recursion with
  /// CanCrossDrop continues through further space cells.
  /// </summary>
  bool CanDropDown(M3Place what, List<int> path) {
    var wasSpace = false;
    var placeDown = what.MoveNeighbours[DirS];
    while (placeDown != _dummy && placeDown.Chip.IsEmpty) {
      path.Add(placeDown.Idx);

      var space = _level.Cells[placeDown.Idx].IsSpace;
      if (!space) {
        return true;
      }
      wasSpace = space;
      placeDown = placeDown.MoveNeighbours[DirS];
    }

    if (wasSpace && placeDown != what && CanCrossDrop(placeDown.MoveNeighbours[DirN], path)) {
      return true;
    }

    path.Clear();
    return CanCrossDrop(what, path);
  }

  bool CanCrossDrop(M3Place what, List<int> path) {
    // Columns 4 to 7 try south-west first and columns 0 to 3 try south-east first, so chips lean
    // toward the middle; Width / 2 is 4.
    var isLeft = (what.Idx % Width) >= Width / 2;
    var dirSW = isLeft ? DirSW : DirSE;
    var dirSE = isLeft ? DirSE : DirSW;
    var placeDown = what.MoveNeighbours[dirSW];
    if (placeDown != _dummy && placeDown.Chip.IsEmpty) {
      path.Add(placeDown.Idx);
      if (_level.Cells[placeDown.Idx].IsSpace) {
        if (CanDropDown(placeDown, path)) {
          return true;
        }
      } else {
        return true;
      }
    }

    placeDown = what.MoveNeighbours[dirSE];
    if (placeDown != _dummy && placeDown.Chip.IsEmpty) {
      path.Add(placeDown.Idx);
      return _level.Cells[placeDown.Idx].IsSpace ? CanDropDown(placeDown, path) : true;
    }

    return false;
  }

  /// <summary>
  /// When a path exists, the chip is moved along each place in order, one move step per hop.
  /// </summary>
  void DoCrossDropChip(M3Place what) {
    _crossPath.Clear();
    if (!CanDropDown(what, _crossPath)) {
      _crossPath.Clear();
      if (!CanCrossDrop(what, _crossPath)) {
        return;
      }
    }

    for (var i = 0; i < _crossPath.Count; i++) {
      var pd = _state[_crossPath[i]];

      pd.Chip = what.Chip;
      what.Chip = _empty;
      pd.Chip.LastDropTime = Helper.LocalTimeStampMs;
      DropCmd.AddStep(new M3CmdMoveStep(what.Idx, pd.Chip.Uid, pd.Idx));
      what = pd;
    }
  }

  /// <summary>
  /// Created only when a step is added, and reset by each CheckDropDown, so one call yields at most
  /// one drop command.
  /// </summary>
  M3CmdDrop _dropCmd;
  M3CmdDrop DropCmd {
    get {
      if (_dropCmd == null) {
        _dropCmd = M3CmdQueue.Push(new M3CmdDrop());
      }
      return _dropCmd;
    }
  }

  /// <summary>
  /// Repeats passes until nothing moves. Each pass fills empty emitters, then makes straight falls
  /// column by column from the top; a diagonal fall is tried only when the pass had no straight
  /// fall or spawn. dropped drives the loop and droped is the overall result.
  /// </summary>
  bool CheckDropDown() {
    _dropCmd = null;
    bool droped = false;
    bool dropped = true;
    while (dropped) {
      dropped = CheckSpawns();
      if (dropped) {
        droped = true;
      }

      for (var c = 0; c < Width; c++) {
        var idx = c;
        for (var r = 0; r < Height; r++) {
          var place = _state[idx];
          idx += Width;
          if (place.Chip.IsEmpty || !place.Chip.CanDrop) {
            continue;
          }

          DoDropChip(place);

          if (place.Chip.IsEmpty) {
            // After a fall the column is scanned again from the top, because r++ turns -1 into 0.
            r = -1;
            idx = c;
            dropped = true;
            droped = true;
          }
        }
      }

      if (!dropped) {
        // Columns are taken from the edges inward, one entry for each of the 8 columns, scanning
        // from the bottom up. Only one diagonal fall is made before straight falls are tried
        // again.
        var cross = new int[] { 0, Width - 1, 1, Width - 2, 2, Width - 3, 3, Width - 4 };
        for (var i = 0; i < Width && !dropped; i++) {
          var idx = cross[i] + (Height - 1) * Width;
          for (var r = Height - 1; r >= 0; r--) {
            var place = _state[idx];
            idx -= Width;

            if (place.Chip.IsEmpty || !place.Chip.CanDrop) {
              continue;
            }

            DoCrossDropChip(place);

            if (place.Chip.IsEmpty) {
              dropped = true;
              droped = true;
              break;
            }
          }
        }
      }
    }

    return droped;
  }

  /// <summary>
  /// Only the lowest non-space place of each column is checked, even when its chip is empty, and a
  /// chip there with a last-line function gets OnLastLine.
  /// </summary>
  bool CheckLastLine() {
    bool has = false;
    for (var i = 0; i < Width; i++) {
      for (var j = Height - 1; j >= 0; j--) {
        var idx = i + j * Width;
        var p = _state[idx];

        if (p.Cell.Type == M3CellType.Space) {
          continue;
        }

        if (p.Chip.HaveLastLineFunc) {
          p.Chip.OnLastLine(this, p.Idx);
          has = true;
        }
        break;
      }
    }
    return has;
  }

  /// <summary>
  /// Fills each empty emitter with a new chip. A special emitter takes from the spawn counters
  /// first, then from the queue, and otherwise a plain random colour is used. A frog whose Param1
  /// is 2 gets a random colour in Param1.
  /// </summary>
  bool CheckSpawns() {
    var ch = false;
    for (var i = 0; i < _emmiters.Count; i++) {
      var idx = _emmiters[i];

      var place = _state[idx];
      if (!place.Chip.IsEmpty) {
        continue;
      }
      place.Chip = new M3Chip();

      var special = _specialEmmiters.Contains(idx);
      var counter = special ? _specialSpawnCount.CanSpawn(this) : null;

      if (counter != null) {
        var frogTp = counter.Param1;
        if (counter.Type == M3ChipType.Random) {
          place.Chip.Type = Match3Helper.GetRandomColor(idx);
        } else {
          place.Chip.Type = counter.Type;
        }

        if (counter.Type == M3ChipType.Frog && counter.Param1 == 2) {
          frogTp = (int) Match3Helper.GetRandomColor(idx);
        }

        place.Chip.Bonus = counter.Bonus;
        place.Chip.BonusHealth = counter.BonusHealth;
        place.Chip.Param1 = frogTp;
        place.Chip.CurParam1 = counter.CurParam1;
      } else if (!special || _specialSpawn.Count == 0) {
        place.Chip.Type = Match3Helper.GetRandomColor(idx);
        place.Chip.Bonus = M3ChipBonus.None;
      } else {
        counter = _specialSpawn.Dequeue();

        var frogTp = counter.Param1;
        if (counter.Type == M3ChipType.Random) {
          place.Chip.Type = Match3Helper.GetRandomColor(idx);
        } else {
          place.Chip.Type = counter.Type;
        }

        if (counter.Type == M3ChipType.Frog && counter.Param1 == 2) {
          frogTp = (int) Match3Helper.GetRandomColor(idx);
        }

        place.Chip.Bonus = counter.Bonus;
        place.Chip.BonusHealth = counter.BonusHealth;
        place.Chip.Param1 = frogTp;
        place.Chip.CurParam1 = counter.CurParam1;
      }

      place.Chip.OnSpawn(this, idx, true);
      place.Chip.LastDropTime = Helper.LocalTimeStampMs;
      // This step carries the chip and its place, unlike the move steps used for falls.
      DropCmd.AddStep(new M3CmdMoveStep(place.Chip, place.Idx));

      UpdateFieldFuncsFromChip(place.Chip);

      ch = true;
    }
    return ch;
  }

  public void UpdateFieldFuncsFromChip(M3Chip chip) {
    var func = FuncFabric.GetField(chip.Type, chip.Bonus);
    if (func != null && !_funcs.Contains(func)) {
      _funcs.Add(func);
    }
  }

  /// <summary>
  /// True when the last tick collected, spawned, dropped or triggered a last-line chip.
  /// </summary>
  public bool IsDynamic { get; private set; }

  public void DoUpdate() {
    // Matches are collected first so the holes they leave are filled by drops in the same tick.
    IsDynamic = CollectCombos();
    IsDynamic = CheckDropDown() || IsDynamic;
    IsDynamic = CheckLastLine() || IsDynamic;

    foreach (var waiter in _newWaiters) {
      _waiters.Add(waiter);
    }

    _newWaiters.Clear();

    foreach (var waiter in _waiters) {
      if (waiter.Target != null) {
        // A waiter tied to a chip gets the index of the place now holding it; if the chip is gone,
        // Place returns the dummy and the index is -1.
        waiter.Callback(this, _state, Place(waiter.Target).Idx);
      } else {
        waiter.Callback(this, _state, waiter.TargetCell);
      }
    }
    _waiters.Clear();

    for (var i = 0; i < _funcs.Count; i++) {
      _funcs[i].OnUpdate(this);
    }

    if (_wasMove) {
      _wasMove = false;
      for (var i = 0; i < _funcs.Count; i++) {
        _funcs[i].OnTurn(this);
      }
    }
  }

  /// <summary>
  /// Compares the match count before and after a trial swap, then swaps back, leaving the board as
  /// it was but _combos holding the matches of the swapped arrangement.
  /// </summary>
  public bool HaveCombosAfterSwap(int from, int to) {
    var c2 = CheckCombos();

    var n = _state[to].Chip;
    _state[to].Chip = _state[from].Chip;
    _state[from].Chip = n;
    CheckCombos();
    _state[from].Chip = _state[to].Chip;
    _state[to].Chip = n;

    return _combos.Count > c2;
  }

  /// <summary>
  /// Exchanges the two chips with no checks and no command.
  /// </summary>
  public void DoSwap(int from, int to) {
    var n = _state[to].Chip;
    _state[to].Chip = _state[from].Chip;
    _state[from].Chip = n;
  }

  /// <summary>
  /// Linear search by reference, returning the dummy when the chip is not on the board.
  /// </summary>
  M3Place Place(M3Chip chip) {
    for (var i = 0; i < _state.Length; i++) {
      if (_state[i].Chip == chip) {
        return _state[i];
      }
    }
    return _dummy;
  }

  public M3Level Level { get { return _level; } }

  public M3Place[] State { get { return _state; } }

  public M3Chip Chip(int idx) {
    return _state[idx].Chip;
  }

  public M3Place Place(int idx) {
    return _state[idx];
  }

  public void ClearCollectCount() {
    for (var i = 0; i < Size; i++) {
      _state[i].ClearCollectCount();
    }
  }

  bool CollectCombos() {
    CheckCombos();

    // Combos are collected in reverse order of discovery.
    for (var i = _combos.Count - 1; i >= 0; i--) {
      CollectCombo(_combos.GetCombo(i));
    }

    return _combos.Count > 0;
  }

  public M3ComboPool Combos {
    get { return _combos; }
  }

  /// <summary>
  /// The combo's last-down place is upgraded when it has four chips (a line bomb: horizontal for a
  /// vertical combo, otherwise vertical), five or more in a straight form (a colour bomb), or five
  /// or more in Mixed form (an area bomb). Chips with a collect function are not upgraded. The
  /// upgraded slot is set to null so later loops skip it, and M3CmdItem(0, -1) is returned when
  /// there is no upgrade.
  /// </summary>
  M3CmdItem CreateBombIfPossible(M3Combo combo) {
    int upgradePlace = combo.GetLastDownChipIdx();
    bool is4 = combo.Places.Count == 4;
    bool is5 = combo.Places.Count >= 5 && combo.Form != M3Combo.Mixed;
    bool is5x5 = combo.Places.Count >= 5 && combo.Form == M3Combo.Mixed;

    if (is4 || is5 || is5x5) {
      var p = combo.Places[upgradePlace];
      var item = p.Item;
      var chip = p.Chip;
      if (!chip.IsEmpty && !chip.HaveCollectFunc) {
        var cmdU = M3CmdQueue.Push(new M3CmdUpgrade());
        if (is4) {
          cmdU.Setup(p.Item, chip.Type, combo.Form == M3Combo.Vertical ? M3ChipBonus.HorBomb : M3ChipBonus.VertBomb, 1, 0, true, true);
        } else if (is5) {
          cmdU.Setup(p.Item, M3ChipType.ColorBomb, M3ChipBonus.None, 1, 0, true, true);
        } else {
          cmdU.Setup(p.Item, chip.Type, M3ChipBonus.AreaBomb, 2, 0, true, true);
        }
        cmdU.Process(this);

        combo.Places[upgradePlace] = null;
        return item;
      }
    }

    return new M3CmdItem(0, -1);
  }

  void CollectCombo(M3Combo combo) {
    // Indices are recorded before CreateBombIfPossible sets one slot to null, so the upgraded
    // place is still listed.
    var places = new List<int>();

    for (var i = 0; i < combo.Places.Count; i++) {
      var p = combo.Places[i];
      places.Add(p.Idx);
    }

    var cmd = M3CmdQueue.Push(new M3CmdCollectCombo());

    // The collect command is made parent so the upgrade command nests under it, until PopParent at
    // the end.
    M3CmdQueue.PushParent(cmd);
    var cmdUp = CreateBombIfPossible(combo);
    var items = new List<M3CmdItem>();
    for (var i = 0; i < combo.Places.Count; i++) {
      var p = combo.Places[i];
      if (p == null) {
        continue;
      }

      var chip = p.Chip;
      if (chip.IsEmpty) {
        continue;
      }

      if (chip.HaveCollectFunc) {
        continue;
      }

      items.Add(p.Item);
    }
    cmd.Setup(items, places, cmdUp);
    cmd.Process(this);

    // Chips with a collect function are left out of the items and are collected here one by one,
    // but only if they can be destroyed, and their neighbours are told.
    for (var i = 0; i < combo.Places.Count; i++) {
      var p = combo.Places[i];
      if (p == null) {
        continue;
      }

      var chip = p.Chip;
      if (!chip.CanBeDestroy || !chip.HaveCollectFunc) {
        continue;
      }

      p.DoCollect(this);
      p.SendNeighboursOnCollectEvent(this);
    }

    M3CmdQueue.PopParent();
  }

  /// <summary>
  /// Rejects the move when the places are not side neighbours by move links, when either is empty,
  /// when a view's type or bonus no longer matches its chip, or when no moves are left.
  /// </summary>
  public bool Swap(int from, int to, M3ChipView fromView, M3ChipView toView) {
    if (!_state[from].IsSideMoveNeighbour(_state[to])) {
      return false;
    }

    var fromChip = _state[from].Chip;
    var toChip = _state[to].Chip;
    if (fromChip.IsEmpty || toChip.IsEmpty) {
      return false;
    }

    if (fromChip.Type != fromView.Type || fromChip.Bonus != fromView.Bonus) {
      return false;
    }

    if (toChip.Type != toView.Type || toChip.Bonus != toView.Bonus) {
      return false;
    }

    if (_level.Moves <= 0) {
      return false;
    }

    return Swap(from, to);
  }

  public bool Swap(int from, int to) {
    var crnt = _state[from].Chip;
    var next = _state[to].Chip;

    var n = 0;
    // Two colour bombs always combine into a Goliath bomb, whatever CanCombined returns for their
    // bonuses.
    var bonus = Match3Helper.CanCombined(crnt.Bonus, next.Bonus, out n);
    if (crnt.Type == M3ChipType.ColorBomb && next.Type == M3ChipType.ColorBomb) {
      bonus = M3ChipBonus.GoliathBomb;
    }
    var combined = bonus != M3ChipBonus.None;

    // The move is taken if it makes a new match, if either chip's CanSwap accepts it, or if the
    // bonuses combine; CanSwap is evaluated only when no match results.
    if (this.HaveCombosAfterSwap(from, to) || crnt.CanSwap(this, from, to) || next.CanSwap(this, to, from) || combined) {
      _level.Moves--;
      GameData.Statistic.moves_made++;
      _makedMoves++;
      var cmd = M3CmdQueue.Push(new M3CmdSwap(_state[from].Item, _state[to].Item));
      cmd.Process(this);

      if (combined) {
        var cmdU = M3CmdQueue.Push(new M3CmdUpgrade());
        M3CmdQueue.PushParent(cmdU);

        // Unless the pair makes a Goliath bomb, the from chip first becomes the to chip's type
        // with no bonus; for a Goliath bomb it is only marked destroyable. The to chip then gets
        // the combined bonus with n.
        if (bonus != M3ChipBonus.GoliathBomb) {
          cmdU.Setup(_state[from].Item, next.Type, M3ChipBonus.None, 1, 0, true, false);
          cmdU.Process(this);
          cmdU = M3CmdQueue.Push(new M3CmdUpgrade());
        } else {
          _state[from].Chip.CanBeDestroy = true;
        }
        cmdU.Setup(_state[to].Item, M3ChipType.Random, bonus, n, 0, true, false);
        cmdU.Process(this);

        M3CmdQueue.PopParent();
      }

      _wasMove = true;

      return true;
    } else {
      // A refused swap pushes a swap-back command and uses no move.
      M3CmdQueue.Push(new M3CmdSwapSwap(_state[from].Item, _state[to].Item));
      return false;
    }
  }

  public void DoCollect(int cell) {
    _state[cell].DoCollect(this);
  }

  /// <summary>
  /// The callback runs on the next DoUpdate, with the chip's place index when a chip is given,
  /// otherwise with cell.
  /// </summary>
  public void AddWaiter(UnityAction<M3Field, M3Place[], int> callback, M3Chip chip = null, int cell = -1) {
    var w = new M3Waiter();
    w.Target = chip;
    w.TargetCell = cell;
    w.Callback = callback;
    _newWaiters.Add(w);
  }

  public bool HaveWaiters { get { return _newWaiters.Count > 0 || _waiters.Count > 0; } }

  /// <summary>
  /// Rerolls until at least one move exists, then pushes a command carrying the board and the wait
  /// time.
  /// </summary>
  public void Regenerate(float wait = 1.9f) {
    Regenerate(1);

    var cmd = M3CmdQueue.Push(new M3CmdRegenerate());
    cmd.Setup(_state, wait);
  }

  /// <summary>
  /// Up to 10 rounds reroll each plain coloured chip whose colour chance is positive, keeping the
  /// match count at or below the count at the start of the round, then search for tips again.
  /// </summary>
  void Regenerate(int tipsCount) {
    var count = 0;
    Match3Helper.Tips.Clear();

    while (Match3Helper.Tips.Count < tipsCount && count < 10) {
      var maxCmbs = CheckCombos();
      for (var i = 0; i < Size; i++) {
        var chip = _state[i].Chip;
        if (!chip.IsEmpty && chip.IsColor && chip.Bonus == M3ChipBonus.None
            && Match3Helper.GetColorChance(chip.Type) > 0) {
          var ignore = M3ChipType.Random;
          if (_state[i].Neighbours[DirS].Chip.Type == M3ChipType.Bottle) {
            ignore = (M3ChipType) _state[i].Neighbours[DirS].Chip.Param1;
          }

          do {
            chip.Type = Match3Helper.GetRandomColor(i);
          } while (ignore == chip.Type || CheckCombos() > maxCmbs);
        }
      }

      Match3Helper.FindTips(this);
      count++;
    }
  }

  /// <summary>
  /// Looks up the ability by class name and applies it to cell.
  /// </summary>
  public void ApplyAbility(string abilityClass, int cell, int manaCost) {
    var a = AbilityFuncFabric.Get(abilityClass);
    a.Apply(this, _state, cell);
  }

  /// <summary>
  /// Each call takes one from the counter's remaining count while any is left, so the same counter
  /// can sit in the queue several times.
  /// </summary>
  public void RegSpecialSpawn(M3ChipType chip, M3ChipBonus bonus) {
    var s = _specialSpawnCount.Get(chip, bonus);
    if (s != null && s.Counter > 0) {
      _specialSpawn.Enqueue(s);
      s.Counter--;
    }
  }

  public bool IsStarFall { get; private set; }

  public int MakedMoves { get { return _makedMoves; } }

  /// <summary>
  /// Turns the moves left, at most 40, into line bombs on randomly chosen plain coloured chips,
  /// adding 1000 score each, then starts the StarFall chain. The count is fixed when the loop
  /// starts even though each bomb uses a move.
  /// </summary>
  public IEnumerator ShowStarFall() {
    IsStarFall = true;

    if (_level.Moves > 0) {
      var bombs = Mathf.Min(40, _level.Moves);
      for (var b = 0; b < bombs; b++) {
        // Positions are kept to places where x and y have the same parity: x 3, y 4 becomes y 5,
        // index 43. The unused draw of 0 to 100 still advances the random sequence.
        var x = Helper.SyncRand(0, Width);
        var y = Helper.SyncRand(0, Height);
        Helper.SyncRand(0, 100);
        if (x % 2 == 0) {
          y -= y % 2;
        } else if (y % 2 == 0) {
          y = (y + 1) % Height;
        }
        var rnd = x + y * Width;

        var place = _state[rnd];

        // Up to 10 redraws look for a plain coloured chip, and if none is found no bomb is placed
        // for this round.
        var tryCount = 0;
        while (tryCount < 10 && (place.Chip.IsEmpty || place.Chip.Color == 0 || place.Chip.Bonus != M3ChipBonus.None)) {
          x = Helper.SyncRand(0, Width);
          y = Helper.SyncRand(0, Height);
          Helper.SyncRand(0, 100);
          if (x % 2 == 0) {
            y -= y % 2;
          } else if (y % 2 == 0) {
            y = (y + 1) % Height;
          }
          rnd = x + y * Width;

          place = _state[rnd];
          tryCount++;
        }

        if (!place.Chip.IsEmpty && place.Chip.IsColor && place.Chip.Bonus == M3ChipBonus.None) {
          // With Width 8 the index parity matches x, so even columns get horizontal bombs and odd
          // columns vertical ones.
          var bonus = place.Idx % 2 == 0 ? M3ChipBonus.HorBomb : M3ChipBonus.VertBomb;
          var cmdU = M3CmdQueue.Push(new M3CmdUpgrade());
          cmdU.SetStarfall(GameData.Level.Moves <= 0);
          cmdU.Setup(place.Item, place.Chip.Type, bonus, 1, 0, true, false);
          cmdU.Process(this);
        }

        if (GameData.Level.Moves > 0) {
          GameData.Level.Moves--;
        }

        GameData.Scores += 1000;

        if (!_botMode) {
          yield return new WaitForSeconds(0.3f);
        }
      }
    }

    GameData.Level.Moves = 0;
    _waitStarFallBombs = 5;
    StarFall(this, _state, 0);

    IsStarFall = false;
  }

  /// <summary>
  /// Number of idle StarFall calls allowed, in all, before the chain stops; reset only by
  /// ShowStarFall.
  /// </summary>
  int _waitStarFallBombs = 5;

  /// <summary>
  /// Matches the waiter callback signature and reads the board from _state. It makes two rounds per
  /// call, each firing one randomly chosen colour bomb next to a plain valid colour, or one
  /// destroyable line or area bomb. It queues itself again after any firing, or while idle calls
  /// remain.
  /// </summary>
  void StarFall(M3Field field, M3Place[] m3Places, int cell) {
    var queue = new List<int>();
    var bombed = false;

    for (var i = 0; i < 2; i++) {
      queue.Clear();
      for (var idx = 0; idx < Size; idx++) {
        var place = _state[idx];

        if (place.Chip.Type == M3ChipType.ColorBomb) {
          var n = place.Neighbours[DirN];
          if (n.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(n.Chip.Type)) {
            queue.Add(idx);
            continue;
          }

          n = place.Neighbours[M3Field.DirE];
          if (n.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(n.Chip.Type)) {
            queue.Add(idx);
            continue;
          }

          n = place.Neighbours[M3Field.DirW];
          if (n.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(n.Chip.Type)) {
            queue.Add(idx);
            continue;
          }

          n = place.Neighbours[M3Field.DirS];
          if (n.Chip.Bonus == M3ChipBonus.None && Match3Helper.IsValidColorType(n.Chip.Type)) {
            queue.Add(idx);
            continue;
          }
        } else if (place.Chip.CanBeDestroy) {
          if (place.Chip.Bonus == M3ChipBonus.HorBomb
            || place.Chip.Bonus == M3ChipBonus.VertBomb
            || place.Chip.Bonus == M3ChipBonus.AreaBomb) {
            queue.Add(idx);
          }
        }
      }

      bombed = bombed || queue.Count > 0;
      if (queue.Count > 0) {
        var rnd = Helper.SyncRand(0, queue.Count);
        cell = queue[rnd];

        var p = _state[cell];
        if (p.Chip.Type == M3ChipType.ColorBomb) {
          var n = p.Neighbours[M3Field.DirN];

          if (n.Chip.Bonus != M3ChipBonus.None || !Match3Helper.IsValidColorType(n.Chip.Type)) {
            n = p.Neighbours[M3Field.DirE];
          }
          if (n.Chip.Bonus != M3ChipBonus.None || !Match3Helper.IsValidColorType(n.Chip.Type)) {
            n = p.Neighbours[M3Field.DirW];
          }
          if (n.Chip.Bonus != M3ChipBonus.None || !Match3Helper.IsValidColorType(n.Chip.Type)) {
            n = p.Neighbours[M3Field.DirS];
          }

          // The colour bomb is fired by a swap with the first valid neighbour, checked north,
          // east, west and south.
          _state[cell].Chip.OnSwap(this, cell, n.Idx);
        } else {
          DoCollect(cell);
        }
      }
    }

    if (bombed || _waitStarFallBombs > 0) {
      if (!bombed) {
        _waitStarFallBombs--;
      }
      AddWaiter(StarFall, null, -1);
    }
  }

  /// <summary>
  /// Passes the collected cell to every field function.
  /// </summary>
  public void OnCellCollectComplete(int cell) {
    for (var i = 0; i < _funcs.Count; i++) {
      _funcs[i].OnCellCollect(this, cell);
    }
  }

  /// <summary>
  /// A chipParam of -1 matches any Param1.
  /// </summary>
  public int GetChipSumHealth(M3ChipType chip, int chipParam) {
    var sum = 0;
    for (var i = 0; i < _state.Length; i++) {
      if (!_state[i].Chip.IsEmpty && _state[i].Chip.Type == chip) {
        if (chipParam == -1 || chipParam == _state[i].Chip.Param1) {
          sum += _state[i].Chip.Health;
        }
      }
    }
    return sum;
  }

  public int GetChipSum(M3ChipType chip, int chipParam) {
    var sum = 0;
    for (var i = 0; i < _state.Length; i++) {
      if (!_state[i].Chip.IsEmpty && _state[i].Chip.Type == chip) {
        if (chipParam == -1 || chipParam == _state[i].Chip.Param1) {
          sum++;
        }
      }
    }
    return sum;
  }

  /// <summary>
  /// Adds the health of every cell of the given type, including space cells.
  /// </summary>
  public int GetCellSumHealth(M3CellType cell) {
    var sum = 0;
    for (var i = 0; i < _state.Length; i++) {
      if (_state[i].Cell.Type == cell) {
        sum += _state[i].Cell.Health;
      }
    }
    return sum;
  }

  /// <summary>
  /// A chip with no positive BonusHealth counts as 1, so bombs with BonusHealth 0, 2 and 0 give 4.
  /// </summary>
  public int GetBonusSumHealth(M3ChipBonus bonus) {
    var sum = 0;
    for (var i = 0; i < _state.Length; i++) {
      if (!_state[i].Chip.IsEmpty && _state[i].Chip.Bonus == bonus) {
        if (_state[i].Chip.BonusHealth > 0) {
          sum += _state[i].Chip.BonusHealth;
        } else {
          sum++;
        }
      }
    }
    return sum;
  }

  /// <summary>
  /// Counts places whose cell has a Hidden object, one each.
  /// </summary>
  public int GetHiddenSumHealth() {
    int sum = 0;
    for (var i = 0; i < _state.Length; i++) {
      if (_state[i].Cell.Hidden != null) {
        sum += 1;
      }
    }
    return sum;
  }

  /// <summary>
  /// Linear search over the emitter indices set up in Setup.
  /// </summary>
  public bool IsEmmiter(int cell) {
    return _emmiters.IndexOf(cell) != -1;
  }
}
