// Stand-in for Unity's UnityEngine.Random (fixed seed, so runs repeat; headless).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rnd = new System.Random(12345);

        /// <summary>Integer in [min, max); returns min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return rnd.Next(minInclusive, maxExclusive);
        }

        /// <summary>Float in [min, max], both ends inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rnd.NextDouble() * (maxInclusive - minInclusive);
        }

        /// <summary>A point inside the sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.x * v.x + v.y * v.y + v.z * v.z <= 1f) return v;
                }
            }
        }
    }
}
