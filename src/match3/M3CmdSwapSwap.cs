/*
 * Animates a swap that goes there and back. Once neither locked chip is busy, Apply moves each
 * view to the other cell and home again over twice SwapTime and plays the SwapSwap sound.
 */
using UnityEngine;

namespace match3
{
	// анимация перестановки чипов туда и обратно
    internal class M3CmdSwapSwap : M3Cmd
	{
		readonly M3CmdItem _from;
		readonly M3CmdItem _to;

		public M3CmdSwapSwap(M3CmdItem from, M3CmdItem to)
		{
			_from = from;
			_to = to;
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

			places[_from.Cell].Chip.DoMoveCmd(new Vector3[] { field.GetCellPos(_to.Cell), field.GetCellPos(_from.Cell) },
				M3Const.SwapTime * 2);
			places[_to.Cell].Chip.DoMoveCmd(new Vector3[] { field.GetCellPos(_from.Cell), field.GetCellPos(_to.Cell) },
				M3Const.SwapTime * 2);
			field.PlaySound(M3SndEvent.SwapSwap);
			return M3Const.SwapTime * 2;
		}
    }
}
