/*
 * Jumps a chip from one cell to another. Process swaps the two cells on the model field and
 * annihilates the chip now at the source. Apply releases both locks, plays the jump and returns
 * its time. When collect is set, Apply first reports the target chip as collected: once per bonus
 * health point for its bonus, then once for its type.
 */
using UnityEngine;

class M3CmdJump : M3Cmd
{
	private readonly M3CmdItem _from;
	private readonly M3CmdItem _to;
	private bool _collect;

	public M3CmdJump(M3CmdItem from, M3CmdItem to, bool collect)
	{
		_from = from;
		_to = to;
		_collect = collect;
	}

	public override void Process(M3Field field)
	{
		field.DoSwap(_from.Cell, _to.Cell);
		field.Place(_from.Cell).Chip.Annihilate(false);
	}

	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		LockUidAndPath(_from, this);
		LockUidAndPath(_to, this);

		if (field.IsBusyAndUid(_from, this)) return false;
		if (field.IsBusyAndUid(_to, this)) return false;

		return true;
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		UnlockUid(_from.Uid);
		UnlockUid(_to.Uid);

		if (_collect)
		{
			var chip = field.Place(_to.Cell).Chip;
			if (chip.Bonus != M3ChipBonus.None)
			{
				// A chip with BonusHealth 2 reports its bonus twice.
				for (int times = 0; times < chip.BonusHealth; times++)
				{
					field.OnChipCollectComplete(_to.Cell, M3ChipType.None, chip.Bonus, chip.CurParam1);
				}
			}

			field.OnChipCollectComplete(_to.Cell, chip.Type, M3ChipBonus.None, chip.CurParam1);
		}
		return field.JumpChipCmd(_from.Cell, _to.Cell, true);
	}
}
