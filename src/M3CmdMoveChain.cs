/*
 * Moves chips and cells one position along one or more chains in a single step. Each Setup call
 * adds one chain of items and its loop flag. Process shifts the chips along each chain on the
 * model. CanPop refuses while a chain cell's path is locked, then waits for all chain chips to be
 * free. Apply animates every chip and cell to the next position and swaps the view cells.
 * CanUnlock is true only once every chip with a uid sits at its next cell.
 */
using System.Collections.Generic;
using UnityEngine;

class M3CmdMoveChain : M3Cmd
{
	private List<List<M3CmdItem>> _chains = new List<List<M3CmdItem>>();
	private List<bool> _loops = new List<bool>();

	public void Setup(M3Chain chain)
	{
		_loops.Add(chain.Loop);
		var idx = _chains.Count;
		_chains.Add(new List<M3CmdItem>(chain.Places.Count));
		for (int i = 0; i < chain.Places.Count; i++)
		{
			_chains[idx].Add(chain.Places[i].Item);
		}
	}

	public override void Process(M3Field field)
	{
		for (int ci = 0; ci < _chains.Count; ci++)
		{
			var chain = _chains[ci];
			//chips
			for (int j = chain.Count - 1; j > 0; j--)
			{
				field.DoSwap(chain[j].Cell, chain[j - 1].Cell);
			}
		}
	}

	public override bool CanPop(M3FieldView field, M3PlaceView[] places)
	{
		// allCellsAndPathLocked stays true only while no chain cell's path is locked.
		bool allCellsAndPathLocked = true;
		//can pop only if all cells aren't locked by other cmd
		for (int ci = 0; ci < _chains.Count; ci++)
		{
			var chain = _chains[ci];
			for (int i = 0; i < chain.Count && allCellsAndPathLocked; i++)
			{
				if (IsPathLocked(chain[i].Cell)) allCellsAndPathLocked = false;
			}

			// Items are locked even when the pop is refused, so their cells stay reserved for this
			// command.
			for (int i = 0; i < chain.Count; i++) LockUidAndPath(chain[i], this);
		}

		if (!allCellsAndPathLocked) return false;

		for (int ci = 0; ci < _chains.Count; ci++)
		{
			var chain = _chains[ci];
			for (int i = 0; i < chain.Count; i++)
				if (field.IsBusyAndUid(chain[i], this)) return false;
		}

		return true;
	}

	public override float Apply(M3FieldView field, M3PlaceView[] places)
	{
		for (int ci = 0; ci < _chains.Count; ci++)
		{
			var chain = _chains[ci];
			//chain loops
			var loop = _loops[ci];

			for (int i = 0; i < chain.Count; i++)
				UnlockUid(chain[i].Uid);

			for (int i = 0; i < chain.Count; i++)
			{
				var place = field.Place(chain[i].Cell);
				var next = i < chain.Count - 1 ? field.Place(chain[i + 1].Cell) : field.Place(chain[0].Cell);
				Vector3[] path = { field.GetCellPos(next.Idx) };
				//chip
				if (place.Chip != null)
				{
					// In a chain without a loop, the last item wraps back to the first cell, so it
					// teleports instead of sliding.
					if (!loop && i == chain.Count - 1)
						place.Chip.DoTeleportCmd(path[0], M3Const.ChainMoveTime);
					else
						place.Chip.DoMoveCmd(path, M3Const.ChainMoveTime);
				}

				//cell
				if (!loop && i == chain.Count - 1)
					place.Cell.DoTeleportCmd(path[0], M3Const.ChainMoveTime);
				else
					place.Cell.DoMoveCmd(path, M3Const.ChainMoveTime);
			}

			for (int i = chain.Count - 1; i > 0; i--)
			{
				// These swaps use the same end-to-start order as Process, here for the view cells.
				field.DoSwap(chain[i].Cell, chain[i - 1].Cell, false); //cells
			}
		}

		// The wait is 0.1 past the move time.
		return M3Const.ChainMoveTime + 0.1f;
	}

	public override bool CanUnlock(M3FieldView field, M3PlaceView[] places)
	{
		for (int ci = 0; ci < _chains.Count; ci++)
		{
			var chain = _chains[ci];
			//chip
			for (int j = 0; j < chain.Count; j++)
			{
				var next = j < chain.Count - 1 ? field.Place(chain[j + 1].Cell) : field.Place(chain[0].Cell);
				if (next.Chip != null)
				{
					// Items with a uid of zero or below are not checked.
					if (chain[j].Uid > 0)
					{
						if (next.Chip.Uid != chain[j].Uid)
						{
							return false;
						}
					}
				}
			}
		}

		return true;
	}
}
