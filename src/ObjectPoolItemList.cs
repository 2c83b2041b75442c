using UnityEngine;

/// <summary>
/// Base of the old engine's pooled cells and chips; _transform is the cached transform that their
/// controllers move.
/// </summary>
class ObjectPoolItemList : MonoBehaviour
{
    public Transform        _transform;
}
