// Stand-in for Unity's UnityEngine.MeshCollider: a mesh-shaped collider; rays do not hit it.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
