/*
 * On awake, registers each configured reward prefab under its resource id in a new UniStorage,
 * exposed as Storage.
 */
using UnityEngine;

class RewardPrefabStorage : ExtMonoBeh
{
  [SerializeField]
  private RewardPrefab[] _rewardPrefabs;

  public UniStorage Storage { get; private set; }

  protected override void OnAwake()
  {
    base.OnAwake();
    Storage = new UniStorage();
    for (int i = 0; i < _rewardPrefabs.Length; i++)
      Storage.AddPrefab(_rewardPrefabs[i].ResId, _rewardPrefabs[i].Prefab, false);
  }
}
