/*
 * Flower chip that grows one step whenever a side neighbour reacts or the flower itself is
 * collected. Growth raises health, wraps back to 1 past the maximum, and queues a grow command.
 * Both Count overloads report 1 only for the GrowFlower task.
 */
using System.Collections.Generic;

// grow flower
internal class GrowFlowerFunc : INeighbourFunc, ICollectFunc
{
	public void OnNeighbour(M3Field field, int cell, int neighbour)
    {
        // No growth during star fall.
        if (field.IsStarFall)
            return;

        var place = field.Place(cell);
        var place2 = field.Place(neighbour);
        // Only side neighbours make the flower grow.
        if (!place.IsSideNeighbour(place2))
            return;

        OnCollect(field, cell);
    }

    public int Count(M3Field field, int cell, int neighbour, 
        M3ChipType type, M3ChipBonus bonus, M3TaskType task, List<int> valid)
    {
        if (task == M3TaskType.GrowFlower)
            return 1;
        
        return 0;
    }
	
    public bool OnCollect(M3Field field, int cell)
    {
        var place = field.Place(cell);
        var chip = place.Chip;
        
        var maxHealth = chip.Ext<M3MaxHealthDataExt>();
        // Wrap-around example: with MaxHealth 3, health 3 becomes 4, which is over the limit, so
        // it resets to 1.
        chip.Health ++;
        if (chip.Health > maxHealth.MaxHealth)
            chip.Health = 1;

        var funcCmd = M3CmdQueue.Push(new M3CmdGrowerGrow());
        funcCmd.Setup(place.Item, null, 
            M3ChipType.GrowFlower, M3ChipBonus.None, false);

        return false;
    }
	
    public int Count(M3Field field, int cell,
        M3ChipType type, M3ChipBonus bonus, bool hidden, M3TaskType task, List<int> valid)
    {
        // Counts one unit toward the GrowFlower task and nothing toward any other task.
        if (task == M3TaskType.GrowFlower)
            return 1;
        
        return 0;
    }
}
