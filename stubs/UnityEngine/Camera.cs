// Stand-in for Unity's UnityEngine.Camera: renders nothing, but maps between screen, viewport and
// world with a plain camera model: it looks along its transform's forward; the viewport spans
// Screen.width x Screen.height; orthographic: half-height orthographicSize, perspective: fieldOfView
// (vertical, degrees); a point's z is its depth in front of the camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float NearClip = 0.3f;

        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        /// <summary>A camera tagged MainCamera if there is one, else the first enabled camera in the scene.</summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>();
                foreach (var c in cameras)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeight(position.z);
            var local = new Vector3((position.x * 2f - 1f) * halfH * Aspect, (position.y * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeight(local.z);
            if (Mathf.Abs(halfH) < 1e-6f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (halfH * Aspect) * 0.5f + 0.5f, local.y / halfH * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * ScreenWidth, v.y * ScreenHeight, v.z);
        }

        /// <summary>A ray from the near plane: along forward when orthographic, else away from the camera's position.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, NearClip));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        private static float ScreenWidth
        {
            get { return Screen.width > 0 ? Screen.width : 1f; }
        }

        private static float ScreenHeight
        {
            get { return Screen.height > 0 ? Screen.height : 1f; }
        }

        private static float Aspect
        {
            get { return ScreenWidth / ScreenHeight; }
        }
    }
}
