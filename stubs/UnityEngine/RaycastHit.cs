// Stand-in for Unity's UnityEngine.RaycastHit: where a ray hit which collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, float distance, Collider collider)
        {
            this.point = point;
        }

        public Vector3 point { get; set; }
    }
}
