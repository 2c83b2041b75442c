/*
 * Presents a match-three board as Unity UI. It builds cell, hidden, shelf and chip views from an
 * M3Level, and keeps one M3PlaceView per board cell in _state, each linked to its eight
 * neighbours. It turns mouse presses and drags into swaps or ability uses on the M3Field model,
 * which Update advances once per frame. FixedUpdate runs the queued commands of M3CmdQueue and
 * lets chip views fall into empty places by their screen positions. The *Cmd methods are the view
 * side of those commands: they spawn, jump, grow, replace or regenerate chip views with tweens and
 * effects, and report back through the public callbacks. OnAwake must run before Setup, because
 * Setup fills places and layer roots that OnAwake creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Board counts for ISumHealthGetter come from the Get*Sum* methods near the end, which scan the
/// views in _state rather than the model.
/// </summary>
internal class M3FieldView : ExtMonoBeh, ISumHealthGetter
{
    /// <summary>
    /// Each callback starts as an empty lambda, so it can be invoked without a null check;
    /// listeners attach with +=.
    /// </summary>
    public UnityEngine.Events.UnityAction OnTipsEmpty = () => {}, OnApplyAbility = () => {}, OnMove = () => {}, OnShowTips = () => {};
    public UnityEngine.Events.UnityAction<M3Chip> OnChipUpgrade = (M3Chip) => {}, OnChipSpawn = (M3Chip) => {};
    public UnityEngine.Events.UnityAction<M3ChipType, M3ChipBonus> OnChipCollect = (M3ChipType, M3ChipBonus) => {};

    /// <summary>
    /// Side of one cell in local UI units. Every position on the board is derived from it, and the
    /// touch and falling code divide by it, so it must not be zero.
    /// </summary>
    [SerializeField] private int _cellSize;
    /// <summary>
    /// Bias added, in cell units, when CheckStates rounds a falling chip's position to a cell. At
    /// 0.4, a chip 0.2 of a cell below row 0 gives 0.2 + 0.4 = 0.6, which rounds to row 1, so it
    /// claims the next row early. Values stay under 0.5 so that a chip resting exactly on a row
    /// still rounds to that row.
    /// </summary>
    [SerializeField, Range(0f, 0.49f)] private float _chainDistance = 0.4f;
    /// <summary>
    /// Idle seconds before a move hint is shown. CheckTipsTimer restarts the countdown from this
    /// value.
    /// </summary>
    [SerializeField] private float _showTipsTimer = 7.5f;
    /// <summary>
    /// Entries are registered in _fxStorage by their Type in OnAwake; entries without an Fx prefab
    /// are skipped.
    /// </summary>
    [Space(5f), SerializeField] private M3FieldFxData[] _fxes = new M3FieldFxData[0];
    /// <summary>
    /// PlaySound picks among the entries whose Event matches; StopSound stops all of them.
    /// </summary>
    [SerializeField] private M3FieldSoundData[] _sounds = new M3FieldSoundData[0];
    /// <summary>
    /// One road mesh per road of the level, in the order RoadFunc builds its roads.
    /// </summary>
    [SerializeField] private List<M3RoadGenerator> _roads = new List<M3RoadGenerator>();

    /// <summary>
    /// Stands in for any place off the board. In OnAwake all of its neighbours point back at itself
    /// and its Idx is -1, so walking past an edge stays on it. SetupCells gives it a hidden cell
    /// view at cell 0's position.
    /// </summary>
    private readonly M3PlaceView _dummy = new M3PlaceView();
    /// <summary>
    /// Its hidden cell view sits at cell Width, one row below cell 0, so _dummy.Cell.Pos -
    /// _dummy2.Cell.Pos is a one-row upward offset; SpawnChipCmd uses that offset.
    /// </summary>
    private readonly M3PlaceView _dummy2 = new M3PlaceView();
    /// <summary>
    /// Row-major places: index = x + y * M3Field.Width, where row 0 is the top row.
    /// </summary>
    private readonly M3PlaceView[] _state = new M3PlaceView[M3Field.Size];
    /// <summary>
    /// Holds 1 where a live, non-empty Roots chip sits and 0 elsewhere. UpdateClouds compares it
    /// with the previous frame's values to detect a change.
    /// </summary>
    private readonly int[] _stateClouds = new int[M3Field.Size];
    private readonly M3Field _field = new M3Field();
    private RectTransform _hiddensRoot;
    private RectTransform _cellsRoot;
    private RectTransform _stashRoot;
    private RectTransform _chipsRoot;
    private RectTransform _jumpRoot;
    private RectTransform _fxRoot;
    private RectTransform _flyRoot;
    private M3FieldMasks _masks;
    private Clouds _clouds;

    /// <summary>
    /// Shelf views laid on cell edges. UpdateShelfs hides every one of them and refills the list.
    /// </summary>
    private List<M3CellView> _shelfs = new List<M3CellView>();
    private readonly UniStorage _fxStorage = new UniStorage();
    /// <summary>
    /// Cells filled by Match3Helper.SetupEmmiters. SpawnChipCmd and CheckStates treat chips at
    /// these cells specially.
    /// </summary>
    private readonly List<int> _emmiters = new List<int>();
    private readonly List<int> _specialEmmiters = new List<int>();
    /// <summary>
    /// Hint effects on screen now; the list may hold nulls when the pool had no free effect.
    /// </summary>
    private readonly List<M3FieldFxBase> _tips = new List<M3FieldFxBase>();

    private M3Level _level;
    /// <summary>
    /// Cell under the pointer for this frame. It is -1 when no button is held, the pointer is off
    /// the board, or a drag points past an edge.
    /// </summary>
    private int _touchCell;
    /// <summary>
    /// Pointer position in board space at the moment of the press; FoundTouchedCell measures the
    /// drag from it.
    /// </summary>
    private UnityEngine.Vector2 _mouseDownPos;
    /// <summary>
    /// Place where the current press began. It is cleared once a swap is tried, rejected or
    /// released.
    /// </summary>
    private M3PlaceView _dragPlace;
    /// <summary>
    /// Ability armed by SetAbility; the next accepted press on a cell applies it instead of
    /// starting a drag.
    /// </summary>
    private DbAbility _ability;
    /// <summary>
    /// Touch window. -1/-1 allows any move, M3Field.Size/M3Field.Size matches no cell and so blocks
    /// every move, and other values limit swaps and ability taps to those cells.
    /// </summary>
    private int _validTouchFrom, _validTouchTo;
    private bool _editorMode, _botMode;

    private IMatch3Tutor _tutor;
    /// <summary>
    /// Counts down only while above -0.5. When it runs out it is set to -1, which stops it until
    /// something resets it.
    /// </summary>
    private float _tipsTimer = -1f;
    /// <summary>
    /// Chip stages that own a special idle animation. CheckAnimations plays one of them at random.
    /// </summary>
    private readonly List<M3StageView> _spIdles = new List<M3StageView>(64);
    private float _spIdleTimer = -1f;
    /// <summary>
    /// Centre of cell 0, computed lazily by GetCellPos and GetEdgePos; a value of 0 means it is not
    /// computed yet.
    /// </summary>
    private int _left, _top;
    /// <summary>
    /// When set, Setup seeds the field from its Random value and starts with touches disabled,
    /// SetAbility ignores calls, and an empty hint list does not regenerate the board.
    /// </summary>
    private M3Save _load;
    /// <summary>
    /// Local position of cell 0's view. Touch and edge lookups measure from it.
    /// </summary>
    private UnityEngine.Vector3 _cornerCell;

    /// <summary>
    /// Transforms that mana and move effects fly to or from. They are set from outside through the
    /// Setup* methods.
    /// </summary>
    private UnityEngine.Transform _manaFlyTarget, _starfallFlySource, _taskFlyTarget;

    protected override void OnAwake()
    {
        base.OnAwake();
        FuncFabric.Init();

        // Each SetAsFirstSibling puts its root in front of the ones before it, so the draw order
        // becomes hidden, cells, stashes, then any existing children, then chips, clouds, jump,
        // fxes and fly. Later siblings draw on top in UI.
        _stashRoot = new GameObject("stashes").AddComponent<RectTransform>();
        _stashRoot.SetParent(Self, false);
        _stashRoot.SetAsFirstSibling();
        _cellsRoot = new GameObject("cells").AddComponent<RectTransform>();
        _cellsRoot.SetParent(Self, false);
        _cellsRoot.SetAsFirstSibling();
        _hiddensRoot = new GameObject("hidden").AddComponent<RectTransform>();
        _hiddensRoot.SetParent(Self, false);
        _hiddensRoot.SetAsFirstSibling();
        _chipsRoot = new GameObject("chips").AddComponent<RectTransform>();
        _chipsRoot.SetParent(Self, false);

        _clouds = this.GetChild<Clouds>("clouds");
        _clouds.transform.SetAsLastSibling();

        _jumpRoot = new GameObject("jump").AddComponent<RectTransform>();
        _jumpRoot.SetParent(Self, false);
        _fxRoot = new GameObject("fxes").AddComponent<RectTransform>();
        _fxRoot.SetParent(Self, false);
        _flyRoot = new GameObject("fly").AddComponent<RectTransform>();
        _flyRoot.SetParent(Self, false);

        // Both dummies get Idx -1, so a neighbour lookup that walks off the board yields -1, which
        // the touch code treats as no cell.
        _dummy.Name = "dummy";
        _dummy.Idx = -1;
        _dummy2.Name = "dummy2";
        _dummy2.Idx = -1;
        for (int i = 0; i < _state.Length; ++i)
        {
            _state[i] = new M3PlaceView();
            // Names the place "[x;y]" from its index, for inspection.
            _state[i].Name = string.Concat("[", i % M3Field.Width, ";", i / M3Field.Width, "]");
            _state[i].Idx = i;
        }

        // A self-loop on every side makes any walk that starts on the dummy stay on the dummy;
        // GetNeighbour depends on this to end its loop.
        for (int i = 0; i < _dummy.Neighbours.Length; ++i)
        {
            _dummy.Neighbours[i] = _dummy;
        }

        // Linking runs only after every place exists, since each place refers to the others.
        for (int i = 0; i < _state.Length; ++i)
        {
            InitNeighbours(i);
        }

        for (int i = 0; i < _fxes.Length; ++i)
        {
            if (_fxes[i].Fx != null)
            {
                _fxStorage.AddPrefab((int) _fxes[i].Type, _fxes[i].Fx, false); 
            }
        }

        _masks = this.GetChild<M3FieldMasks>("masks");

        // ShowStarFall calls UpdateConst again after it changes M3Const.LineBombSpeed.
        var param = GetComponent<Match3Params>();
        if (param != null)
        {
            param.UpdateConst();
        }
    }

    /// <summary>
    /// Layer 0 covers hidden objects and shelves, layer 1 covers cells, and layer 2 covers chips
    /// and clouds; any other value does nothing.
    /// </summary>
    public void TurnOnLayer(int layer, bool isOn)
    {
        if (layer == 0)
        {
            _stashRoot.gameObject.SetActive(isOn);
            _hiddensRoot.gameObject.SetActive(isOn);
            // Every hidden view gets MakeVisible whether the layer is being turned on or off.
            for (int i = 0; i < M3Field.Size; i++)
            {
                if (_state[i].Hidden != null)
                {
                    _state[i].Hidden.MakeVisible();
                }
            }
        }

        if (layer == 1)
        {
            _cellsRoot.gameObject.SetActive(isOn);
        }

        if (layer == 2)
        {
            _chipsRoot.gameObject.SetActive(isOn);
            _clouds.gameObject.SetActive(isOn);
        }
    }

    /// <summary>
    /// Adds an effect prefab at runtime under the same type key that OnAwake uses.
    /// </summary>
    public void AddFx(M3FieldFxData fxData)
    {
        _fxStorage.AddPrefab((int) fxData.Type, fxData.Fx, true);
    }

    /// <summary>
    /// Neighbours that fall off an edge become _dummy. For example, a cell at x = 0 gets _dummy for
    /// W, SW and NW, and a cell on the top row gets _dummy for N, NE and NW.
    /// </summary>
    private void InitNeighbours(int cell)
    {
        var place = _state[cell];
        int x = cell % M3Field.Width;
        int y = cell / M3Field.Width;
        place.Neighbours[M3Field.DirN] = y == 0 ? _dummy : _state[cell - M3Field.Width];
        place.Neighbours[M3Field.DirNE] = x == M3Field.Width - 1 || y == 0 ? _dummy : _state[cell - M3Field.Width + 1];
        place.Neighbours[M3Field.DirE] = x == M3Field.Width - 1 ? _dummy : _state[cell + 1];
        place.Neighbours[M3Field.DirSE] = x == M3Field.Width - 1 || y == M3Field.Height - 1 ? _dummy : _state[cell + M3Field.Width + 1];
        place.Neighbours[M3Field.DirS] = y == M3Field.Height - 1 ? _dummy : _state[cell + M3Field.Width];
        place.Neighbours[M3Field.DirSW] = x == 0 || y == M3Field.Height - 1 ? _dummy : _state[cell + M3Field.Width - 1];
        place.Neighbours[M3Field.DirW] = x == 0 ? _dummy : _state[cell - 1];
        place.Neighbours[M3Field.DirNW] = x == 0 || y == 0 ? _dummy : _state[cell - M3Field.Width - 1];
    }

    /// <summary>
    /// Centres the grid on the board's origin. With _cellSize 80 and a width of 9, half is 40 and
    /// _left is -9 * 40 + 40 = -320, so column 0 sits at -320 and column 8 at +320; y falls as the
    /// row index grows.
    /// </summary>
    public UnityEngine.Vector2 GetCellPos(int cell)
    {
        if (_left == 0)
        {
            int half = _cellSize / 2;
            _left = -M3Field.Width * half + half;
            _top = M3Field.Height * half - half;
        }
        return new UnityEngine.Vector2(_left + cell % M3Field.Width * _cellSize, _top - cell / M3Field.Width * _cellSize);
    }

    /// <summary>
    /// Edges are indexed over Width + 1 columns, so column Width is the right border. A vertical
    /// edge sits half a cell left of its column's centre, and a horizontal edge sits half a cell
    /// above its row's centre.
    /// </summary>
    public UnityEngine.Vector2 GetEdgePos(int cell, bool isVert)
    {
        int half = _cellSize / 2;
        if (_left == 0)
        {
            _left = -M3Field.Width * half + half;
            _top = M3Field.Height * half - half;
        }
        return isVert ?
            new UnityEngine.Vector2(_left + cell % (M3Field.Width + 1) * _cellSize - half,
                _top - cell / (M3Field.Width + 1) * _cellSize) :
            new UnityEngine.Vector2(_left + cell % (M3Field.Width + 1) * _cellSize,
                _top - cell / (M3Field.Width + 1) * _cellSize + half);
    }

    /// <summary>
    /// Builds one pooled cell view per cell. A hidden view is created only where _level.Hidden[i]
    /// equals i; the other cells of the same hidden object refer to that cell.
    /// </summary>
    private void SetupCells()
    {
        for (int i = 0; i < M3Field.Size; ++i)
        {
            var cellView = Match3Storage.Instance.GetCell(_cellsRoot, _level.Cells[i]);
            cellView.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            cellView.Pos = GetCellPos(i);
            cellView.Setup(_level.Cells[i], _level.Hidden[i]);
            _state[i].Cell = cellView;
        }
        for (int i = 0; i < M3Field.Size; ++i)
        {
            if (_level.Hidden[i] == i)
            {
                _state[i].Hidden = Match3Storage.Instance.GetHidden(_hiddensRoot, _level.Cells[i].Hidden);
                _state[i].Hidden.Pos = _state[i].Cell.Pos;
                _state[i].Hidden.Setup(_level.Cells[i].Hidden, this, i);
            }
        }
        // Frame jobs run only after every cell view exists and the board has its size, because
        // they look at neighbouring places.
        SelfRect.sizeDelta = new UnityEngine.Vector2(M3Field.Width * _cellSize, M3Field.Height * _cellSize);
        _cornerCell = _state[0].Cell.transform.localPosition;

        for (int i = 0; i < M3Field.Size; ++i)
        {
            _state[i].Cell.AfterSetupJob(this, i, false, _hiddensRoot);
        }

        // The dummies get invisible cell views so that their positions can be read; CheckStates
        // and SpawnChipCmd read them.
        _dummy.Cell = Match3Storage.Instance.GetCell(_cellsRoot, new M3Cell());
        _dummy.Cell.Pos = _state[0].Cell.Pos;
        _dummy2.Cell = Match3Storage.Instance.GetCell(_cellsRoot, new M3Cell());
        _dummy2.Cell.Pos = _state[M3Field.Width].Cell.Pos;
        _dummy.Cell.Visible = false;
        _dummy2.Cell.Visible = false;
    }

    /// <summary>
    /// No bounds check: idx must be in [0, M3Field.Size).
    /// </summary>
    public M3PlaceView Place(int idx)
    {
	    return _state[idx];
    }

    /// <summary>
    /// Tries the given cell first, then scans the whole board. Returns null when no chip view has
    /// that uid.
    /// </summary>
    public M3PlaceView PlaceByUid(int cell, int uid)
    {
        if (_state[cell].Chip != null && _state[cell].Chip.Uid == uid)
        {
            return _state[cell];
        }
        for (int i = 0; i < _state.Length; ++i)
        {
	        if (_state[i].Chip != null && _state[i].Chip.Uid == uid)
	        {
		        return _state[i];
	        }
        }
        return null;
    }

    /// <summary>
    /// Clears any pending commands before replacing the level. In editor mode the field model is
    /// left as it is and only the views are rebuilt.
    /// </summary>
    public void Setup(M3Level level)
    {
        M3CmdQueue.Clear();
        if (!_editorMode)
        {
            long seed = Helper.LocalTimeStampMs;
            _field.Setup(level, _load != null ? _load.Random : seed);
        }
        _level = level;
        // Old views are not destroyed; they are made invisible, which is how pooled views go back
        // to Match3Storage.
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Hidden != null)
            {
                _state[i].Hidden.Visible = false;
                _state[i].Hidden = null;
            }
            if (_state[i].Cell != null)
            {
                _state[i].Cell.Visible = false;
                _state[i].Cell = null;
            }
            if (_state[i].Chip != null)
            {
                _state[i].Chip.Visible = false;
                _state[i].Chip = null;
            }
        }

        SetupCells();
        UpdateShelfs();
        for (int i = 0; i < _level.Chips.Length; ++i)
        {
            if (_level.Chips[i].Type == M3ChipType.None)
            {
                continue;
            }

            // Hole chips are parented under the cells root, so they draw below all chips.
            M3ChipView chipView = _level.Chips[i].Type != M3ChipType.Hole ?
                Match3Storage.Instance.GetChip(_chipsRoot, _level.Chips[i]) : 
                Match3Storage.Instance.GetChip(_cellsRoot, _level.Chips[i]);
            chipView.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            chipView.Pos = _state[i].Cell.Pos;
            _state[i].Chip = chipView;
            chipView.Setup(_state[i], _level.Chips[i]);
            if (chipView.CurStage != null && chipView.CurStage.HaveSpecialIdle())
            {
                _spIdles.Add(chipView.CurStage);
            }
        }

        // Chips that sit on Space cells are dropped. The others run their frame job once every
        // chip view exists.
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_level.Cells[i].IsSpace && _state[i].Chip != null)
            {
                _state[i].Chip.Visible = false;
                _state[i].Chip = null;
            }
            else if (_state[i].Chip != null) 
            {
                _state[i].Chip.AfterSetupJob(this, i, false, _hiddensRoot);
            }
        }

        Match3Helper.SetupEmmiters(_level, _emmiters, _specialEmmiters);
        if (_masks != null)
        {
            _masks.Setup(_chipsRoot, _cellSize, _level);
        }

        HideTips();
        _tipsTimer = _showTipsTimer;
        _ability = null;
        // A loaded save starts with touches disabled; a fresh level starts with them enabled.
        if (_load == null)
        {
            EnableTouches();
        }
        else
        {
            DisableTouches();
        }
        _fxStorage.PreCache(_fxRoot, (int)M3FieldFx.Jelly, 32);

        // force applies the cloud layout with no transition and hides the clouds when there are no
        // roots.
        UpdateClouds(true);
    }

    /// <summary>
    /// Recomputes the roots mask and pushes it to the clouds only when a value changed or force is
    /// set. The transition lasts 1.5 s, or 0 when forced. Clouds are switched on whenever roots
    /// exist, and off only on a forced call with none.
    /// </summary>
    private void UpdateClouds(bool force = false)
    {
        bool haveRoots = false;
        bool changed = force;
        for (int i = 0; i < _stateClouds.Length; ++i)
        {
            int state = _stateClouds[i];
            _stateClouds[i] = (_state[i].Chip != null && _state[i].Chip.Type == M3ChipType.Roots &&
                               !_state[i].Chip.IsDestroy && !_state[i].Chip.IsEmpty) ? 1 : 0;

            changed = changed || state != _stateClouds[i];
            haveRoots = haveRoots || _stateClouds[i] != 0;
        }

        if (!haveRoots && force)
        {
            _clouds.gameObject.SetActive(false);
        }

        if (haveRoots)
        {
            _clouds.gameObject.SetActive(true);
        }

        if (changed)
        {
            _clouds.SetCells(_stateClouds, force ? 0f : 1.5f);
        }
    }

    /// <summary>
    /// Rebuilds the cell, hidden and chip views of one cell from _level, for example after the
    /// level data of that cell changed. The old hidden view is dropped only when the old cell view
    /// owned it.
    /// </summary>
    public void UpdateView(int cell)
    {
        if (_state[cell].Cell.Visible)
        {
            _state[cell].Cell.Visible = false;
            if (_state[cell].Cell.Hidden == cell)
            {
                _state[cell].Hidden.Visible = false;
                _state[cell].Hidden = null;
            }
        }
        var cellView = Match3Storage.Instance.GetCell(_cellsRoot, _level.Cells[cell]);
        cellView.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
        cellView.Pos = GetCellPos(cell);
        cellView.Setup(_level.Cells[cell], _level.Hidden[cell]);
        _state[cell].Cell = cellView;
        cellView.AfterSetupJob(this, cell, true, _hiddensRoot);
        if (_level.Hidden[cell] == cell)
        {
            _state[cell].Hidden = Match3Storage.Instance.GetHidden(_hiddensRoot, _level.Cells[cell].Hidden);
            _state[cell].Hidden.Pos = cellView.Pos;
            _state[cell].Hidden.MakeVisible();
        }
        if (_state[cell].Chip != null)
        {
            _state[cell].Chip.Visible = false;
            _state[cell].Chip = null;
        }
        // Space cells get no chip view.
        if (!_level.Cells[cell].IsSpace)
        {
            var chipView = Match3Storage.Instance.GetChip(_chipsRoot, _level.Chips[cell]);
            chipView.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            chipView.Pos = _state[cell].Cell.Pos;
            _state[cell].Chip = chipView;
            chipView.Setup(_state[cell], _level.Chips[cell]);
            chipView.AfterSetupJob(this, cell, true, _hiddensRoot);
        }

        // Cell 0's view is the origin for touch mapping, so _cornerCell is refreshed whenever that
        // view is replaced.
        if (cell == 0)
        {
            _cornerCell = _state[0].Cell.transform.localPosition;
        }
    }

    /// <summary>
    /// Shelves are bit masks. Bit j of ShelfsVert[i] puts a vertical shelf on edge column j of row
    /// i, and bit j of ShelfsHor[i] puts a horizontal shelf above row j of column i. For example,
    /// ShelfsVert[2] = 5 sets bits 0 and 2, giving edges 2 * (Width + 1) + 0 and 2 * (Width + 1) +
    /// 2.
    /// </summary>
    public void UpdateShelfs()
    {
        for (int i = 0; i < _shelfs.Count; ++i)
        {
            _shelfs[i].Visible = false;
        }
        _shelfs.Clear();
        var cell = new M3Cell();
        cell.Type = M3CellType.ShelfVert;
        for (int i = 0; i < _level.ShelfsVert.Length; ++i)
        {
            for (int j = 0; j < M3Field.Width + 1; ++j)
            {
                if ((_level.ShelfsVert[i] & (1 << j)) != 0)
                {
                    var shelfView = Match3Storage.Instance.GetCell(_stashRoot, cell);
                    // Each new shelf is moved to the end of the stash root so that it draws above
                    // the shelves placed before it.
                    shelfView.Self.SetAsLastSibling();
                    shelfView.Pos = GetEdgePos(i * (M3Field.Width + 1) + j, true);
                    _shelfs.Add(shelfView);
                }
            }
        }
        cell.Type = M3CellType.ShelfHor;
        for (int i = 0; i < _level.ShelfsHor.Length; ++i)
        {
            for (int j = 0; j < M3Field.Height + 1; ++j)
            {
                if ((_level.ShelfsHor[i] & (1 << j)) != 0)
                {
                    var shelfView = Match3Storage.Instance.GetCell(_stashRoot, cell);
                    shelfView.Self.SetAsLastSibling();
                    shelfView.Pos = GetEdgePos(j * (M3Field.Width + 1) + i, false);
                    _shelfs.Add(shelfView);
                }
            }
        }
    }

    /// <summary>
    /// Maps the pointer to a cell by rounding its offset from cell 0. Positions off the board leave
    /// _touchCell unchanged, which is -1 from UpdateTouch.
    /// </summary>
    private void FoundTouchedCell()
    {
        UnityEngine.Vector2 mpos;
        UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(
            SelfRect,
            Input.mousePosition,
            UnityEngine.Camera.main,
            out mpos);

        int x = UnityEngine.Mathf.RoundToInt((mpos.x - _cornerCell.x) / _cellSize);
        int y = UnityEngine.Mathf.RoundToInt((_cornerCell.y - mpos.y) / _cellSize);
        if (x < 0 || y < 0 || x >= M3Field.Width || y >= M3Field.Height)
        {
            return;
        }
        _touchCell = x + y * M3Field.Width;
        // While the pointer stays on the pressed cell, a drag longer than a quarter cell is
        // redirected to the neighbour in the dominant direction. With _cellSize 100, a drag of
        // (-30, 10) has length of about 31.6, which is over 25, and |x| is the larger, so the west
        // neighbour is chosen. UI y grows upward, so a negative dy means south.
        if (_dragPlace != null && _dragPlace.Idx == _touchCell)
        {
            var dif = mpos - _mouseDownPos;
            if (dif.magnitude > 0.25f * _cellSize)
            {
                if (UnityEngine.Mathf.Abs(dif.x) > UnityEngine.Mathf.Abs(dif.y))
                {
                    _touchCell = _dragPlace.Neighbours[dif.x < 0 ? M3Field.DirW : M3Field.DirE].Idx;
                }
                else
                {
                    _touchCell = _dragPlace.Neighbours[dif.y < 0 ? M3Field.DirS : M3Field.DirN].Idx;
                }
            }
        }
    }

    public void SetEditorMode(bool editor)
    {
        _editorMode = editor;
    }

    public void SetValidTouch(int from, int to)
    {
        _validTouchFrom = from;
        _validTouchTo = to;
    }

    /// <summary>
    /// -1/-1 is the value IsTouchesEnabled checks for.
    /// </summary>
    public void EnableTouches()
    {
        SetValidTouch(-1, -1);
    }

    /// <summary>
    /// M3Field.Size matches no cell index, so every tap and swap is rejected. CheckTipsTimer then
    /// keeps resetting the hint timer, because _validTouchFrom is not -1.
    /// </summary>
    public void DisableTouches()
    {
        SetValidTouch(M3Field.Size, M3Field.Size);
        _tipsTimer = float.MaxValue;
    }

    public bool IsTouchesEnabled()
    {
        return _validTouchFrom == -1 && _validTouchTo == -1;
    }

    /// <summary>
    /// Commands and falling run on the fixed step; in editor mode nothing runs here.
    /// </summary>
    private void FixedUpdate()
    {
        if(_editorMode)
        {
            return;
        }
        CheckCommandsQueue(UnityEngine.Time.fixedDeltaTime);
        CheckStates(UnityEngine.Time.fixedDeltaTime);
    }

    /// <summary>
    /// Clouds are refreshed even in editor mode; the other per-frame work is skipped there.
    /// </summary>
    private void Update()
    {
        UpdateClouds();
        if (_editorMode)
        {
            return;
        }

        CheckTipsTimer();
        CheckAnimations();
        // Eases the shown mana toward the real value. From 0 toward 100 with dt 0.02, the factor
        // is 0.05, so the first frame gives 5; it snaps to the real value once it is within 1.
        GameData.CurMana = UnityEngine.Mathf.Lerp(GameData.CurMana, 
            GameData.Mana, 2.5f * UnityEngine.Time.deltaTime);
        if (UnityEngine.Mathf.Abs(GameData.Mana - GameData.CurMana) < 1f)
        {
            GameData.CurMana = GameData.Mana;
        }

        UpdateTouch();
        // A release while the tutor waits for a tap goes to the tutor, and this early return also
        // skips _field.DoUpdate for that frame.
        if (UnityEngine.Input.GetMouseButtonUp(0) && _tutor != null && _tutor.WaitTap)
        {
            _tutor.OnMove(this);
            return;
        }
        else
        if (UnityEngine.Input.GetMouseButtonDown(0) && _touchCell >= 0)
        {
            _dragPlace = _state[_touchCell];
            // With an ability armed, a press either applies it or is rejected. Either way no drag
            // starts, and a paused game ignores the press.
            if (_ability != null)
            {
                if (!ScreenManager.CurManager.GetScreen<GameWnd>().IsPause)
                {
                    // Within a touch window, only the window's from cell accepts an ability.
                    if (_validTouchFrom != -1 && _touchCell != _validTouchFrom)
                    {
                        _dragPlace = null;
                    }
                    else if (
                        _dragPlace.Chip != null && _dragPlace.Chip.Bonus == M3ChipBonus.None && 
                        _field.Chip(_touchCell).IsColor && 
                        _field.Chip(_touchCell).CanBeDestroy)
                    {
                        HideTips();
                        _field.ApplyAbility(_ability.Class, _touchCell, _ability.Cost);
                        // Counts the use under the ability's slot in the current character's list.
                        // Slots 0 to 2 have their own counters; any other result, including -1
                        // when the ability is not found, counts as the fourth.
                        int curAbility = DataStorage.Player.CurrentPersParams.Ability.IndexOf(_ability);
                        if (curAbility == 0)
                        {
                            GameData.Statistic.applied_ability_1++;
                        } else if (curAbility == 1)
                        {
                            GameData.Statistic.applied_ability_2++;
                        } else if (curAbility == 2)
                        {
                            GameData.Statistic.applied_ability_3++;
                        } else
                        {
                            GameData.Statistic.applied_ability_4++;
                        }
                        GameData.Mana -= _ability.Cost;
                        _ability = null;
                        OnApplyAbility();
                        if (_tutor != null)
                        {
                            _tutor.OnMove(this);
                        }
                        OnMove();
                    }
                    else
                    {
                        ScreenManager.CurManager.GetScreen<GameWnd>().ShowNode("node_abillity_miss_click");
                    }
                }
                _dragPlace = null;
            }
            else if (_dragPlace.Chip == null || !_dragPlace.Chip.CanMove || _dragPlace.Chip.IsBusy)
            {
                _dragPlace = null;
            }
        }
        else if (UnityEngine.Input.GetMouseButton(0) && _touchCell >= 0 && _dragPlace != null)
        {
            var otherPlace = _state[_touchCell];
            if (otherPlace == null || otherPlace.Chip == null || !otherPlace.Chip.CanMove || otherPlace.Chip.IsBusy)
            {
                _dragPlace = null;
            }
            else if (otherPlace != _dragPlace && _dragPlace.IsSideNeighbour(otherPlace))
            {
                // Within a touch window, both the dragged place and the target must be the
                // window's from or to cell.
                if (_validTouchFrom != -1 &&
                    _dragPlace.Idx != _validTouchFrom &&
                    _dragPlace.Idx != _validTouchTo)
                {
                    _dragPlace = null;
                }
                else if (_validTouchTo != -1 && 
                    otherPlace.Idx != _validTouchTo && 
                    otherPlace.Idx != _validTouchFrom)
                {
                    _dragPlace = null;
                }
                else if (_field.Swap(_dragPlace.Idx, _touchCell, _dragPlace.Chip, otherPlace.Chip))
                {
                    HideTips();
                    if (_tutor != null)
                    {
                        _tutor.OnMove(this);
                    }
                    OnMove();
                }
                _dragPlace = null;
            }
        }
        else
        {
            _dragPlace = null;
        }

        _field.DoUpdate();
    }

    /// <summary>
    /// While commands run, a tutor is attached or touches are limited, the timer is held at its
    /// start and cached hints are dropped.
    /// </summary>
    private void CheckTipsTimer()
    {
        // show tips
        if (!M3CmdQueue.IsEmpty || _tutor != null || _validTouchFrom != -1)
        {
            _tipsTimer = _showTipsTimer;
            Match3Helper.Tips.Clear();
        }
        else
        {
            // If the cache is empty it is refilled. When no move exists at all, the board is
            // regenerated, except with a loaded save or in bot mode.
            if (Match3Helper.Tips.Count == 0)
            {
                Match3Helper.FindTips(_field);
                if (Match3Helper.Tips.Count == 0 && _load == null && !_botMode)
                {
                    HideTips();
                    OnTipsEmpty();
                    _field.Regenerate(1.9f);
                }
            }
            // When the countdown runs out, hints are shown only if the level still has moves left;
            // then the timer rests at -1.
            if (_tipsTimer > -0.5f)
            {
                _tipsTimer -= UnityEngine.Time.deltaTime;
                if (_tipsTimer < 0)
                {
                    _tipsTimer = -1f;
                    if (GameData.Level.Moves > 0)
                    {
                        ShowTips();
                    }
                }
            }
        }
    }

    private void CheckCommandsQueue(float dt)
    {
        // commands queue
        M3CmdQueue.Process(this, _state, dt);
    }

    /// <summary>
    /// True only when no command is queued and no chip or hidden view reports busy.
    /// </summary>
    public bool IsStatic()
    {
        if (!M3CmdQueue.IsEmpty)
        {
            return false;
        }
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Chip != null && _state[i].Chip.IsBusy)
            {
                return false;
            }
            if (_state[i].Hidden != null && _state[i].Hidden.IsBusy)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// jump swaps only the chip views; otherwise the cell views trade places too.
    /// </summary>
    public void DoSwap(int from, int to, bool jump = false)
    {
        var viewTmp = _state[to].Chip;
        _state[to].Chip = _state[from].Chip;
        _state[from].Chip = viewTmp;
        if (!jump)
        {
            var cellViewTmp = _state[to].Cell;
            _state[to].Cell = _state[from].Cell;
            _state[from].Cell = cellViewTmp;
        }
    }

    /// <summary>
    /// Walks south from place, starting with its southern neighbour, until it finds a chip other
    /// than self or reaches the dummy. At the dummy the loop stops and returns whatever that place
    /// holds.
    /// </summary>
    public M3ChipView GetNeighbour(M3ChipView self, M3PlaceView place)
    {
        M3ChipView neighbour = null;
        while ((neighbour == self || neighbour == null) && place != _dummy)
        {
            place = place.Neighbours[M3Field.DirS];
            neighbour = place.Chip;
        }
        return neighbour;
    }

    /// <summary>
    /// Scans from the last index to the first, so lower places are settled first; a chip above can
    /// move into a place freed earlier in the same pass.
    /// </summary>
    private void CheckStates(float dt)
    {
        // Setup and the spawn methods add stages without removing old ones; stages whose views are
        // hidden are dropped here.
        _spIdles.RemoveAll(x => !x.Visible);
        for (int i = _state.Length - 1; i >= 0; --i)
        {
            var chip = _state[i].Chip;
            if (chip == null)
            {
                continue;
            }
            // A chip with nothing left hides after a delay and frees its place at once.
            if (chip.IsEmpty)
            {
                chip.DelayedHide();
                _state[i].Chip = null;
                continue;
            }
            chip.DoUpdate(this, _state[i], dt);
            if (chip.UnderMask)
            {
                _masks.CheckChip(chip);
            }
            // Chips under a mask or in the middle of a jump keep their place. A jumping chip is
            // moved to the top of the draw order.
            if (chip.UnderMask || chip.IsJumping)
            {
                if (chip.IsJumping)
                {
                    chip.Self.SetAsLastSibling();
                }
                continue;
            }
            // The column is biased toward the side the chip has moved to. At 2.3 with a bias of
            // 0.4, the plain result is 2 and the biased result round(2.7) is 3, so 3 is used. At
            // 1.7 both give 2, and round(1.3) gives 1. At 2.0 every rounding gives 2.
            int x = UnityEngine.Mathf.RoundToInt((chip.Pos.x - _dummy.Cell.Pos.x) / _cellSize);
            int xNew = UnityEngine.Mathf.RoundToInt((chip.Pos.x - _dummy.Cell.Pos.x) / _cellSize + _chainDistance);
            x = xNew != x ? xNew : UnityEngine.Mathf.RoundToInt((chip.Pos.x - _dummy.Cell.Pos.x) / _cellSize - _chainDistance);
            int y = UnityEngine.Mathf.RoundToInt((_dummy.Cell.Pos.y - chip.Pos.y) / _cellSize + _chainDistance);
            int next = x + y * M3Field.Width;

            // A chip at an emitter is not reassigned while its position maps more than one row
            // above that emitter.
            if (_emmiters.Contains(i) && next < i - M3Field.Width)
            {
                continue;
            }
            // A view moves to the cell its position maps to only if that place is on the board and
            // empty; the view's own motion is left to its DoUpdate.
            if (next >= 0 && next < M3Field.Size && next != i && _state[next].Chip == null)
            {
                _state[next].Chip = _state[i].Chip;
                _state[i].Chip = null;
            }
        }
    }

    /// <summary>
    /// Picks a random special idle at an interval of 7 s divided by the number of candidates, but
    /// never under 2 s. Two stages give 3.5 s, and ten give 0.7 s, which is raised to 2 s. After
    /// one fires, the negative timer is recomputed on the next frame.
    /// </summary>
    private void CheckAnimations()
    {
        if (_spIdleTimer < 0 && _spIdles.Count > 0)
        {
            _spIdleTimer = 7f / _spIdles.Count;
            if (_spIdleTimer < 2)
            {
                _spIdleTimer = 2;
            }
        }
        if (_spIdleTimer > -0.5f)
        {
            _spIdleTimer -= UnityEngine.Time.deltaTime;
            if (_spIdleTimer < 0 && _spIdles.Count > 0)
            {
                int idx = UnityEngine.Random.Range(0, _spIdles.Count);
                var stage = _spIdles[idx];
                stage.Play(M3AnimType.SpIdle);
            }
        }
    }

    /// <summary>
    /// _touchCell is reset each frame. The press position is stored only on the press frame, and a
    /// cell is found only while the button is held.
    /// </summary>
    public void UpdateTouch()
    {
        _touchCell = -1;
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(
                SelfRect,
                UnityEngine.Input.mousePosition,
                UnityEngine.Camera.main,
                out _mouseDownPos);
        }
        if (UnityEngine.Input.GetMouseButton(0))
        {
            FoundTouchedCell();
        }
    }

    public M3Field Field
    {
        get { return _field; }
    }

    public int GetTouchCell()
    {
        return _touchCell;
    }

    /// <summary>
    /// Returns the nearest edge line across the chosen axis, or -1 in the middle band. A coordinate
    /// of 2.8 returns 3, 2.2 returns 2, and 2.5 returns -1. The int cast truncates toward zero, so
    /// -0.2 still returns 0. _cellSize / 2 is integer division.
    /// </summary>
    public int GetTouchEdge(bool vert)
    {
        UnityEngine.Vector2 mpos;
        UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(
            SelfRect,
            Input.mousePosition,
            UnityEngine.Camera.main,
            out mpos);

        float x = (mpos.x - _cornerCell.x + _cellSize / 2) / _cellSize;
        float y = (_cornerCell.y + _cellSize / 2 - mpos.y) / _cellSize;

        if (vert)
        {
            int tmp = (int) x;
            x -= tmp;
            if (x < 0.3f)
            {
                return tmp;
            }
            if (x > 0.7)
            {
                return tmp + 1;
            }
            return -1;
        }
        else
        {
            int tmp = (int)y;
            y -= tmp;
            if (y < 0.3f)
            {
                return tmp;
            }
            if (y > 0.7)
            {
                return tmp + 1;
            }
            return -1;
        }
    }

    public UnityEngine.Vector3 GetCellPosition(int cell)
    {
        return _state[cell].Cell.Position;
    }

    public UnityEngine.Transform GetCellTransform(int cell)
    {
        return _state[cell].Cell.Self;
    }

    public UnityEngine.Transform JumpRoot
    {
        get { return _jumpRoot; }
    }

    /// <summary>
    /// A None type in what keeps the current chip's type and health; the bonus and params always
    /// come from what.
    /// </summary>
    public void BossSpawnChipCmd(M3Chip what, int from, int uid)
    {
        var chip = new M3Chip();
        chip.Type = what.Type == M3ChipType.None ? _state[from].Chip.Type : what.Type;
        chip.Bonus = what.Bonus;
        chip.Health = what.Type == M3ChipType.None ? _state[from].Chip.Health : what.Health;
        chip.BonusHealth = what.BonusHealth;
        chip.Param1 = what.Param1;
        chip.CurParam1 = what.CurParam1;
        chip.Uid = uid;

        // The old view is annihilated, and a new view takes its place right away.
        _state[from].Chip.Annihilate();

        var view = Match3Storage.Instance.GetChip(_chipsRoot, chip);
        view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
        view.Pos = _state[from].Cell.Pos;
        _state[from].Chip = view;
        view.Setup(_state[from], chip);
        if (view.CurStage != null && view.CurStage.HaveSpecialIdle())
        {
            _spIdles.Add(view.CurStage);
        }

        SpawnFx(M3FieldFx.Upgrade, from);
    }

    /// <summary>
    /// Unless inplace is set, the new view starts one row above its cell, offset by the gap between
    /// the two dummies, and falls in through CheckStates. At emitter cells the masks handle the new
    /// chip.
    /// </summary>
    public M3PlaceView SpawnChipCmd(M3CmdMoveStep param, bool inplace = false)
    {
        var chip = new M3Chip();

        chip.Type = param.SpawnType;
        chip.Bonus = param.SpawnBonus;
        chip.BonusHealth = param.SpawnBonusHealth;
        chip.Param1 = param.SpawnParam1;
        chip.CurParam1 = param.SpawnCurParam1;
        chip.Health = param.SpawnHealth;
        chip.Uid = param.Uid;

        int from = param.From;
        var view = Match3Storage.Instance.GetChip(_chipsRoot, chip);
        view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
        if (inplace)
        {
            view.Pos = GetCellPos(from);
        }
        else
        {
            view.Pos = GetCellPos(from) + (_dummy.Cell.Pos - _dummy2.Cell.Pos);
        }
        _state[from].Chip = view;
        view.Setup(_state[from], chip);

        if (_masks != null && _emmiters.Contains(from))
        {
            _masks.Spawn(view, from);
        }
        OnChipSpawn(chip);
        return _state[from];
    }

    /// <summary>
    /// Flies a copy from one cell to another over M3Const.JumpTime and then, 0.1 s later, upgrades
    /// the target. The returned JumpTime + 0.1 matches that sequence.
    /// </summary>
    public float GrowChipCmd(int from, int to, M3ChipType type, M3ChipBonus bonus, int health, int bonusHealth, int param1, int curParam1, int uid)
    {
        var chip = new M3Chip();
        chip.Type = type;
        chip.Bonus = bonus;
        chip.Health = health;
        chip.BonusHealth = bonusHealth;
        chip.Param1 = param1;
        chip.CurParam1 = curParam1;
        chip.Uid = uid;

        // For a chip type, the flying view is drawn without its bonus, but the upgrade at the end
        // uses the full bonus.
        if (type != M3ChipType.None)
        {
            chip.Bonus = M3ChipBonus.None;

            var view = Match3Storage.Instance.GetChip(_flyRoot, chip);
            view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            view.Setup(null, chip);
            view.Self.position = _state[from].Cell.Self.position;
            float len = (_state[to].Cell.Self.position - _state[from].Cell.Self.position).magnitude;
            view.ShowJump(len, from, _jumpRoot);
            // The target is held busy longer than the flight; the callback releases it with -1
            // before upgrading.
            _state[to].Chip.ForceBusy(M3Const.JumpTime + 2f);
            new TweenSequence()
                .Add(new TweenMoveTo(M3Const.JumpTime, view.Self, _state[to].Cell.Self.position))
                .Add(new TweenWait(0.1f, () =>
                 {
                     _state[to].Chip.ForceBusy(-1f);
                     view.Visible = false;
                     var neww = UpgradeChipCmd(to, type, bonus, health, bonusHealth, param1, false, uid);
                     neww.TryPlayAnim(M3AnimType.JumpFinish);
                 }));
        }
        else
        {
            var view = Match3Storage.Instance.GetBonus(_flyRoot, bonus);
            view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            view.Setup(_state[to].Chip);
            view.Self.position = _state[from].Cell.Self.position;
            float len = (_state[to].Cell.Self.position - _state[from].Cell.Self.position).magnitude;
            view.ShowJump(len, from);
            _state[to].Chip.ForceBusy(M3Const.JumpTime + 2f);
            new TweenSequence()
                .Add(new TweenMoveTo(M3Const.JumpTime, view.Self, _state[to].Cell.Self.position))
                .Add(new TweenWait(0.1f, () =>
                 {
                     _state[to].Chip.ForceBusy(-1f);
                     type = _state[to].Chip.Type;
                     UpgradeChipCmd(to, type, bonus, health, bonusHealth, param1, false, uid);
                     view.Visible = false;
                 }));
        }

        OnChipSpawn(chip);
        return M3Const.JumpTime + 0.1f;
    }

    /// <summary>
    /// Swaps only the chip views, then tweens the jumper onto the target cell while the chip it
    /// lands on is annihilated after the jump time. Both chips stay busy for time + 0.1, which is
    /// returned.
    /// </summary>
    public float JumpChipCmd(int from, int to, bool annihilate)
    {
        float len = (_state[to].Cell.Self.position - _state[from].Cell.Self.position).magnitude;
        float time = _state[from].Chip.ShowJump(len, from, _jumpRoot);
        var otherChip = _state[to].Chip;
        otherChip.ForceBusy(time + 0.1f);
        _state[from].Chip.ForceBusy(time + 0.1f);
        _state[from].Chip.Self.SetAsLastSibling();
        DoSwap(from, to, true);
        new TweenMoveTo(time, _state[to].Chip.Self, _state[to].Cell.Self.position) .DoAlive();
        otherChip.Annihilate(time);
        return time + 0.1f;
    }

    /// <summary>
    /// Health comes from chip.OnSpawn, except that with a bonus the target chip's current health is
    /// kept.
    /// </summary>
    public float ReproductCmd(int from, int to, M3ChipType type, M3ChipBonus bonus, int param1, int uid)
    {
        var chip = new M3Chip();
        chip.Type = type;
        chip.Bonus = bonus;
        chip.Param1 = param1;
        chip.OnSpawn(_field, to, true);
        chip.Uid = uid;
        int chipHealth = bonus != M3ChipBonus.None ? _state[to].Chip.Health : chip.Health;

        // Roots replace the target at once with no flight, so 0 is returned.
        if (type == M3ChipType.Roots)
        {
            _state[to].Chip.Annihilate(1f);
            var view = Match3Storage.Instance.GetChip(_chipsRoot, chip);
            view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            view.Pos = _state[to].Cell.Pos;
            _state[to].Chip = view;
            view.Setup(_state[to], chip);
            _state[to].Chip = view;
            if (_state[to].Chip.CurStage != null)
            {
                _state[to].Chip.CurStage.ShowReproduct();
            }
            if (_state[to].Chip.GetBonusView() != null && _state[to].Chip.GetBonusView().CurStage != null)
            {
                _state[to].Chip.GetBonusView().CurStage.ShowReproduct();
            }
            return 0f;
        }
        // Other types fly from the source for 0.65 s, wait 0.1 s and then upgrade the target; 0.75
        // is that total.
        var view2 = Match3Storage.Instance.GetChip(_flyRoot, chip);
        view2.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
        view2.Pos = _state[from].Cell.Pos;
        view2.Setup(null, chip);
        if (bonus != M3ChipBonus.None)
        {
            view2.DownStage();
        }
        view2.Self.position = _state[from].Cell.Self.position;
        new TweenSequence()
            .Add(new TweenMoveTo(0.65f, view2.Self, _state[to].Cell.Self.position))
            .Add(new TweenWait(0.1f, () =>
            {
                view2.Visible = false;
                UpgradeChipCmd(to, type, bonus, chipHealth, chip.BonusHealth, chip.Param1, false, uid);
                if (_state[to].Chip.CurStage != null)
                {
                    _state[to].Chip.CurStage.ShowReproduct();
                }
                if (_state[to].Chip.GetBonusView() != null && _state[to].Chip.GetBonusView().CurStage != null)
                {
                    _state[to].Chip.GetBonusView().CurStage.ShowReproduct();
                }
            }));
        return 0.75f;
    }

    /// <summary>
    /// A mana effect flies from the mana target or the starfall source to the chip, with a duration
    /// of 0.2 * [1, 3) + 0.6, so 0.8 to 1.2 s, and the upgrade runs when it lands. Without a free
    /// effect the upgrade runs at once.
    /// </summary>
    public void UpgradeStarfallChipCmd(int cell, M3ChipType type, M3ChipBonus bonus, int health, int bonusHealth, int param1, bool collect, int uid, bool mana)
    {
        var fx = (M3FieldFxMana) SpawnFx(M3FieldFx.Mana, cell);
        if (fx != null)
        {
            fx.Setup(0, mana ? _manaFlyTarget : _starfallFlySource, _state[cell].Chip.Self,
                0, UnityEngine.Random.Range(1f, 3f) * 0.2f + 0.6f, () =>
                {
                    UpgradeChipCmd(cell, type, bonus, health, bonusHealth, param1, collect, uid);
                });
        }
        else
        {
            UpgradeChipCmd(cell, type, bonus, health, bonusHealth, param1, collect, uid);
        }
    }

    public M3ChipView UpgradeChipCmd(int cell, M3ChipType type, M3ChipBonus bonus, int health, int bonusHealth, int param1, bool collect, int uid)
    {
        // With collect, the old chip is reported before it is replaced: its bonus once per
        // BonusHealth point, then the chip itself with its scores.
        var viewOld = _state[cell].Chip;
        if (collect)
        {
            for (int i = viewOld.BonusHealth; i > 0; --i)
            {
                OnChipCollectComplete(cell, M3ChipType.None, viewOld.Bonus, viewOld.Param1, viewOld.BonusScores);
            }
            OnChipCollectComplete(cell, viewOld.Type, M3ChipBonus.None, viewOld.Param1, viewOld.Scores);
        }
        viewOld.Visible = false;

        var chip = new M3Chip();
        chip.Type = type;
        chip.Bonus = bonus;
        chip.Health = health;
        chip.BonusHealth = bonusHealth;
        chip.Param1 = param1;
        chip.Uid = uid;
        var view = Match3Storage.Instance.GetChip(_chipsRoot, chip);
        view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
        view.Pos = _state[cell].Cell.Pos;
        _state[cell].Chip = view;

        view.Setup(_state[cell], chip);
        // A collect plays Cling and a plain replace plays Replace. In both cases the effect
        // follows the new chip's transform.
        SpawnFx(collect ? M3FieldFx.Cling : M3FieldFx.Replace, cell, -1f, true);
        if (collect)
        {
            PlaySound(M3SndEvent.Upgrade);
        }
        OnChipUpgrade(chip);
        return view;
    }

    /// <summary>
    /// Rewrites the chip at place as chip through the upgrade command: the model changes at once,
    /// the view when the command plays.
    /// </summary>
    public void DoUpgradeChip(M3Place place, M3Chip chip)
    {
        // BonusHealth and CurParam1 are not passed to the command, so they are written onto the
        // model chip here.
        place.Chip.BonusHealth = chip.BonusHealth;
        place.Chip.Param1 = chip.Param1;
        place.Chip.CurParam1 = chip.CurParam1;
        var cmd = M3CmdQueue.Push(new M3CmdUpgrade());
        cmd.Setup(place.Item, chip.Type, chip.Bonus, chip.Health, chip.Param1, false, false);
        cmd.Process(_field);
    }

    /// <summary>
    /// Spreads from one place to another. A cell type other than Space turns the target cell into a
    /// copy of the source cell, in the model and the view at once; a chip type other than None is
    /// copied through the reproduct command.
    /// </summary>
    public void DoReproduct(M3Place from, M3Place to, M3ChipType type, M3ChipBonus bonus, M3CellType cell)
    {
        if (cell != M3CellType.Space)
        {
            to.Cell.Type = cell;
            to.Cell.Health = from.Cell.Health;
            to.Cell.OnSpawn();
            _state[to.Idx].Cell.Visible = false;
            var cellView = Match3Storage.Instance.GetCell(_cellsRoot, to.Cell);
            cellView.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            cellView.Pos = GetCellPos(to.Idx);
            cellView.Setup(to.Cell, _level.Hidden[to.Idx]);
            _state[to.Idx].Cell = cellView;
        }
        if (type != M3ChipType.None)
        {
            // The command is pushed and then processed against the model right away, so the model
            // changes now and the view changes when the queue plays it.
            var cmd = M3CmdQueue.Push(new M3CmdReproduct());
            cmd.Setup(from.Item, to.Item, type, bonus, from.Chip.Param1);
            cmd.Process(_field);
        }
    }

    /// <summary>
    /// The road lost its first cell: its mesh drops that cell too.
    /// </summary>
    public void DecreaseRoad(int road)
    {
        // Indexes _roads by road number with no bounds check.
        _roads[road].Decrease();
    }

    /// <summary>
    /// Lays the frame tiles around cells and chips again, as after setup, e.g. once a screen drawn
    /// over the board is closed.
    /// </summary>
    public void UpdateFrame()
    {
        // Cell frames first, then chip frames, as in setup.
        for (int i = 0; i < M3Field.Size; ++i)
        {
            _state[i].Cell.AfterSetupJob(this, i, false, _hiddensRoot);
            if (_state[i].Chip != null)
            {
                _state[i].Chip.AfterSetupJob(this, i, false, _hiddensRoot);
            }
        }
    }

    /// <summary>
    /// Steps the chip view down one stage at a time until its Health reads 1, then plays the
    /// replace effect on the cell.
    /// </summary>
    public void DowngradeChipHealth(int cell)
    {
        var chip = _state[cell].Chip;
        while (chip.Health != 1)
        {
            chip.DownStage();
        }
        SpawnFx(M3FieldFx.Replace, cell);
    }

    /// <summary>
    /// The old view plays its down animation, and halfway through M3Const.DestroyTime it is swapped
    /// for a health-1 chip of the new type with no bonus. That chip is held busy for DestroyTime
    /// while it animates up.
    /// </summary>
    public void RegenerateChipCmd(int cell, M3ChipType type, int uid)
    {
        var viewOld = _state[cell].Chip;
        viewOld.ShowRegenerateDown(cell);
        new TweenWait(M3Const.DestroyTime / 2, () =>
        {
            _state[cell].Chip.Visible = false;
            var chip = new M3Chip();
            chip.Type = type;
            chip.Bonus = M3ChipBonus.None;
            chip.Health = 1;
            chip.Uid = uid;
            var view = Match3Storage.Instance.GetChip(_chipsRoot, chip);
            view.Size = new UnityEngine.Vector2(_cellSize, _cellSize);
            view.Pos = _state[cell].Cell.Pos;
            _state[cell].Chip = view;
            view.Setup(_state[cell], chip);
            view.ShowRegenerateUp();
            view.ForceBusy(M3Const.DestroyTime);
        }).DoAlive();
    }

    /// <summary>
    /// Matches the view by reference and returns null when it is on no place.
    /// </summary>
    public M3PlaceView PlaceForChip(M3ChipView chip)
    {
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Chip == chip)
            {
                return _state[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same reference scan as PlaceForChip, but returns the index, or -1.
    /// </summary>
    public int CellForChip(M3ChipView chip)
    {
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Chip == chip)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Makes up to 10 extra random picks, looking for a hint made of exactly one combo of three
    /// places; otherwise the last pick is used.
    /// </summary>
    public void ShowTips()
    {
        if (_botMode || _tutor != null)
        {
            return;
        }
        Match3Helper.FindTips(_field);
        if (Match3Helper.Tips.Count == 0)
        {
            return;
        }
        int idx = UnityEngine.Random.Range(0, Match3Helper.Tips.Count);
        int attempts = 0;
        var tips = Match3Helper.Tips.GetTips(idx);
        while (attempts < 10)
        {
            if (tips.Combos.Count == 1 && tips.Combos.GetCombo(0).Places.Count == 3)
                break;
            attempts++;
            idx = UnityEngine.Random.Range(0, Match3Helper.Tips.Count);
            tips = Match3Helper.Tips.GetTips(idx);
        }

        if (tips.Combos.Count > 0)
        {
            for (int i = 0; i < tips.Combos.Count; ++i)
            {
                var combo = tips.Combos.GetCombo(i);
                for (int j = 0; j < combo.Places.Count; ++j)
                {
                    // A combo place that is a swap end shows the other end, which is the chip that
                    // will move there; other places show themselves.
                    int curIdx = combo.Places[j].Idx;
                    if (curIdx == tips.To)
                    {
                        ShowTips(tips.From);
                    }
                    else if (curIdx == tips.From)
                    {
                        ShowTips(tips.To);
                    }
                    else
                    {
                        ShowTips(curIdx);
                    }
                }
            }
        }
        else if (tips.Bonus != M3ChipBonus.None)
        {
            ShowTips(tips.From);
            ShowTips(tips.To);
        }
        else if (tips.SwapFunc)
        {
            ShowTips(tips.From);
            ShowTips(tips.To);
        }
        // Clearing the cache makes CheckTipsTimer search again on its next pass.
        Match3Helper.Tips.Clear();
        OnShowTips();
    }

    /// <summary>
    /// SpawnFx can return null; a null is still added, and HideTips skips it.
    /// </summary>
    public void ShowTips(int cell)
    {
        _tips.Add(SpawnFx(M3FieldFx.Tips, cell));
        PlaySound(M3SndEvent.Tips);
    }

    public void HideTips()
    {
        for (int i = 0; i < _tips.Count; ++i)
        {
            if (_tips[i] != null)
            {
                _tips[i].Visible = false;
            }
        }
        _tips.Clear();
        StopSound(M3SndEvent.Tips);
    }

    /// <summary>
    /// Returns null for a cell off the board, for a delayed spawn and when the pool is empty. The
    /// delayed call passes only type and cell, so it runs with no delay and keepSource false.
    /// </summary>
    public M3FieldFxBase SpawnFx(M3FieldFx type, int cell, float delay = -1f, bool keepSource = false)
    {
        if (cell < 0 || cell >= _state.Length)
        {
            return null;
        }
        if (delay > 0)
        {
            new TweenWait(delay, () => SpawnFx(type, cell)).DoAlive();
            return null;
        }
        var fx = (M3FieldFxBase) _fxStorage.Get((int) type, _fxRoot);
        if (fx != null)
        {
            // Goliath effects are run without being moved to the cell or given a source.
            if(type != M3FieldFx.Goliath)
            {
                fx.Pos = _state[cell].Cell.Pos;
                fx.SetSource(keepSource && _state[cell].Chip != null ? _state[cell].Chip.Self : null);
            }
            fx.Run();
        }

        return fx;
    }

    /// <summary>
    /// Takes an effect from the pool without positioning or running it.
    /// </summary>
    public M3FieldFxBase GetFx(M3FieldFx type)
    {
        return (M3FieldFxBase) _fxStorage.Get((int) type, _fxRoot);
    }

    /// <summary>
    /// For a colour chip on a cell with Health above 0, the cell's type and scores count toward
    /// tasks; otherwise the cell counts as Simple. A bonus-only report (type None) counts the bonus
    /// alone.
    /// </summary>
    public void OnChipCollectComplete(int cell, M3ChipType type, M3ChipBonus bonus, int chipParam, int scores = 0)
    {
        if (type != M3ChipType.None)
        {
            var cellView = _state[cell].Cell;
            M3CellType cellType = cellView.Health > 0 && M3Chip.IsColorChip(type) ? cellView.Type : M3CellType.Simple;

            scores += cellView.Health > 0 && M3Chip.IsColorChip(type) ? cellView.Scores : 0;
            for (int i = 0; i < _level.Tasks.Length; ++i)
            {
                if (_level.Tasks[i].OnCollect(type, bonus, cellType, chipParam, scores))
                {
                    PlaySound(M3SndEvent.TaskComplete);
                }
            }
            if (M3Chip.IsColorChip(type))
            {
                _state[cell].Cell.OnCollectCmd(0f, 0f, cell);
            }
        }
        else
        {
            for (int i = 0; i < _level.Tasks.Length; ++i)
            {
                if (_level.Tasks[i].OnCollect(M3ChipType.None, bonus, M3CellType.Simple, chipParam, scores))
                {
                    PlaySound(M3SndEvent.TaskComplete);
                }
            }
        }
        GameData.Scores += scores;
        // The score sound allows up to 3 playing copies and starts after 0.5 s.
        if(scores > 0)
            PlaySound(M3SndEvent.Scores, 3, 0.5f);
        var chipView = _state[cell].Chip;
        // A collected chip whose stage has a special idle is registered again if it is missing.
        if (chipView != null && chipView.CurStage != null && chipView.CurStage.HaveSpecialIdle() && !_spIdles.Contains(chipView.CurStage))
        {
            _spIdles.Add(chipView.CurStage);
        }
        OnChipCollect(type, bonus);
    }

    public void SetupManaFlyTarget(UnityEngine.Transform manaFlyTarget)
    {
        _manaFlyTarget = manaFlyTarget;
    }

    public void SetupStarfallFlySource(UnityEngine.Transform starfallFlySource)
    {
        _starfallFlySource = starfallFlySource;
    }

    public void SetupTaskFlyTarget(UnityEngine.Transform taskFlyTarget)
    {
        _taskFlyTarget = taskFlyTarget;
    }

    public UnityEngine.Transform GetManaFlyTarget()
    {
        return _manaFlyTarget;
    }

    public UnityEngine.Transform GetTaskFlyTarget()
    {
        return _taskFlyTarget;
    }

    /// <summary>
    /// No mana is granted during a star fall or from an empty place; the effect carries the chip's
    /// mana toward the mana target.
    /// </summary>
    public void AddMana(M3PlaceView place, float fxSpeed)
    {
        if (place.Chip == null || _field.IsStarFall)
        {
            return;
        }
        int mana = place.Chip.Mana;
        var fx = (M3FieldFxMana) SpawnFx(M3FieldFx.Mana, place.Idx);
        if (fx != null)
        {
            fx.Setup(mana, place.Cell.Self, _manaFlyTarget, DataStorage.Contants.MaxMana, fxSpeed);
            PlaySound(M3SndEvent.Mana, 1, 1f);
        }
    }

    /// <summary>
    /// Moves are added 0.9 s after the effect starts, and only if an effect was available.
    /// </summary>
    public void AddMoves(int cell, int moves)
    {
        var fx = (M3FieldFxMana) SpawnFx(M3FieldFx.Mana, cell);
        if (fx != null)
        {
            fx.Setup(0, _state[cell].Cell.Self, _starfallFlySource, DataStorage.Contants.MaxMana, 1f);
            PlaySound(M3SndEvent.Mana, 1, 1f);
            new TweenWait(0.9f, () => GameData.Level.Moves += moves).DoAlive();
        }
    }

    /// <summary>
    /// chipParam -1 matches any Param1; otherwise only chips whose Param1 equals it are counted.
    /// </summary>
    public int GetChipSumHealth(M3ChipType chip, int chipParam)
    {
        int sum = 0;
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Chip != null && _state[i].Chip.Type == chip)
            {
                if (chipParam == -1 || chipParam == _state[i].Chip.Param1)
                {
                    sum += _state[i].Chip.Health;
                }
            }
        }
        return sum;
    }

	/// <summary>
	/// Counts chip views instead of summing their health; -1 is the same wildcard as above.
	/// </summary>
	public int GetChipSum(M3ChipType chip, int chipParam)
	{
		int sum = 0;
		for (int i = 0; i < _state.Length; ++i)
		{
			if (_state[i].Chip != null && _state[i].Chip.Type == chip)
			{
				if (chipParam == -1 || chipParam == _state[i].Chip.Param1)
				{
					sum++;
				}
			}
		}
		return sum;
	}

	/// <summary>
	/// Sums the health of every cell view of that type; each place is expected to have a cell view.
	/// </summary>
	public int GetCellSumHealth(M3CellType cell)
    {
        int sum = 0;
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Cell.Type == cell)
            {
                sum += _state[i].Cell.Health;
            }
        }
        return sum;
    }

    /// <summary>
    /// A chip with a bonus view adds that view's health; one without adds 1.
    /// </summary>
    public int GetBonusSumHealth(M3ChipBonus bonus)
    {
        int sum = 0;
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Chip != null && _state[i].Chip.Bonus == bonus)
            {
                if (_state[i].Chip.GetBonusView() != null)
                {
                    sum += _state[i].Chip.GetBonusView().Health;
                }
                else
                {
                    sum++;
                }
            }
        }
        return sum;
    }

    public int GetHiddenSumHealth()
    {
        int sum = 0;
        for (int i = 0; i < _state.Length; ++i)
        {
            if (_state[i].Hidden != null)
            {
                sum += _state[i].Hidden.Health;
            }
        }
        return sum;
    }

    /// <summary>
    /// Ignored while a save is loaded.
    /// </summary>
    public void SetAbility(DbAbility ability)
    {
        if (_load == null)
        {
            _ability = ability;
        }
    }

    public void OnCollectHidden(int cell)
    {
        float time = _state[cell].Hidden.DoCollect(this, _taskFlyTarget);
        // Reports the hidden object's collect time in milliseconds: 1.25 s gives 1250.
        EventsManager.Instance.Invoke(EventType.Event, "collect", Mathf.RoundToInt(time * 1000f));
    }

    public void SetTutor(IMatch3Tutor tutor)
    {
        _tutor = tutor;
    }

    public bool IsStarfall { get; private set; }

    /// <summary>
    /// Runs the field's star fall at 1.5x time scale with a faster line bomb. It then restores
    /// constants through Match3Params and polls IsStatic every 0.1 scaled seconds before returning
    /// to normal speed. IsStarfall is true for the whole run.
    /// </summary>
    public IEnumerator ShowStarFall()
    {
        IsStarfall = true;
        M3Const.LineBombSpeed = 14f;
        Time.timeScale = 1.5f;
        yield return _field.ShowStarFall();
        var param = GetComponent<Match3Params>();
        if (param != null)
        {
            param.UpdateConst();
        }
        while (!IsStatic())
        {
            yield return new WaitForSeconds(0.1f);
        }
        Time.timeScale = 1f;
        IsStarfall = false;
    }

    /// <summary>
    /// uid 0 in the item matches any chip. Returns true when the cell is empty but a uid is
    /// expected, when the chip is busy, or when the uids differ and one is expected; otherwise it
    /// reports whether the uid is locked for this command.
    /// </summary>
    public bool IsBusyAndUid(M3CmdItem item, M3Cmd cmd)
    {
        var chip = _state[item.Cell].Chip;
        if (chip == null)
        {
            return item.Uid != 0;
        }
        if (chip.IsBusy)
        {
            return true;
        }
        if (chip.Uid != item.Uid)
        {
            return item.Uid != 0;
        }
        return M3Cmd.IsLockedUid(item.Uid, cmd);
    }

    /// <summary>
    /// A cell falls at the speed of the moving chip below it, otherwise at its own chip's speed,
    /// otherwise 0.
    /// </summary>
    public float GetDropDownSpeed(int cell)
    {
        var place = _state[cell];
        var dummy = place.Neighbours[M3Field.DirS];
        if (dummy.Chip != null && dummy.Chip.IsMoved)
        {
            return dummy.Chip.MoveSpeed;
        }
        if (place.Chip != null && place.Chip.IsMoved)
        {
            return place.Chip.MoveSpeed;
        }
        return 0f;
    }

    /// <summary>
    /// Reused for every call to avoid allocations.
    /// </summary>
    private List<int> _rndSoundBuffer = new List<int>(5);
    /// <summary>
    /// Scanning stops once limit matching entries are found playing. One idle match seen before
    /// that point is picked at random. With limit 1 and the first match already playing, nothing
    /// plays.
    /// </summary>
    public void PlaySound(M3SndEvent evnt, int limit = 1, float delay = 0f)
    {
        _rndSoundBuffer.Clear();
        for (int i = 0; i < _sounds.Length && limit > 0; ++i)
        {
            if (_sounds[i].Event == evnt)
            {
                if (_sounds[i].Sound.isPlaying)
                {
                    --limit;
                }
                else
                {
                    _rndSoundBuffer.Add(i);
                }
            }
        }
        if(_rndSoundBuffer.Count == 0)
        {
            return;
        }

        int rnd = UnityEngine.Random.Range(0, _rndSoundBuffer.Count);
        AudioManager.Instance.PlaySound(_sounds[_rndSoundBuffer[rnd]].Sound.clip, _sounds[_rndSoundBuffer[rnd]].Sound.loop, delay);
    }

    /// <summary>
    /// Stops every entry for the event by its clip name, whether or not it is playing.
    /// </summary>
    public void StopSound(M3SndEvent evnt)
    {
        for (int i = 0; i < _sounds.Length; ++i)
        {
            if (_sounds[i].Event == evnt)
            {
                AudioManager.Instance.StopSound(_sounds[i].Sound.clip.name);
            }
        }
    }
}
