/// <summary>
/// Reduces a chip to one health: Process sets the model chip's health to 1, and Apply, once the
/// chip is free, releases the lock and plays the downgrade on the view.
/// </summary>
class M3CmdDowngradeHealth : M3Cmd
{
	private M3CmdItem _cell;

	public void Setup(M3CmdItem cell)
	{
		_cell = cell;
	}

	public override void Process(M3Field field)
	{
		field.Place(_cell.Cell).Chip.Health = 1;
	}

	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		LockUidAndPath(_cell, this);
		return !field.IsBusyAndUid(_cell, this);
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		UnlockUid(_cell.Uid);
		field.DowngradeChipHealth(_cell.Cell);
		return M3Const.DestroyTime;
	}
}
