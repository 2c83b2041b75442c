// Stand-in for Unity's UnityEngine.Events.UnityEventBase: keeps the listeners added at run time
// (there are no persistent, inspector-set listeners) and calls them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _calls = new List<Delegate>();

        internal void AddCall(Delegate call)
        {
            if (call != null)
            {
                _calls.Add(call);
            }
        }

        /// <summary>A copy of the listeners, so a listener may add or remove listeners while the event runs.</summary>
        internal Delegate[] PrepareInvoke()
        {
            return _calls.ToArray();
        }
    }
}
