/*
 * Drives one chip on the field view: binding to a model chip, bonus overlays, collection and
 * destruction timing, falling along queued points, jumps and stage effects. Animations run through
 * a Match3Beh that each command first aims at this chip or at its bonus view. The behaviour's busy
 * state, the queued drop points and the empty flag together make up IsBusy. Drops are queued by
 * AddMovePointCmd, which locks cells, and are consumed frame by frame in DoUpdate, which unlocks a
 * cell as each point is reached. A dead chip passes through _isDestroy to IsEmpty once nothing
 * keeps it busy, and damage and swap calls use ChipData, which only Setup assigns.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

internal class M3ChipView : M3BaseView
{
    /// <summary>
    /// Serialized type, exposed through Type; Setup also uses it to decide whether every stage or
    /// only the last one reports collection to the field.
    /// </summary>
    [Space(10)]
    [SerializeField]
    private M3ChipType _type;
    [SerializeField]
    private M3ChipBonus _bonus;

    [Space(10)]
    [SerializeField]
    private bool _canMove;
    [SerializeField]
    private bool _canDrop;
    [SerializeField]
    private bool _canBeDestroy;

    /// <summary>
    /// When longer than M3Const.DestroyTime, the difference is added as forced busy time after the
    /// chip dies, which delays IsEmpty; IsSlowDestroy reports this case.
    /// </summary>
    [Space(10)]
    [SerializeField]
    private float _markEmptyTime;

    /// <summary>
    /// Optional bonus overlay, set by SetBonusView and dropped again when Setup finds no bonus
    /// health or when collection finishes.
    /// </summary>
    private M3BonusView _bonusView;

    protected TilesMap _tiles;

    /// <summary>
    /// When false, only the final stage reports to the field on collection; Setup sets it false for
    /// Combo chips.
    /// </summary>
    private bool _taskAllStages = true;
    /// <summary>
    /// Pending destruction: it becomes IsEmpty as soon as the chip is no longer busy, either in
    /// OnCollectComplete or on a later DoUpdate.
    /// </summary>
    private bool _isDestroy;

    /// <summary>
    /// Runs move, teleport and collect animations; each command first calls its Setup to aim it at
    /// this chip or at the bonus view.
    /// </summary>
    private readonly Match3Beh _beh = new Match3Beh();

    private M3Animatroller _animatroller;

    /// <summary>
    /// Queued drop points in local space, consumed front first by DoUpdate; while any remain, the
    /// chip counts as busy and moved.
    /// </summary>
    private readonly LinkedList<Vector3> _movePath = new LinkedList<Vector3>();
    /// <summary>
    /// Cells locked for the drop; DoUpdate unlocks the front one each time it reaches a point.
    /// </summary>
    private readonly LinkedList<int> _moveCells = new LinkedList<int>();

    /// <summary>
    /// Current drop speed in local units per second.
    /// </summary>
    private float _speed;
    /// <summary>
    /// Points queued since the last landing; more than 2 selects the long drop sound.
    /// </summary>
    private int _dropHeight;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Both components are optional, and every use checks for null.
        _tiles = GetComponent<TilesMap>();
        _animatroller = GetComponent<M3Animatroller>();
    }

    public override bool Visible
    {
        get { return base.Visible; }
        set
        {
            // Tiles are hidden on every set, whether visible or not; only SetupEditor and
            // AfterSetupJob show them.
            base.Visible = value;
            if (_tiles != null)
            {
                _tiles.Hide();
            }
        }
    }

    public void SetupEditor()
    {
        if (_tiles != null)
        {
            _tiles.Show();
            _tiles.SetupEditor(Size);
        }
    }

    /// <summary>
    /// Lays out tiles for the chip's place. With pickNeighbours set, it repeats for each neighbour
    /// chip with the flag off, so the pass covers one ring and stops; a neighbour Idx of -1 is
    /// skipped.
    /// </summary>
    public void AfterSetupJob(M3FieldView field, int cellIdx, bool pickNeighbours, Transform root)
    {
        if (_tiles == null)
        {
            return;
        }

        var place = field.Place(cellIdx);
        _tiles.Show();
        _tiles.Setup(place, Type, Size, root, Position);

        if (pickNeighbours)
        {
            for (var i = 0; i < place.Neighbours.Length; i++)
            {
                var cell = place.Neighbours[i];
                if (cell.Idx != -1 && cell.Chip != null)
                {
                    cell.Chip.AfterSetupJob(field, cell.Idx, false, root);
                }
            }
        }
    }

    public M3ChipType Type { get { return _type; } }

    public M3ChipBonus Bonus { get { return _bonus; } }

    public int Color
    {
        get
        {
            // Returns the type's integer value only for the six listed values; every other type
            // gives 0.
            var ct = (int)Type;
            var ret = (ct == 5 ||
                       ct == 7 ||
                       ct == 6 ||
                       ct == 3 ||
                       ct == 4 ||
                       ct == 8)
                      ? ct
                      : 0;
            return ret;
        }
    }

    public override Vector2 Size
    {
        get { return base.Size; }
        set
        {
            base.Size = value;
            if (_bonusView != null)
            {
                // Keeps the bonus overlay the same size as the chip.
                _bonusView.Size = value;
            }
        }
    }

    public bool IsEmpty { get; private set; }

    public bool IsJumping { get; private set; }

    public int Uid { get; private set; }

    /// <summary>
    /// Binds the view to a model chip and clears per-use state: destroy and empty flags, health and
    /// queued moves. A bonus view whose model bonus health is 0 or less is hidden and detached;
    /// otherwise it is set up for this chip.
    /// </summary>
    public virtual void Setup(M3PlaceView place, M3Chip chip)
    {
        ChipData = chip;
        _isDestroy = false;

        IsEmpty = false;

        SetHealth(chip.Health);

        if (_bonusView != null)
        {
            _bonusView.SetHealth(chip.BonusHealth);
            if (chip.BonusHealth <= 0)
            {
                _bonusView.Visible = false;
                _bonus = M3ChipBonus.None;
                _bonusView = null;
            }
            else
            {
                _bonusView.Setup(this);
            }
        }

        HideFxes();

        Uid = chip.Uid;

        _movePath.Clear();
        _moveCells.Clear();

        _taskAllStages = Type != M3ChipType.Combo;
    }

    /// <summary>
    /// Busy while the behaviour runs, while the chip is empty, and while drop points remain queued.
    /// </summary>
    public bool IsBusy { get { return _beh.IsBusy || IsEmpty || _movePath.First != null; } }

    public bool IsMoved { get { return _beh.IsMoved || _movePath.First != null; } }

    public float MoveSpeed { get { return _speed; } }

    public bool UnderMask { get; set; }

    public float BusyTime { get { return _beh.BusyTime; } }

    public bool IsWaitDrop { get; set; }

    public M3Chip Chip { get { return null; } }

    /// <summary>
    /// The model chip given to Setup.
    /// </summary>
    public M3Chip ChipData { get; private set; }

    public bool IsImmortal { get { return !CanBeDestroy; } }

    public bool SkipNextTurn { get; set; }

    public bool HaveSwapFunc { get { return ChipData != null && ChipData.HaveSwapFunc; } }

    /// <summary>
    /// Multiplier of the swap move speed.
    /// </summary>
    public virtual float SwapSpeed { get { return 1f; } }

    /// <summary>
    /// A hit: the model chip takes it at once and queues the collect the view plays after delay.
    /// </summary>
    public virtual void DoDamage(M3Place place, float delay, float waitingForComplete = 0f)
    {
        ChipData.DoDamage(place, delay, waitingForComplete);
    }

    /// <summary>
    /// The model place is collected first, then the view's collect animation is queued.
    /// </summary>
    public void DoCollect(M3Place place, float delay, float waitingForComplete)
    {
        place.DoCollect(place.Field);
        OnCollectCmd(delay, waitingForComplete, place.Idx);
    }

    /// <summary>
    /// Runs the model chip's swap function for this chip moved into place from the other one.
    /// </summary>
    public void DoSwap(M3PlaceView place, M3PlaceView from)
    {
        // Uses the field model held by GameWnd, with the two place indices as target and source.
        ChipData.OnSwap(GameWnd.Field.Field, place.Idx, from.Idx);
    }

    public virtual void OnDrop() { }

    public virtual void OnSwap() { }

    public void ShowDrop()
    {
        if (CurStage != null)
        {
            CurStage.ShowDrop(M3Const.DropAnimTime);
        }
        if (_bonusView != null && _bonusView.CurStage != null)
        {
            _bonusView.CurStage.ShowDrop(M3Const.DropAnimTime);
        }
    }

    /// <summary>
    /// A blast on place breaks the shelves on its four edges: they leave the level's masks at once
    /// and the view drops them after delay.
    /// </summary>
    public static void DamageShelfs(M3Place place, float delay)
    {
        var level = place.Field.Level;
        // Row-major cell index. Because 3 << x has two bits set, this clears bits x and x+1 of
        // ShelfsVert[y] and bits y and y+1 of ShelfsHor[x]; for x = 2, 3 << 2 is binary 1100.
        int x = place.Idx % M3Field.Width, y = place.Idx / M3Field.Width;
        level.ShelfsVert[y] &= ~(3 << x);
        level.ShelfsHor[x] &= ~(3 << y);
        // Only the view refresh waits for the delay.
        new TweenWait(delay, () => GameWnd.Field.UpdateShelfs()).DoAlive();
    }

    public bool CanMove
    {
        get
        {
            // Needs the move flag and a non-empty chip. A bonus overlay blocks movement unless its
            // health is 0 or it allows moving itself.
            return _canMove &&
                   !IsEmpty &&
                   (_bonusView == null ||
                    _bonusView.Health == 0 ||
                    _bonusView.CanMove);
        }
    }

    public bool CanDrop { get { return _canDrop; } }

    public bool CanBeDestroy { get { return _canBeDestroy; } set { _canBeDestroy = value; } }

    public void SetBonusView(M3BonusView bonus)
    {
        // Any previous overlay is hidden and the bonus type reset; passing null just removes it.
        if (_bonusView != null)
        {
            _bonusView.Visible = false;
            _bonus = M3ChipBonus.None;
        }

        _bonusView = bonus;
        if (_bonusView != null)
        {
            _bonus = _bonusView.Bonus;

            _bonusView.Visible = true;
            // Parented under the chip's rect as the last sibling so it is drawn over the chip,
            // then sized to match, with its effects off.
            _bonusView.transform.SetParent(SelfRect, false);
            _bonusView.transform.SetAsLastSibling();
            _bonusView.Size = Size;
            _bonusView.HideFxes();
        }
    }

    public M3BonusView GetBonusView()
    {
        return _bonusView;
    }

    public void DoMoveCmd(Vector3[] path, float duration)
    {
        // Re-aims the behaviour at the chip, since a collect command may have aimed it at the
        // bonus view.
        _beh.Setup(this);
        _beh.DoMoveCmd(path, duration);
    }

    public void DoTeleportCmd(Vector2 path, float duration)
    {
        _beh.Setup(this);
        _beh.DoTeleportCmd(path, duration);
    }

    public override void OnCollectComplete(int cell)
    {
        // Death path: adds extra busy time for a slow destroy, then either empties the chip now
        // or, if it is still busy, defers to DoUpdate through _isDestroy.
        if (Health <= 0)
        {
            if (_markEmptyTime > M3Const.DestroyTime)
            {
                _beh.ForceBusy(_markEmptyTime - M3Const.DestroyTime);
            }
            if (IsBusy)
            {
                _isDestroy = true;
            }
            else
            {
                IsEmpty = true;
            }

            // Cells still queued for a drop are unlocked here so they do not stay locked by a dead
            // chip.
            if (_moveCells.Count > 0)
            {
                Debug.LogError("OnCollectComplete but _moveCells.Count > 0");

                while (_moveCells.Count > 0)
                {
                    M3Cmd.UnlockCell(_moveCells.First.Value);
                    _moveCells.RemoveFirst();
                }
            }
        }

        // Reports to the field on every stage when _taskAllStages is set, otherwise only on death.
        // Combo chips spawn a flying task effect and report after 1 s with no bonus and zero
        // scores; all other chips report at once with their type, bonus, Param1 and Scores.
        if (_taskAllStages || Health <= 0)
        {
            if (Type == M3ChipType.Combo)
            {
                var comboTask = (M3FieldFxMana)GameWnd.Field.SpawnFx(M3FieldFx.ComboTask, cell);
                if (comboTask != null)
                {
                    comboTask.Setup(0, Self, GameWnd.Field.GetTaskFlyTarget(), 0, 1, null);
                }
                new TweenWait(1, () => GameWnd.Field.OnChipCollectComplete(cell, M3ChipType.Combo, M3ChipBonus.None, Param1, 0)).DoAlive();
            }
            else
            {
                GameWnd.Field.OnChipCollectComplete(cell, Type, Bonus, Param1, Scores);
            }
        }
    }

    public void OnCollectChipCmd(float delay, float waiting, int cell)
    {
        // Chips that are already dead are ignored, and the wait is raised to at least DestroyTime.
        if (Health <= 0)
        {
            return;
        }
        if (waiting < M3Const.DestroyTime)
        {
            waiting = M3Const.DestroyTime;
        }
        // After the delay, the destroy effect shows and one stage drops. After the wait,
        // collection completes for the chip and its bonus, and the bonus is detached.
        new TweenSequence().
            Add(new TweenWait(delay, () =>
            {
                if (CurStage != null)
                {
                    CurStage.ShowDestroy(cell);
                }
                DownStage();
            })).
            Add(new TweenWait(waiting, () =>
            {
                OnCollectComplete(cell);
                if (_bonusView != null)
                {
                    _bonusView.OnCollectComplete(cell);
                    _bonusView = null;
                    _bonus = M3ChipBonus.None;
                }
            }));
    }

    public void OnCollectCmd(float delay, float waiting, int cell)
    {
        // A living bonus overlay takes the hit, so the behaviour collects the bonus view instead
        // of the chip.
        if (_bonusView != null && _bonusView.Health > 0 && Bonus != M3ChipBonus.None)
        {
            _beh.Setup(_bonusView);
        }
        else
        {
            _beh.Setup(this);
        }
        _beh.OnCollectCmd(cell, delay, waiting);
    }

    public void OnCollectAndFlyCmd(float delay, float waiting, int cell, Vector3 flyTo)
    {
        // Indestructible chips ignore the command. Chips that cannot move or are shielded by a
        // living bonus are collected in place; all others fly to flyTo over FlyToBombTime and are
        // collected there.
        if (!CanBeDestroy)
        {
            return;
        }
        if (!CanMove || (_bonusView != null && _bonusView.Health > 0 && Bonus != M3ChipBonus.None))
        {
            OnCollectCmd(delay, waiting, cell);
        }
        else
        {
            _beh.Setup(this);
            var path = new[] { flyTo };

            _beh.DoMoveAndCollectCmd(path, cell, M3Const.FlyToBombTime, waiting);
        }
    }

    public void OnGrow(int cell)
    {
        // Growing plays the destroy effect on the current stage, then raises the stage.
        if (CurStage != null)
        {
            CurStage.ShowDestroy(cell);
        }
        UpStage();
    }

    public void ForceBusy(float duration)
    {
        _beh.ForceBusy(duration);
    }

    public void AddMovePointCmd(Vector2 point, float speed, int cell)
    {
        // On the first point of a new path, the chip is brought to the front of its siblings and
        // starts at 70% of the given speed; later points keep the current speed.
        if (_movePath.First == null)
        {
            Self.SetAsLastSibling();
            _speed = speed * 0.7f;
        }
        _movePath.AddLast(point);
        // A cell is listed once but locked on every call.
        if (!_moveCells.Contains(cell))
        {
            _moveCells.AddLast(cell);
        }

        M3Cmd.LockCell(cell);
        _dropHeight++;
    }

    /// <summary>
    /// Lists a cell without adding a point or locking it.
    /// </summary>
    public void AddMoveCell(int cell)
    {
        if (!_moveCells.Contains(cell))
        {
            _moveCells.AddLast(cell);
        }
    }

    /// <summary>
    /// When set, reaching the last queued point skips the landing bounce and sound, and _dropHeight
    /// keeps counting.
    /// </summary>
    public bool HaveMorePathPoints { get; set; }

    /// <summary>
    /// True when every queued cell is Space, including when none is queued; DoUpdate does not move
    /// the chip in that case.
    /// </summary>
    private bool IsPathSpace(M3FieldView field)
    {
        foreach (var cellIdx in _moveCells)
        {
            if (field.Place(cellIdx).Cell.Type != M3CellType.Space)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// If the chip on the first queued cell is this one and a second cell is queued, looks at the
    /// chip on that second cell; otherwise asks the field for the neighbour. A different,
    /// still-moving chip passes on 99% of its speed, keeping this chip just slower than the one it
    /// follows.
    /// </summary>
    private bool GetSpeedFromNeighbour(M3FieldView field, M3PlaceView place)
    {
        var neighbour = field.Place(_moveCells.First.Value).Chip;
        if (neighbour == this && _moveCells.First.Next != null)
        {
            neighbour = field.Place(_moveCells.First.Next.Value).Chip;
        }
        else
        {
            neighbour = field.GetNeighbour(this, place);
        }
        if (neighbour != this &&
            neighbour != null &&
            neighbour._movePath.First != null)
        {
            _speed = neighbour.MoveSpeed * 0.99f;
            return true;
        }
        return false;
    }

    public void MarkDestroy()
    {
        _isDestroy = true;
    }

    public void DoUpdate(M3FieldView field, M3PlaceView place, float dt)
    {
        // The behaviour updates first, so the busy checks below see its new state.
        _beh.Update();

        // Once the bonus view is spent, the bonus type is cleared, which also makes the Bonus
        // values read 0.
        if (_bonusView != null && _bonusView.Health == 0 && Bonus != M3ChipBonus.None)
        {
            _bonus = M3ChipBonus.None;
        }

        // Deferred destruction completes on the first frame the chip is no longer busy.
        if (_isDestroy)
        {
            if (!IsBusy)
            {
                IsEmpty = true;
                _isDestroy = false;
            }
        }

        if (_movePath.First != null && !IsPathSpace(field))
        {
            // Without a moving neighbour to follow, the chip accelerates by 2000.5 per second:
            // from rest with dt 0.02, the speed becomes 40.01 and the chip covers about 0.8 units
            // this frame.
            if (!GetSpeedFromNeighbour(field, place))
            {
                _speed += 2000.5f * dt;
            }

            // The distance uses the speed before the MaxDropSpeed cap, so the cap takes effect
            // from the next frame.
            var distWillPass = _speed * dt;
            _speed = Mathf.Min(_speed, M3Const.MaxDropSpeed);

            // One frame may pass several points. Each point reached snaps the position, drops the
            // point and unlocks one cell, and the leftover distance carries on to the next point.
            while (_movePath.First != null)
            {
                var by = _movePath.First.Value - Self.localPosition;
                var dist = by.magnitude;
                if (distWillPass > dist)
                {
                    distWillPass -= dist;
                    Self.localPosition = _movePath.First.Value;
                    _movePath.RemoveFirst();
                    M3Cmd.UnlockCell(_moveCells.First.Value);
                    _moveCells.RemoveFirst();

                    // Path finished: the speed resets. Unless more points are expected, the chip
                    // and its bonus bounce and a drop sound plays, the long one after more than 2
                    // points, such as 3.
                    if (_movePath.First == null)
                    {
                        _speed = 0;
                        if (!HaveMorePathPoints)
                        {
                            if (CurStage != null)
                            {
                                CurStage.ShowDrop(M3Const.DropAnimTime);
                            }
                            if (_bonusView != null && _bonusView.CurStage != null)
                            {
                                _bonusView.CurStage.ShowDrop(M3Const.DropAnimTime);
                            }
                            field.PlaySound(_dropHeight > 2 ? M3SndEvent.DropLong : M3SndEvent.DropShort, 2);
                            _dropHeight = 0;
                        }
                    }
                }
                else
                {
                    // With too little distance left, the chip moves part of the way toward the
                    // point and stops for this frame.
                    Self.localPosition += by.normalized * distWillPass;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Plays the shrink over half of DestroyTime and keeps the chip busy for the whole DestroyTime;
    /// nothing happens without a stage.
    /// </summary>
    public void ShowRegenerateDown(int cell)
    {
        if (CurStage != null)
        {
            CurStage.ShowRegenerateDown(M3Const.DestroyTime / 2, cell);
            _beh.ForceBusy(M3Const.DestroyTime);
        }
    }

    public void ShowRegenerateUp()
    {
        if (CurStage != null)
        {
            CurStage.ShowRegenerateUp(M3Const.DestroyTime / 2);
            _beh.ForceBusy(M3Const.DestroyTime);
        }
    }

    public void OnSpawn()
    {
        if (CurStage != null)
        {
            CurStage.OnSpawn();
        }
    }

    /// <summary>
    /// Bonus values read 0 without a bonus view or once the bonus type has been cleared.
    /// </summary>
    public int BonusHealth { get { return _bonusView != null && _bonus != M3ChipBonus.None ? _bonusView.Health : 0; } }

    public int BonusScores { get { return _bonusView != null && _bonus != M3ChipBonus.None ? _bonusView.Scores : 0; } }

    public int BonusMana { get { return _bonusView != null && _bonus != M3ChipBonus.None ? _bonusView.Mana : 0; } }

    public int BonusMaxHealth { get { return _bonusView != null && _bonus != M3ChipBonus.None ? _bonusView.MaxHealth : 0; } }

    public float ShowJump(float dist, int cell, Transform jumpParent)
    {
        // JumpTime is the fallback when there is no stage.
        var anim = M3Const.JumpTime;
        if (CurStage != null)
        {
            anim = CurStage.ShowJump(dist, cell);
        }

        var oldParent = Self.parent;
        // Reparents to jumpParent while keeping the world position, restores the old parent when
        // the jump time ends, and returns that time.
        Self.SetParent(jumpParent, true);

        IsJumping = true;
        new TweenWait(anim, () =>
        {
            IsJumping = false;
            Self.SetParent(oldParent);
        }).DoAlive();

        return anim;
    }

    public void Annihilate(float delay = 0f, bool autoHide = false)
    {
        if (delay > 0)
        {
            new TweenWait(delay, () => DoAnnihilate(autoHide)).DoAlive();
        }
        else
        {
            DoAnnihilate(autoHide);
        }
    }

    private void DoAnnihilate(bool autoHide)
    {
        // Drops stages until health reaches 0, so every remaining stage goes at once, then hides
        // the bonus and marks the chip for destruction.
        while (Health > 0)
        {
            DownStage();
        }
        if (_bonusView != null)
        {
            _bonusView.Visible = false;
        }
        _isDestroy = true;
        _beh.ForceBusy(0);

        if (autoHide)
        {
            Visible = false;
        }
    }

    public bool IsDestroy { get { return _isDestroy; } }

    public virtual void OnTurn() { }

    public bool IsSlowDestroy
    {
        get { return _markEmptyTime > M3Const.DestroyTime; }
    }

    /// <summary>
    /// Returns the clip length, or 0 without an animatroller.
    /// </summary>
    public float TryPlayAnim(M3AnimType type)
    {
        if (_animatroller != null)
            return _animatroller.Play(type);
        return 0;
    }

    public virtual int Capacity { get { return 0; } }

    public virtual void IncCurParam(int cell) {}
}
