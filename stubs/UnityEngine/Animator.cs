// Stand-in for Unity's UnityEngine.Animator: keeps the parameters set on it; runs no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private List<KeyValuePair<string, bool>> _bools = new List<KeyValuePair<string, bool>>();

        public void SetBool(string name, bool value)
        {
            _bools.RemoveAll(p => p.Key == name);
            _bools.Add(new KeyValuePair<string, bool>(name, value));
        }

        public bool GetBool(string name)
        {
            return _bools.Exists(p => p.Key == name && p.Value);
        }
    }
}
