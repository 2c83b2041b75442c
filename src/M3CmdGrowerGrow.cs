/*
 * Grows chips from a grower cell into target cells. Process updates each target chip on the model
 * field and respawns it, keeping its uid and Param1 for Apply. Apply repeats the same health and
 * bonus rules against the view chips and starts one grow animation per target with the stored
 * uids. It returns the larger of the last target's grow time and DestroyTime. With no targets,
 * only the grower is locked and animated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

class M3CmdGrowerGrow : M3Cmd
{
    private M3CmdItem _growerCell;
    private List<M3CmdItem> _targetCells;
    private M3ChipType _type;
    private M3ChipBonus _bonus;
    private bool _anihilateGrower;

    private readonly List<int> _uid = new List<int>();
    private readonly List<int> _params1 = new List<int>();

    public void Setup(M3CmdItem growerCell, List<M3CmdItem> targets, M3ChipType type, M3ChipBonus bonus = M3ChipBonus.None, bool anihilateGrower = false)
    {
        _growerCell = growerCell;
        _targetCells = targets;
        _type = type;
        _bonus = bonus;
        _anihilateGrower = anihilateGrower;
    }

    public override void Process(M3Field field)
    {
        // _targetCells may be null; the loop then does nothing and only the grower handling below
        // runs.
        for (int i = 0; _targetCells != null && i < _targetCells.Count; i++)
        {
            var cell = _targetCells[i].Cell;
            var chip = field.Place(cell).Chip;
            // A matching chip at health 2 of 3 goes to 3, while a chip of another type jumps
            // straight to its MaxHealth.
            if (chip.Type == _type && chip.Health < chip.MaxHealth)
            {
                chip.Health++;
            }
            else
            {
                chip.Health = chip.MaxHealth;
            }

            // A _type of None keeps the chip's current type.
            chip.Type = _type != M3ChipType.None ? _type : chip.Type;

            if (chip.Bonus == _bonus && _bonus != M3ChipBonus.None && chip.BonusHealth < chip.MaxBonusHealth)
            {
                chip.BonusHealth++;
            }

            // Giving a bonus to a chip with no bonus health sets that health to at least one.
            if (_bonus != M3ChipBonus.None && chip.BonusHealth == 0)
            {
                chip.BonusHealth = 1;
            }

            chip.Bonus = _bonus != M3ChipBonus.None ? _bonus : chip.Bonus;
            // ColorBox chips get a random colour in Param1, which Apply reuses through _params1.
            if (_type == M3ChipType.ColorBox) chip.Param1 = (int) Match3Helper.GetRandomColor(cell);
            chip.OnSpawn(field, cell, false);

            // _uid and _params1 are filled in target order, so Apply reads them with the same
            // index i.
            _uid.Add(chip.Uid);
            _params1.Add(chip.Param1);

            field.UpdateFieldFuncsFromChip(chip);
        }

        if (_anihilateGrower)
        {
            field.Place(_growerCell.Cell).Chip.Annihilate(false);
        }
    }

    public override bool CanPop(M3FieldView field, M3PlaceView[] places)
    {
        // Without targets, only the grower has to be free.
        if (_targetCells == null)
        {
            LockUidAndPath(_growerCell, this);
            if (field.IsBusyAndUid(_growerCell, this)) return false;
        }
        else
        {
            LockUidAndPath(_growerCell, this);
            if (field.IsBusyAndUid(_growerCell, this)) return false;

            // All targets are locked before any is tested, so each stays reserved even when one is
            // busy.
            for (int i = 0; i < _targetCells.Count; i++)
            {
                LockUidAndPath(_targetCells[i], this);
            }

            for (int i = 0; i < _targetCells.Count; i++)
            {
                var item = _targetCells[i];
                if (field.IsBusyAndUid(item, this)) return false;
            }
        }

        return true;
    }

    public override float Apply(M3FieldView field, M3PlaceView[] places)
    {
        UnlockUid(_growerCell.Uid);

        // An annihilated grower is not animated here; it is removed after the targets grow.
        if (!_anihilateGrower)
        {
            var grower = places[_growerCell.Cell].Chip;
            grower.OnGrow(_growerCell.Cell);
            // A GrowFlower grower left at one health sends an effect toward the task target and
            // reports its collection after one second. ForceBusy(1.1f) keeps it busy past that
            // report.
            if (_type == M3ChipType.GrowFlower && grower.Health == 1)
            {
                var view = (M3FieldFxMana)field.SpawnFx(M3FieldFx.GrowFlower, _growerCell.Cell);
                if (view != null)
                {
                    view.Setup(0, grower.Self, field.GetTaskFlyTarget(), 0, 1f, null);
                }

                grower.ForceBusy(1.1f);
                new TweenWait(1f, () =>
                {
                    field.OnChipCollectComplete(_growerCell.Cell, M3ChipType.GrowFlower, M3ChipBonus.None, grower.Param1);
                }).DoAlive();
            }
        }

        var time = 0f;
        if (_targetCells != null)
        {
            for (int t = 0; t < _targetCells.Count; t++)
            {
                UnlockUid(_targetCells[t].Uid);
            }
            for (int i = 0; i < _targetCells.Count; i++)
            {
                var targetCell = _targetCells[i].Cell;
                var targetChip = field.Place(targetCell).Chip;
                targetChip.ForceBusy(1.1f);

                // This repeats the health rule from Process: a matching chip at 1 of 3 shows 2.
                var health = targetChip.Health;
                if (targetChip.Type == _type && targetChip.Health < targetChip.MaxHealth)
                {
                    health++;
                }
                else
                {
                    health = targetChip.MaxHealth;
                }

                var type = _type != M3ChipType.None ? _type : targetChip.Type;

                var bonusHealth = targetChip.BonusHealth;
                if (targetChip.Bonus == _bonus && _bonus != M3ChipBonus.None && targetChip.BonusHealth < targetChip.BonusMaxHealth)
                {
                    bonusHealth++;
                }
                if (_bonus != M3ChipBonus.None && bonusHealth == 0)
                {
                    bonusHealth = 1;
                }

                var bonus = _bonus != M3ChipBonus.None ? _bonus : targetChip.Bonus;

                // Only the last target's grow time is kept, and the uid and Param1 recorded in
                // Process go to the new chip.
                time = field.GrowChipCmd(_growerCell.Cell, targetCell, type, bonus, health, bonusHealth, _params1[i], targetChip.CurParam1, _uid[i]);
            }

            // The grower chip is checked for null before it is annihilated.
            if (_anihilateGrower && field.Place(_growerCell.Cell).Chip != null)
            {
                field.Place(_growerCell.Cell).Chip.Annihilate(0f, false);
            }
        }

        // At least DestroyTime is waited, even with no targets.
        return Mathf.Max(time, M3Const.DestroyTime);
    }
}
