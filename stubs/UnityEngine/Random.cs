// Stands in for Unity's engine: UnityEngine.Random (a process-wide random source).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        // min included, max excluded; max <= min gives min.
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : Source.Next(minInclusive, maxExclusive);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = Source.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
            return (float)(minInclusive + (maxInclusive - minInclusive) * t);
        }

        // A random point on the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float length = v.magnitude;
                    if (length > 1e-3f && length <= 1f)
                    {
                        return v / length;
                    }
                }
            }
        }
    }
}
