// Stand-in for Unity's UnityEngine.Collider2D: a 2D collider; there is no 2D physics to hit it.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
