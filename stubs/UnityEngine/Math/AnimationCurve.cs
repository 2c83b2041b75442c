// Stand-in for Unity's UnityEngine.AnimationCurve: real maths, no engine.
using System;
using System.Linq;

namespace UnityEngine
{
    // Unweighted keys with Hermite segments; before the first and after the last key the curve holds
    // the end values, as Unity's default ClampForever wrap mode does.
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = SortedCopy(keys);
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1 || time <= k[0].time)
            {
                return k[0].value;
            }
            int last = k.Length - 1;
            if (time >= k[last].time)
            {
                return k[last].value;
            }
            // Binary search for the segment with k[lo].time <= time < k[lo + 1].time.
            int lo = 0;
            int hi = last;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (k[mid].time <= time)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return Hermite(k[lo], k[lo + 1], time);
        }

        static float Hermite(Keyframe lhs, Keyframe rhs, float time)
        {
            float dx = rhs.time - lhs.time;
            if (dx <= 0f)
            {
                return lhs.value;
            }
            float m0 = lhs.outTangent * dx;
            float m1 = rhs.inTangent * dx;
            // An infinite tangent makes the segment a step that holds the left key's value.
            if (float.IsInfinity(m0) || float.IsInfinity(m1) || float.IsNaN(m0) || float.IsNaN(m1))
            {
                return lhs.value;
            }
            float t = (time - lhs.time) / dx;
            float t2 = t * t;
            float t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f;
            float b = t3 - 2f * t2 + t;
            float c = t3 - t2;
            float d = -2f * t3 + 3f * t2;
            return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
        }

        static Keyframe[] SortedCopy(Keyframe[] keys)
        {
            if (keys == null)
            {
                return new Keyframe[0];
            }
            // Stable, so keys at the same time keep their order.
            return keys.OrderBy(k => k.time).ToArray();
        }
    }
}
