using UnityEngine;

/// <summary>
/// Скрипт отображения нашего персонажа в уровне, который находится в книге.
/// </summary>
class PersInBookView : ExtMonoBeh
{
    [SerializeField] SkinnedMeshRenderer _mesh;
    [SerializeField] Material _bookMaterial;

    /// <summary>
    /// Swaps in the book material on the character mesh.
    /// </summary>
    public void Setup()
    {
        _mesh.material = _bookMaterial;
    }

    public Material BookMaterial
    {
        get { return _bookMaterial; }
    }
}
