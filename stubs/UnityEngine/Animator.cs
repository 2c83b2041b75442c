// Stand-in for Unity's UnityEngine.Animator: runs no state machine, so its parameters change nothing.

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
        }
    }
}
