// Stand-in for Unity's UnityEngine.Physics2D: there is no 2D physics, so rays hit nothing.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            return new RaycastHit2D[0];
        }
    }
}
