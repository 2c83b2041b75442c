// Stand-in for Unity's UnityEngine.Random: real maths, no engine.
using System;

namespace UnityEngine
{
    // A xorshift128 generator with its own state, seeded from the clock as Unity's is; it is not
    // thread safe.
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0;
            internal uint s1;
            internal uint s2;
            internal uint s3;
        }

        static State s_State = Seeded(Environment.TickCount);

        // A float in 0..1, both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // A float in min..max, both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // An int from min up to but not including max; min when they are equal. When min is
        // greater than max the result lies in max + 1..min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + NextUInt() % span);
            }
            if (minInclusive > maxExclusive)
            {
                long span = (long)minInclusive - maxExclusive;
                return (int)(minInclusive - NextUInt() % span);
            }
            return minInclusive;
        }

        // The seeding spreads one int over the four words as Unity does (a Mersenne Twister style
        // recurrence), so no seed leaves the state all zero.
        static State Seeded(int seed)
        {
            State s;
            s.s0 = (uint)seed;
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }

        static uint NextUInt()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }
    }
}
