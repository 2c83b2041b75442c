// Stand-in for Unity's UnityEngine.Keyframe: real maths, no engine.
using System;

namespace UnityEngine
{
    // Unity exposes these as properties over private fields; plain public fields behave the same for
    // callers and let serialisation see them.
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }
    }
}
