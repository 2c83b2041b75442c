/*
 * A totem turns the chip in a target cell into a given type and bonus. Process applies this to the
 * model, respawns the chip and updates the field functions. Apply repeats the same health and
 * bonus arithmetic on the view chip, flies an effect from the totem to the target, and upgrades
 * the view when the flight ends.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace match3
{
	// тотем преобразует чип в целевой клетке
    internal class M3CmdTotem : M3Cmd
	{
		M3CmdItem _totemCell;
		M3CmdItem _targetCell;
		M3ChipType _type;
		M3ChipBonus _bonus;
		int _uid;

		public M3CmdTotem() { }

		public void Setup(M3CmdItem totemCell, M3CmdItem target, M3ChipType type, M3ChipBonus bonus)
		{
			_totemCell = totemCell;
			_targetCell = target;
			_type = type;
			_bonus = bonus;
		}

		public override void Process(M3Field field)
		{
			var cell = _targetCell.Cell;
			var p = field.Place(cell);
			var chip = p.Chip;

			// A chip of the same type below its maximum gains one health. Any other case resets
			// health to the maximum, for example a type change, or health already at the maximum.
			if (chip.Type == _type && chip.Health < chip.MaxHealth)
				chip.Health++;
			else
				chip.Health = chip.MaxHealth;
			chip.Type = _type == M3ChipType.None ? chip.Type : _type;

			// A matching bonus gains one layer up to its maximum. A new bonus with no layers
			// starts at one, so adding a bonus to a bare chip gives BonusHealth 1.
			if (chip.Bonus == _bonus && _bonus != M3ChipBonus.None && chip.BonusHealth < chip.MaxBonusHealth)
				chip.BonusHealth++;
			if (_bonus != M3ChipBonus.None && chip.BonusHealth == 0)
				chip.BonusHealth = 1;
			// A None type or bonus keeps the chip's current value.
			chip.Bonus = _bonus == M3ChipBonus.None ? chip.Bonus : _bonus;
			chip.OnSpawn(field, cell);			

			field.UpdateFieldFuncsFromChip(chip);
			_uid = chip.Uid;
		}

		public override bool CanPop(M3FieldView field, M3PlaceView[] places)
		{
			LockUidAndPath(_totemCell, this);
			LockUidAndPath(_targetCell, this);
			if (field.IsBusyAndUid(_totemCell, this))
				return false;
			if (field.IsBusyAndUid(_targetCell, this))
				return false;
			return true;
		}

		public override float Apply(M3FieldView field, M3PlaceView[] places)
		{
			UnlockUid(_totemCell.Uid);
			UnlockUid(_targetCell.Uid);

			var totem = field.Place(_totemCell.Cell).Chip as M3TotemView;
			var cell = _targetCell.Cell;
			var target = field.Place(cell).Chip;
			var distance = (target.Position - totem.Position).magnitude;
			// Flight time grows with distance: a target 2 units away takes 2.2 s, and it stays
			// busy 0.1 s longer than that.
			var time = distance + 0.2f;
			target.ForceBusy(time + 0.1f);

			var health = target.Health;
			if (target.Type == _type && target.Health < target.MaxHealth) 
				health++;
			else
				health = target.MaxHealth;
			var type = _type == M3ChipType.None ? target.Type : _type;

			var bonus_health = target.BonusHealth;
			if (target.Bonus == _bonus && _bonus != M3ChipBonus.None && target.BonusHealth < target.BonusMaxHealth)
				bonus_health++;
			if (_bonus != M3ChipBonus.None && bonus_health == 0)
				bonus_health = 1;
			var bonus = _bonus == M3ChipBonus.None ? target.Bonus : _bonus;

			if (totem.CastFx != M3FieldFx.None)
			{
				var fly = field.SpawnFx(totem.CastFx, _totemCell.Cell);
				if (fly != null)
				{
					fly.Duration = time + 0.1f;
					fly.Run();
					new TweenMoveTo(time, fly.Self, target.Self).DoAlive();
				}
			}

			new TweenWait(time, () => field.UpgradeChipCmd(cell, type, bonus, health, bonus_health, target.Param1, false, _uid)).DoAlive();
			// The command lasts at least DestroyTime, even when the target is right next to the
			// totem.
			return Mathf.Max(time + 0.1f, M3Const.DestroyTime);
		}
    }
}
