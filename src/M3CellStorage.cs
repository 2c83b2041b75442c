using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

/// <summary>
/// Editor record pairing a cell type with its prefab path.
/// </summary>
[Serializable]
class StorageCellData
{
    public M3CellType Type;
    public string Prefab;
}

[Serializable]
class StorageBonusData
{
    public M3ChipBonus Bonus;
    public string Prefab;
}

[Serializable]
class StorageChipData
{
    public M3ChipType Type;
    public M3ChipBonus Bonus;
    /// <summary>
    /// Param1 is stored as given.
    /// </summary>
    public int Param1;
    public string Prefab;
}

[Serializable]
class StorageSpawnData
{
    public M3SpawnType Type;
    public string Prefab;
}

[Serializable]
class StorageHiddenData
{
    public int Width;
    public int Height;
    public string Prefab;
}
