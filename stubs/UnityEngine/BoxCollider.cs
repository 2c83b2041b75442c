// Stand-in for Unity's UnityEngine.BoxCollider: a box (center and size in local space) that rays hit for real.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Slab test in the box's local space; the hit distance is measured in world units.</summary>
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            var o = transform.InverseTransformPoint(ray.origin) - center;
            var d = transform.InverseTransformVector(ray.direction);
            var half = size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Axis(o, axis), da = Axis(d, axis), h = Mathf.Abs(Axis(half, axis));
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < -h || oa > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            float t = near >= 0f ? near : 0f;
            if (near > far || far < 0f)
            {
                return false;
            }
            var point = transform.TransformPoint(o + center + d * t);
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit(point, distance, this);
            return true;
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
