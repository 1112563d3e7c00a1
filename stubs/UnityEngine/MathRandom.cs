// Stand-in for UnityEngine.Random (Unity engine): seedable random numbers; a new stand-in world starts again from the default seed.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Random
    {
        // The seed at start and after StandIn.Host.NewWorld, so runs repeat.
        private const int DefaultSeed = 12345;

        private static System.Random s_Random = new System.Random(DefaultSeed);

        static Random()
        {
            Host.WorldReset += () => InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // An int from min (inclusive) to max (exclusive); min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + s_Random.Next(max - min);
        }

        // A float from min to max, both inclusive.
        public static float Range(float min, float max)
        {
            float t = (float)(s_Random.Next() / (double)(int.MaxValue - 1));
            return min + (max - min) * t;
        }
    }
}
