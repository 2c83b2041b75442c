/*
 * Swaps two chips. Process swaps them in the model and lets each chip's swap function react.
 * CanPop locks both cells until neither is busy. Apply moves each view to the other's position
 * over SwapTime, swaps the place views and plays the sound.
 */
using UnityEngine;

namespace match3
{
	// перестановка чипов местами на поле
    internal class M3CmdSwap : M3Cmd
	{
		readonly M3CmdItem _from;
		readonly M3CmdItem _to;

		public M3CmdSwap(M3CmdItem from, M3CmdItem to)
		{
			_from = from;
			_to = to;
		}

		public override void Process(M3Field field)
		{
			field.DoSwap(_from.Cell, _to.Cell);
			var chip1 = field.Place(_from.Cell).Chip;
			// With a fresh LastDropTime these chips rank as the latest dropped when
			// GetLastDownChipIdx picks a combo's chip.
			chip1.LastDropTime = Helper.LocalTimeStampMs;

			var chip2 = field.Place(_to.Cell).Chip;
			chip2.LastDropTime = Helper.LocalTimeStampMs;

			chip1.OnSwap(field, _from.Cell, _to.Cell);
			chip2.OnSwap(field, _to.Cell, _from.Cell);
		}

		public override bool CanPop(M3FieldView field, M3PlaceView[] places)
		{
			LockUidAndPath(_from, this);
			LockUidAndPath(_to, this);
            return !field.IsBusyAndUid(_from, this) && !field.IsBusyAndUid(_to, this);
		}

		public override float Apply(M3FieldView field, M3PlaceView[] places)
		{
			UnlockUid(_from.Uid);
			UnlockUid(_to.Uid);
			places[_from.Cell].Chip.DoMoveCmd(new Vector3[] {field.GetCellPos(_to.Cell)}, M3Const.SwapTime);
			places[_to.Cell].Chip.DoMoveCmd(new Vector3[] {field.GetCellPos(_from.Cell)}, M3Const.SwapTime);
			places[_from.Cell].Swap(places[_to.Cell]);
			field.PlaySound(M3SndEvent.Swap);
			return M3Const.SwapTime;
		}
    }
}
