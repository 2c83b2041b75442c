/*
 * Transforms an existing chip in place. Process can first collect the cell, then rewrites the
 * chip's type, bonus and health and respawns it. Apply passes the same values to the field view
 * and uses the starfall variant once SetStarfall has been called.
 */
namespace match3
{
	// трансформация существующего чипа
    internal class M3CmdUpgrade : M3Cmd
	{
		M3CmdItem _cell;
		M3ChipType _type;
		M3ChipBonus _bonus;
		int _health;
		int _param1;
		int _uid;
		bool _collect;
		bool _callNeighbours;
		bool _starfall;
		bool _mana;

		public M3CmdUpgrade() { }

		public void Setup(M3CmdItem cell, M3ChipType type, M3ChipBonus bonus, int health, int param1, bool collect, bool callNeighbours)
		{
			_cell = cell;
			_type = type;
			_bonus = bonus;
			_health = health;
			_param1 = param1;
			_collect = collect;
			// Neighbours are notified only when the cell is also collected.
			_callNeighbours = _collect && callNeighbours;
		}

		public void SetStarfall(bool mana)
		{
			_starfall = true;
			_mana = mana;
		}


		public override void Process(M3Field field)
		{
			var place = field.Place(_cell.Cell);
			if (_collect)
			{
				// Neighbours receive the collect event before the cell itself is collected.
				if (_callNeighbours)
					place.SendNeighboursOnCollectEvent(field);
				place.DoCollectCell(field);
			}

			var chip = place.Chip;
			// Clearing the empty flag before OnSpawn brings a collected chip back as a live chip.
			chip.IsEmpty = false;
			chip.Type = _type;
			chip.Bonus = _bonus;
			chip.Health = _health;
			chip.OnSpawn(field, _cell.Cell);
			_uid = chip.Uid;
		}

		public override bool CanPop(M3FieldView field, M3PlaceView[] places)
		{
			LockUidAndPath(_cell, this);
			if (field.IsBusyAndUid(_cell, this))
				return false;
			return true;
		}

		public override float Apply(M3FieldView field, M3PlaceView[] places)
		{
			UnlockUid(_cell.Uid);
			if (_starfall)
				field.UpgradeStarfallChipCmd(_cell.Cell, _type, _bonus, _health, 1, _param1, _collect, _uid, _mana);
			else
				field.UpgradeChipCmd(_cell.Cell, _type, _bonus, _health, 1, _param1, _collect, _uid);
			return M3Const.DestroyTime;
		}
	}
}
