/*
 * Chip view holding serialized settings for which chip type it spawns and how many.
 */
using UnityEngine;

internal class M3GrowerBoxView : M3ChipView
{
    [SerializeField]
    private M3ChipType _spawnChip;
    [SerializeField]
    private int _spawnCount = 3;
    
    public M3ChipType SpawnChip { get { return _spawnChip; } }

    public int SpawnCount { get { return _spawnCount; } }
}
