/// <summary>
/// One entry of RewardPrefabStorage: the prefab shown for the resource ResId.
/// </summary>
[System.Serializable]
internal class RewardPrefab
{
    public int ResId;
    public ExtMonoBeh Prefab;
}
