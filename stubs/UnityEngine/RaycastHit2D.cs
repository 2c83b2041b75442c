// Stand-in for Unity's UnityEngine.RaycastHit2D: the collider a 2D ray hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; private set; }
    }
}
