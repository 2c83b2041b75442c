/// <summary>
/// Increments a chip's CurParam1. Process adds one on the model chip. Apply, once the chip is free,
/// releases its lock and lets the view chip show the increase, with no wait.
/// </summary>
class M3CmdIncCurParam : M3Cmd
{
	private M3CmdItem _item;

	public M3CmdIncCurParam(M3CmdItem item)
	{
		_item = item;
	}

	public override void Process(M3Field field)
	{
		field.Place(_item.Cell).Chip.CurParam1++;
	}

	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		LockUidAndPath(_item, this);
		if (field.IsBusyAndUid(_item, this)) return false;
		return true;
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		UnlockUid(_item.Uid);

		var chip = field.Place(_item.Cell).Chip;
		chip.IncCurParam(_item.Cell);

		return 0f;
	}
}
