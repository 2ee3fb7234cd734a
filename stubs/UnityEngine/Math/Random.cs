// Stand-in for Unity's seedable random numbers (UnityEngine.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] private int s0;
            [SerializeField] private int s1;
            [SerializeField] private int s2;
            [SerializeField] private int s3;

            internal State(uint a, uint b, uint c, uint d) { s0 = (int)a; s1 = (int)b; s2 = (int)c; s3 = (int)d; }

            // xorshift128
            internal uint Next()
            {
                uint t = (uint)s0;
                t ^= t << 11;
                t ^= t >> 8;
                s0 = s1; s1 = s2; s2 = s3;
                uint s = (uint)s3;
                s3 = (int)(s ^ (s >> 19) ^ t);
                return (uint)s3;
            }
        }

        private static State s_State = Seeded(Environment.TickCount ^ Guid.NewGuid().GetHashCode());

        private static State Seeded(int seed)
        {
            uint a = (uint)seed;
            uint b = a * 1812433253u + 1u, c = b * 1812433253u + 1u, d = c * 1812433253u + 1u;
            if ((a | b | c | d) == 0) d = 1;
            return new State(a, b, c, d);
        }

        public static State state { get => s_State; set => s_State = value; }

        public static void InitState(int seed) => s_State = Seeded(seed);

        private static uint NextUInt() => s_State.Next();

        public static float value => NextUInt() / (float)uint.MaxValue;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            long lo = minInclusive < maxExclusive ? minInclusive : (long)maxExclusive + 1;
            long hi = minInclusive < maxExclusive ? maxExclusive : (long)minInclusive + 1;
            return (int)(lo + (long)(NextUInt() % (ulong)(hi - lo)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(value);
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), angle = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
    }
}
