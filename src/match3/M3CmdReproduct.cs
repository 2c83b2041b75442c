/*
 * Copies a chip into a target cell. Process rewrites the target chip in the model with the given
 * type and bonus, respawns it with health taken from its parameters, and stores the new uid.
 * CanPop locks both cells and waits until neither is busy. Apply unlocks them and lets the field
 * view play the copy.
 */
using UnityEngine;

namespace match3
{
	// создать копию чипа в целевой клетке
    internal class M3CmdReproduct : M3Cmd
	{

		M3CmdItem _from;
		M3CmdItem _to;
		M3ChipType _type;
		M3ChipBonus _bonus;
		int _param1;
		int _uid;

		public M3CmdReproduct () {}

		public void Setup(M3CmdItem from, M3CmdItem to, M3ChipType type, M3ChipBonus bonus, int param1)
		{
			_from = from;
			_to = to;
			_type = type;
			_bonus = bonus;
			_param1 = param1;
		}

		// выполнение первоначальных преобразований на поле
		public override void Process(M3Field field)
		{
			var missile= field.Place(_to.Cell).Chip;
			missile.Type = _type;
			missile.Bonus = _bonus;
			missile.OnSpawn(field, _to.Cell, true);
			_uid = missile.Uid;
		}
		

		// проверка на готовность к проигрыванию
		public override bool CanPop(M3FieldView field, M3PlaceView[] places)
		{
			LockUidAndPath(_from, this);
			LockUidAndPath(_to, this);
			if (field.IsBusyAndUid(_to, this) || field.IsBusyAndUid(_from, this))
				return false;
			return true;
		}

		// проигрывание анимаций и прочих эффектов команды
		public override float Apply(M3FieldView field, M3PlaceView[] places)
		{
			UnlockUid(_from.Uid);
			UnlockUid(_to.Uid);
			// The target stays busy for at least 1.1 s, so other commands wait for the copy
			// animation.
			field.Place(_to.Cell).Chip.ForceBusy(1.1f);
			return field.ReproductCmd(_from.Cell, _to.Cell, _type, _bonus, _param1, _uid);
		}
	}
}
