/*
 * Moves falling chips step by step. Each M3CmdMoveStep holds one chip's move from a cell to a path
 * cell. A step built from a chip also carries that chip's data so the chip can be spawned.
 * M3CmdDrop keeps its steps in order and does its work in CanPop, once per queue tick. It gives a
 * move point to every chip whose way is free and removes that step. For each blocked step it locks
 * the path, so steps behind it cannot move there this tick.
 */
using System.Collections.Generic;

internal class M3CmdMoveStep : M3Cmd
{
	public int Uid;
	public int From;
	public int Path;
	public readonly M3ChipType SpawnType;
	public readonly M3ChipBonus SpawnBonus;
	public readonly int SpawnHealth;
	public readonly int SpawnBonusHealth;
	public readonly int SpawnParam1;
	public readonly int SpawnCurParam1;
	public M3PlaceView Place;

	public M3CmdMoveStep(int from, int uid, int path)
	{
		From = from;
		Uid = uid;
		Path = path;
		// SpawnType None marks a plain move, and CanPop spawns a chip only for other types.
		SpawnType = M3ChipType.None;
		SpawnBonus = M3ChipBonus.None;
		SpawnHealth = 0;
		SpawnBonusHealth = 0;
	}

	public M3CmdMoveStep(M3Chip chip, int from)
	{
		Uid = chip.Uid;
		From = from;
		Path = From;
		SpawnType = chip.Type;
		SpawnBonus = chip.Bonus;
		SpawnHealth = chip.Health;
		SpawnBonusHealth = chip.BonusHealth;
		SpawnParam1 = chip.Param1;
		SpawnCurParam1 = chip.CurParam1;
	}
}

class M3CmdDrop : M3Cmd
{
	readonly LinkedList<M3CmdMoveStep> _steps = new LinkedList<M3CmdMoveStep>();

	public void AddStep(M3CmdMoveStep step)
	{
		_steps.AddLast(step);
	}
	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		var cur = _steps.First;
		while (cur != null)
		{
			// Next is read first because the current step may be removed from the list below.
			var next = cur.Next;
			var nextCmd = cur.Value;

			var fromPlace = nextCmd.Place ?? field.PlaceByUid(nextCmd.From, nextCmd.Uid);
			if (fromPlace != null && fromPlace.Chip != null)
				fromPlace.Chip.HaveMorePathPoints = true;

			LockUid(nextCmd.Uid, nextCmd);

			// A locked path cell holds this step back until a later tick.
			if (IsPathLocked(nextCmd.Path))
			{
				cur = next;
			}
			else if (IsLockedUid(nextCmd.Uid, nextCmd))
			{
				cur = next;
				LockPath(nextCmd.Path);
			}
			else if (nextCmd.SpawnType != M3ChipType.None)
			{
				// A spawn happens only when its source cell is empty; otherwise the step waits and
				// blocks its path.
				if (field.Place(nextCmd.From).Chip == null)
				{
					nextCmd.Place = field.SpawnChipCmd(nextCmd, false);
					nextCmd.Place.Chip.AddMovePointCmd(field.GetCellPos(nextCmd.Path), field.GetDropDownSpeed(nextCmd.From), nextCmd.Path);
					cur = next;
					_steps.Remove(nextCmd);
					UnlockUid(nextCmd.Uid);
				}
				else
				{
					cur = next;
					LockPath(nextCmd.Path);
				}
			}
			else
			{
				if (nextCmd.Place != null && nextCmd.Place.Chip != null && nextCmd.Place.Chip.Uid != nextCmd.Uid)
				{
					nextCmd.Place = field.PlaceByUid(nextCmd.From, nextCmd.Uid);
				}
				
				fromPlace = nextCmd.Place ?? field.PlaceByUid(nextCmd.From, nextCmd.Uid);

				// If there is no chip, or the chip is busy with something other than moving, the
				// step and its path are held back.
				if (fromPlace == null || fromPlace.Chip == null || (fromPlace.Chip.IsBusy && !fromPlace.Chip.IsMoved))
				{
					nextCmd.Place = fromPlace;
					
					LockPath(nextCmd.Path);
					
					cur = next;
				}
				else
				{
					var chip = places[nextCmd.Path].Chip;
					// A chip that is not moving and sits at a different target cell blocks the
					// move.
					if (nextCmd.Path != nextCmd.From && chip != null && !chip.IsMoved)
					{
						LockPath(nextCmd.Path);
						cur = next;
					}
					else
					{
						fromPlace.Chip.AddMovePointCmd(field.GetCellPos(nextCmd.Path), 0f, nextCmd.Path);
						fromPlace.Chip.HaveMorePathPoints = false;
						cur = next;
						_steps.Remove(nextCmd);
						UnlockUid(nextCmd.Uid);
					}
				}
			}
		}

		// This is true only once every step has been handed a move point, and Apply then adds no
		// wait.
		return _steps.Count == 0;
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		return 0f;
	}
}
