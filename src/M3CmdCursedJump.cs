/// <summary>
/// Turns a jump into a cursed chip. Process collects the source chip, fires its neighbour events,
/// marks the target chip Cursed, respawns it and records its uid. Apply releases both locks, plays
/// the source collect and grows a cursed chip from source to target with that uid. Process must
/// therefore run before Apply.
/// </summary>
class M3CmdCursedJump : M3Cmd
{
	private M3CmdItem _from;
	private M3CmdItem _to;
	private int _uid;
	public void Setup(M3CmdItem from, M3CmdItem target)
	{
		_from = from;
		_to = target;
	}

	public override void Process(M3Field field)
	{
		var from = field.Place(_from.Cell);
		from.DoChipCollect(field);
		from.SendNeighboursOnCollectEvent(field);

		var to = _to.Cell;
		var chip = field.Place(to).Chip;
		chip.Bonus = M3ChipBonus.Cursed;
		chip.OnSpawn(field, to, false);
		_uid = chip.Uid;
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

		var from = field.Place(_from.Cell);
		from.Chip.OnCollectChipCmd(0f, 0f, _from.Cell);
		
		return field.GrowChipCmd(_from.Cell, _to.Cell, M3ChipType.None, M3ChipBonus.Cursed, 1, 1, 0, 0, _uid);
	}
}
