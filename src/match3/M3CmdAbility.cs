/*
 * Defines the commands that a match-3 field runs against its model (Process) and against its view
 * (CanPop, then Apply), plus a static lock registry that they all share. Before a command pops,
 * CanPop reserves under that command the chip uids and cells it touches, then asks the view
 * whether any of them is still busy. Apply later releases uid locks and returns a delay. Uid locks
 * record their owning command, so a command's own locks are not reported against it, while path
 * and cell locks are plain cell lists. Ability, annihilate, bomb-combo and boss-spawn commands
 * each follow this lock, check, apply pattern.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace match3
{
    /// <summary>
    /// Base command whose default hooks let a command pop, apply with a zero result and unlock at
    /// once, so subclasses override only the stages they use.
    /// </summary>
    abstract class M3Cmd
    {
        public M3Cmd Parent;
        //---------------------------------------------------------------------
        public bool LockAll;
        //---------------------------------------------------------------------
        public virtual void Process(M3Field field) { }
        //------------------------------------------------------------
        public virtual bool CanPop(M3FieldView field, M3PlaceView[] places)
        {
            return true;
        }
        //------------------------------------------------------------
        public virtual float Apply(M3FieldView field, M3PlaceView[] places)
        {
            return 0;
        }
        //------------------------------------------------------------
        public virtual bool CanUnlock(M3FieldView field, M3PlaceView[] places)
        {
            return true;
        }

        /// <summary>
        /// Maps a chip uid to the command that owns its lock; shared by all commands and emptied
        /// only by UnlockUid or ClearLockUids.
        /// </summary>
        private static readonly Dictionary<int, M3Cmd> LockedUids = new Dictionary<int, M3Cmd>();
        /// <summary>
        /// Cells reserved by LockPath; duplicates are kept, and UnlockPath drops them all at once.
        /// </summary>
        private static readonly List<int> LockedPath = new List<int>();
        /// <summary>
        /// Cells reserved by LockCell; each UnlockCell removes one occurrence, so a cell locked
        /// twice stays locked until it is unlocked twice.
        /// </summary>
        private static readonly List<int> LockedCells = new List<int>();
        //--------------------------------------------------------------------
        public static void LockUid(int uid, M3Cmd cmd)
        {
            // The first owner keeps the uid: a later call from another command leaves the entry
            // unchanged.
            if (!IsLockedUid(uid))
            {
                LockedUids.Add(uid, cmd);
            }
        }
        //--------------------------------------------------------------------
        public static void LockPath(int cell)
        {
            LockedPath.Add(cell);
        }
        //--------------------------------------------------------------------
        public static void LockCell(int cell)
        {
            LockedCells.Add(cell);
        }
        //--------------------------------------------------------------------
        public static void LockUidAndPath(M3CmdItem item, M3Cmd cmd)
        {
            // Reserves both the chip identity and the cell it stands in; the commands' Apply
            // methods release only the uid, and the cell stays in the path list until UnlockPath.
            LockUid(item.Uid, cmd);
            LockPath(item.Cell);
        }
        //--------------------------------------------------------------------
        public static void UnlockUid(int uid)
        {
            // Removes the lock whichever command owns it.
            if (IsLockedUid(uid))
            {
                LockedUids.Remove(uid);
            }
        }
        //--------------------------------------------------------------------
        public static void UnlockPath()
        {
            LockedPath.Clear();
        }
        //--------------------------------------------------------------------
        public static void UnlockCell(int cell)
        {
            LockedCells.Remove(cell);
        }
        //--------------------------------------------------------------------
        public static bool IsLockedUid(int uid, M3Cmd cmd = null)
        {
            M3Cmd cur;
            // True only when a different command owns the uid; with cmd left null, any non-null
            // owner counts. Example: uid 7 locked by command A gives false for IsLockedUid(7, A)
            // and true for IsLockedUid(7, B).
            return LockedUids.TryGetValue(uid, out cur) && ReferenceEquals(cur, cmd) == false;
        }
        //--------------------------------------------------------------------
        public static bool IsPathLocked(int cell)
        {
            // A cell counts as locked if it is in either list.
            return LockedPath.Contains(cell) || LockedCells.Contains(cell);
        }
        //--------------------------------------------------------------------
        public static void ClearLockUids()
        {
            LockedUids.Clear();
        }
        //--------------------------------------------------------------------
        public static void ClearLockCells()
        {
            LockedCells.Clear();
        }
    }
    //----------------------------------------------------------------
    //----------------------------------------------------------------
    class M3CmdAbility : M3Cmd
    {
        /// <summary>
        /// Groups of items to collect; Setup resets this to one combo and AddCombo appends more,
        /// and the number of combos changes the delay pattern in Apply.
        /// </summary>
        readonly List<List<M3CmdItem>> _combos = new List<List<M3CmdItem>>();

        private IAbilityFunc _func;
        private M3CmdItem _target;
        /// <summary>
        /// Spawn steps replayed in Apply after the fx delay; _spawnCell is filled in step with
        /// them.
        /// </summary>
        private List<M3CmdMoveStep> _spawn = new List<M3CmdMoveStep>(); 
        private List<int> _spawnCell = new List<int>(); 
        private bool _withFx;
        private bool _finish;
        /// <summary>
        /// Per-item stagger used when collecting combos.
        /// </summary>
        private float _destroySpeed;
        private UnityAction<M3FieldView, M3PlaceView[], float, M3CmdAbility> _specialApply;

        /// <summary>
        /// Resets every per-use field, including the spawn lists, so one instance can be set up
        /// again without carrying old combos or spawns.
        /// </summary>
        public void Setup(IAbilityFunc func, M3CmdItem target, List<M3CmdItem> combo, bool withFx, bool finish, float destroySpeed = 0f)
        {
            _func = func;
            _combos.Clear();
            _combos.Add(combo);
            _target = target;
            _withFx = withFx;
            _finish = finish;
            _destroySpeed = destroySpeed;
            _spawn.Clear();
            _spawnCell.Clear();
        }
        //------------------------------------------------------------
        public void AddSpawn(M3CmdMoveStep spawn, int cell)
        {
            _spawn.Add(spawn);
            _spawnCell.Add(cell);
        }
        //------------------------------------------------------------
        public void AddCombo(List<M3CmdItem> combo)
        {
            _combos.Add(combo);
        }
        //------------------------------------------------------------
        public override bool CanPop(M3FieldView field, M3PlaceView[] places)
        {
            // Every item of every combo is locked before any is checked; when this returns false
            // the locks stay, keeping the items reserved for this command.
            for (int i = 0; i < _combos.Count; ++i)
            {
                var combo = _combos[i];
                for (int j = 0; j < combo.Count; ++j)
                {
                    LockUidAndPath(combo[j], this);
                }
            }
            for (int i = 0; i < _combos.Count; ++i)
            {
                var combo = _combos[i];
                for (int j = 0; j < combo.Count; ++j)
                {
                    if (field.IsBusyAndUid(combo[j], this))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        //------------------------------------------------------------
        public void SetSpecialApply(UnityAction<M3FieldView, M3PlaceView[], float, M3CmdAbility> specialApply)
        {
            _specialApply = specialApply;
        }
        //--------------------------------------------------------------------
        public List<List<M3CmdItem>> GetCombos()
        {
            return _combos;
        }
        //------------------------------------------------------------
        public float GetDestroySpeed()
        {
            return _destroySpeed;
        }
        //------------------------------------------------------------
        public override float Apply(M3FieldView field, M3PlaceView[] places)
        {
            // The fx hook is consulted only with _withFx; its result is the base delay for
            // collection, spawns and the return value.
            float fixedDelay = _withFx ? _func.OnApply(field, _target.Cell) : 0f;
            if (_specialApply == null)
            {
                for (int i = 0; i < _combos.Count; ++i)
                {
                    var combo = _combos[i];
                    for (int j = 0; j < combo.Count; ++j)
                    {
                        var place = places[combo[j].Cell];
                        // With more than three combos the first combo is collected all at once and
                        // the later ones are staggered by item position; otherwise every combo is
                        // staggered. Example: fixedDelay 0.2 and _destroySpeed 0.05 give item j =
                        // 2 a delay of 0.3, or 0.2 if it sits in the first of four combos.
                        if (_combos.Count > 3)
                        {
                            if (i == 0)
                            {
                                place.OnCollectCmd(field, fixedDelay);
                            }
                            else
                            {
                                place.OnCollectCmd(field, fixedDelay + _destroySpeed * j);
                            }
                        }
                        else
                        {
                            place.OnCollectCmd(field, fixedDelay + _destroySpeed * j);                        
                        }
                        // Only the uid lock is released here; the cell stays in the path list
                        // until UnlockPath.
                        UnlockUid(combo[j].Uid);
                    }
                }
            }
            else
            {
                // The special handler takes over collection and receives this command to read
                // combos and destroy speed; this branch releases no uid locks itself.
                _specialApply(field, places, fixedDelay, this);
            }
            if (_spawn.Count > 0)
            {
                // Spawns are deferred by the fx delay while Apply returns at once; the closure
                // reads _spawn when the wait ends, so a Setup on this instance before then changes
                // what gets spawned.
                new TweenWait(fixedDelay, () =>
                {
                    for (int i = 0; i < _spawn.Count; ++i)
                    {
                        field.SpawnChipCmd(_spawn[i]);
                    }
                }).DoAlive();
            }
            if (_finish)
            {
                // OnFinish runs immediately, not after the fx delay.
                _func.OnFinish(field, _target.Cell);
            }
            // The returned delay is the fx delay plus the fixed destroy time; it does not include
            // the per-item stagger.
            return fixedDelay + M3Const.DestroyTime;
        }
    }
    //----------------------------------------------------------------
    class M3CmdAnihilate : M3Cmd
    {
        /// <summary>
        /// Attacking chip; M3CmdItem.Null means there is none, and CanPop and Apply then skip it.
        /// </summary>
        M3CmdItem _from;
        readonly List<M3CmdItem> _targets = new List<M3CmdItem>();
        //---------------------------------------------------------------------
        private float _delay;
        private float _speed;
        private bool _collect;
        private bool _showChipDestroyFx;
        //------------------------------------------------------------
        public M3CmdAnihilate(M3CmdItem from, M3CmdItem to, float delay, float speed, bool showFx = false)
        {
            _from = from;
            _targets.Add(to);
            _delay = delay;
            _speed = speed;
            _showChipDestroyFx = showFx;
        }
        //------------------------------------------------------------
        public M3CmdAnihilate(M3CmdItem from, List<M3CmdItem> targets, float delay, float speed, bool collect, bool showFx = false)
        {
            _from = from;
            _targets.AddRange(targets);
            _delay = delay;
            _speed = speed;
            _collect = collect;
            _showChipDestroyFx = showFx;
        }
        //------------------------------------------------------------
        public override void Process(M3Field field)
        {
            // Targets with a negative cell are skipped here, as in CanPop and Apply.
            for (int i = 0; i < _targets.Count; ++i)
            {
                if (_targets[i].Cell >= 0)
                {
                    field.Place(_targets[i].Cell).Chip.Annihilate();
                }
            }
        }
        //------------------------------------------------------------
        public override bool CanPop(M3FieldView field, M3PlaceView[] places)
        {
            for (int i = 0; i < _targets.Count; ++i)
            {
                if (_targets[i].Cell >= 0)
                {
                    LockUidAndPath(_targets[i], this);
                }
            }
            // Every target lock is placed before the source is locked and checked; a busy source
            // returns false before any target is checked, and the locks stay.
            if (_from != M3CmdItem.Null)
            {
                LockUidAndPath(_from, this);
                if (field.IsBusyAndUid(_from, this))
                {
                    return false;
                }
            }
            for (int i = 0; i < _targets.Count; ++i)
            {
                if (_targets[i].Cell >= 0 && field.IsBusyAndUid(_targets[i], this))
                {
                    return false;
                }
            }
            return true;
        }
        //------------------------------------------------------------
        public override float Apply(M3FieldView field, M3PlaceView[] places)
        {
            if (_from != M3CmdItem.Null)
            {
                UnlockUid(_from.Uid);
                M3ChipView from = field.Place(_from.Cell).Chip;
                M3StageView stage = from.CurStage;
                if (stage != null)
                {
                    // Moving the attacker's transform to last sibling draws it above the other
                    // chips under the same parent while the attack plays.
                    from.Self.SetAsLastSibling();
                    stage.ShowAttack();
                }
            }
            for (int i = 0; i < _targets.Count; ++i)
            {
                if (_targets[i].Cell >= 0)
                {
                    if (_collect)
                    {
                        M3ChipView chipView = field.Place(_targets[i].Cell).Chip;
                        // A bonus chip reports its bonus once per point of BonusHealth and then
                        // its type once, all at the target's cell.
                        if (chipView.Bonus != M3ChipBonus.None)
                        {
                            Helper.Log("" + chipView.BonusHealth);
                            for (int j = 0; j < chipView.BonusHealth; ++j)
                            {
                                field.OnChipCollectComplete(_targets[i].Cell, M3ChipType.None, chipView.Bonus, chipView.CurParam1);
                            }
                        }

                        field.OnChipCollectComplete(_targets[i].Cell, chipView.Type, M3ChipBonus.None, chipView.CurParam1);
                    }
                    // Index i counts every target, skipped ones included, so the stagger follows
                    // list position. Example: delay 0.1 and speed 0.05 put target 3 at 0.25.
                    field.Place(_targets[i].Cell).Chip.Annihilate(_delay + i * _speed, false);
                    UnlockUid(_targets[i].Uid);
                    if (_showChipDestroyFx)
                    {
                        // The fx uses the same time as the chip's annihilation.
                        field.SpawnFx(M3FieldFx.ChipDestroy, _targets[i].Cell, _delay + i * _speed);
                    }
                }
            }
            // Returns no delay; the staggered annihilations keep playing after Apply ends.
            return 0;
        }
    }
    //----------------------------------------------------------------
    class M3CmdBombCombo : M3Cmd
    {
        /// <summary>
        /// Kept by reference from Setup, not copied.
        /// </summary>
        List<M3CmdItem> _combo;
        M3CmdItem _source;
        IM3CmdBombComboApplier _onApply;
        //------------------------------------------------------------
        public void Setup(List<M3CmdItem> combo, M3CmdItem source, IM3CmdBombComboApplier onApply)
        {
            _combo = combo;
            _source = source;
            _onApply = onApply;
        }
        //------------------------------------------------------------
        public override bool CanPop(M3FieldView field, M3PlaceView[] places)
        {
            LockUidAndPath(_source, this);
            for (int j = 0; j < _combo.Count; ++j)
            {
                LockUidAndPath(_combo[j], this);
            }
            // Source and combo locks are all placed before any check, and they stay when a busy
            // item makes this return false.
            if (field.IsBusyAndUid(_source, this))
            {
                return false;
            }
            for (int j = 0; j < _combo.Count; ++j)
            {
                if (field.IsBusyAndUid(_combo[j], this))
                {
                    return false;
                }
            }
            return true;
        }
        //------------------------------------------------------------
        public override float Apply(M3FieldView field, M3PlaceView[] places)
        {
            // Every uid lock is released before the applier runs, and the applier's result becomes
            // this command's delay.
            UnlockUid(_source.Uid);
            for (int j = 0; j < _combo.Count; ++j)
            {
                UnlockUid(_combo[j].Uid);
            }
            return _onApply.OnApply(field, _source, _combo);
        }
    }

    class M3CmdBossSpawn : M3Cmd
    {
        M3CmdItem _cell;
        M3Chip _what;
        /// <summary>
        /// Uid of the model chip, set only by Process; Apply passes it to the view, so Process must
        /// run first.
        /// </summary>
        int _uid;
        //------------------------------------------------------------
        public void Setup(M3CmdItem cell, M3Chip what)
        {
            _cell = cell;
            _what = what;
        }
        //------------------------------------------------------------
        public override void Process(M3Field field)
        {
            var place = field.Place(_cell.Cell);
            M3Chip chip = place.Chip;
            chip.IsEmpty = false;
            // A template type of None keeps the existing chip's type and health; bonus, bonus
            // health and params are always replaced.
            chip.Type = _what.Type == M3ChipType.None ? chip.Type : _what.Type;
            chip.Bonus = _what.Bonus;
            chip.Health = _what.Type == M3ChipType.None ? chip.Health : _what.Health;
            chip.BonusHealth = _what.BonusHealth;
            chip.Param1 = _what.Param1;
            // A random-chameleon frog gets a concrete color chosen for this cell; CurParam1 is
            // still copied from the template afterwards.
            if (chip.Type == M3ChipType.Frog && chip.Param1 == (int) M3ChipColor.RandomChameleon)
            {
                chip.Param1 = (int) Match3Helper.GetRandomColor(_cell.Cell);
            }
            chip.CurParam1 = _what.CurParam1;
            chip.OnSpawn(field, _cell.Cell);
            _uid = chip.Uid;
            // The template is swapped for the model chip, so Apply sends the view the resolved
            // values, such as the chosen color.
            _what = chip;
            field.UpdateFieldFuncsFromChip(_what);
        }
        //------------------------------------------------------------
        public override bool CanPop(M3FieldView field, M3PlaceView[] places)
        {
            LockUidAndPath(_cell, this);
            return !field.IsBusyAndUid(_cell, this);
        }
        //------------------------------------------------------------
        public override float Apply(M3FieldView field, M3PlaceView[] places)
        {
            UnlockUid(_cell.Uid);
            field.BossSpawnChipCmd(_what, _cell.Cell, _uid);
            return 0;
        }
    }
}
