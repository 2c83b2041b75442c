/*
 * Notifies every chip of one type, or of one bonus, that a turn has passed. Process scans all
 * M3Field.Size places on the model and records the matching items. It matches on type when the
 * type is not None, and on bonus otherwise. CanPop locks those items and waits until none is busy.
 * Apply releases each lock and calls OnTurn on whatever chip is at a recorded cell, skipping empty
 * cells.
 */
using System.Collections.Generic;
using UnityEngine;

class M3CmdOnTurn : M3Cmd
{
	private readonly M3ChipType _chip;
	private readonly M3ChipBonus _bonus;
	private List<M3CmdItem> _items = new List<M3CmdItem>(10);

	public M3CmdOnTurn(M3ChipType chip, M3ChipBonus bonus)
	{
		_chip = chip;
		_bonus = bonus;
	}

	private bool Is(M3Place place)
	{
		if (_chip != M3ChipType.None)
		{
			return place.Chip != null && place.Chip.Type == _chip;
		}

		return place.Chip != null && place.Chip.Bonus == _bonus;
	}

	public override void Process(M3Field field)
	{
		base.Process(field);

		for (int i = 0; i < M3Field.Size; i++)
		{
			var place = field.Place(i);
			if (Is(place))
			{
				_items.Add(place.Item);
			}
		}
	}

	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		for (int i = 0; i < _items.Count; i++)
			LockUidAndPath(_items[i], this);

		for (int i = 0; i < _items.Count; i++)
		{
			if (field.IsBusyAndUid(_items[i], this)) return false;
		}

		return true;
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		for (int i = 0; i < _items.Count; i++)
		{
			UnlockUid(_items[i].Uid);

			var target = field.Place(_items[i].Cell);

			if (target.Chip != null)
			{
				target.Chip.OnTurn();
			}
		}

		return 0f;
	}
}
