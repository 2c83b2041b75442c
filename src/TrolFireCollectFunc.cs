/*
 * Collecting this bonus first asks the TrolFire field function to skip its next turn, then
 * collects the bonus and queues a collect command; counting defers to BonusCollectFunc.
 */
using System.Collections.Generic;

internal class TrolFireCollectFunc : ICollectFunc
{
	public bool OnCollect(M3Field field, int cell)
	{
		FuncFabric.GetField(M3TaskType.TrolFire).SkipNextTurn();

		var place = field.Place(cell);
		place.Chip.DoCollectBonus(field);
		
		var cmd = M3CmdQueue.Push<M3CmdCollectOne>(new M3CmdCollectOne());
		cmd.Setup(place.Item, 0);

		return false;
	}

	public int Count(M3Field field, int cell, M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
	{
		return BonusCollectFunc.CountBonus(field, cell, type, bonus, hidden, task, valid);
	}
}
