// Stand-in for Unity's UnityEngine.RectTransformUtility: screen points to and from a
// RectTransform's plane, computed as Unity does. Without a camera (screen-space overlay) a screen
// point is a world point; with one, the camera's ray through the point meets the rect's plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, direction;
            ScreenPointToRay(cam, screenPoint, out origin, out direction);
            var normal = rect.rotation * Vector3.back;
            var planePoint = rect.position;
            float along = Vector3.Dot(direction, normal);
            if (Mathf.Approximately(along, 0f))
            {
                return false;
            }
            float enter = Vector3.Dot(planePoint - origin, normal) / along;
            if (enter < 0f)
            {
                return false;
            }
            worldPoint = origin + direction * enter;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Unity's ray for a screen point: from 100 units in front along +z without a camera,
        /// else from the camera through the point (two depths of the camera's ScreenToWorldPoint).</summary>
        private static void ScreenPointToRay(Camera cam, Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = Vector3.forward;
                return;
            }
            origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            var far = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f));
            direction = far - origin;
            if (direction.sqrMagnitude < 1e-12f)
            {
                direction = Vector3.forward;
            }
            else
            {
                direction = direction.normalized;
            }
        }
    }
}
