// Stand-in for Unity's UnityEngine.AnimationClip: a named clip with a length and its events; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> Events = new List<AnimationEvent>();

        /// <summary>Seconds; zero unless a test or loader sets it.</summary>
        public float length { get; internal set; }

        public bool legacy { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            Events.Add(evt);
        }
    }
}
