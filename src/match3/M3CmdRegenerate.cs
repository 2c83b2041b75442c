/*
 * Regenerates colored chips that have no bonus. Setup snapshots the cell, type and uid of each
 * qualifying chip. CanPop holds the command until every snapshotted view chip is present and idle
 * and the wait has run out. Apply then asks the field view to regenerate each chip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace match3
{
    // регенерация цветных чипов без бонусов после ожидания
    internal class M3CmdRegenerate : M3Cmd
    {
		readonly List<int> _cells = new List<int>(M3Field.Size);
		readonly List<int> _uids = new List<int>(M3Field.Size);
		readonly List<M3ChipType> _types = new List<M3ChipType>(M3Field.Size);
		float _waitTimer;

		public M3CmdRegenerate() { }

		public void Setup(M3Place[] state, float wait)
		{
			for (var i = 0; i < state.Length; i++) 
			{
				var chip = state[i].Chip;
				// Colors whose chance from GetColorChance is zero are left out.
				if (!chip.IsEmpty && chip.IsColor && chip.Bonus == M3ChipBonus.None && Match3Helper.GetColorChance(chip.Type) > 0)
				{
					_cells.Add(i);
					_types.Add(chip.Type);
					_uids.Add(chip.Uid);
				}
			}
			_waitTimer = wait;
		}

		public override bool CanPop(M3FieldView field, M3PlaceView[] places)
		{
			foreach (var cell in _cells)
			{
				// проверка, что все чипы, которые мы будем регенерировать, на поле
				if (places[cell].Chip == null || places[cell].Chip.IsBusy)
					return false;
			}
			// The timer counts down by one fixed step only on calls where all the chips are ready.
			_waitTimer -= Time.fixedDeltaTime;
			if (_waitTimer > 0) return false;
			return true;
		}

		public override float Apply(M3FieldView field, M3PlaceView[] places)
		{
			for (var i = 0; i < _cells.Count; i++)
				field.RegenerateChipCmd(_cells[i], _types[i], _uids[i]);
			return M3Const.DestroyTime;
		}
	}
}
