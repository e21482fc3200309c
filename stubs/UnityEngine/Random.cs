// Stand-in for UnityEngine.Random (Unity engine): seedable random numbers (InitState), Range, value, unit sphere.
namespace UnityEngine {
    public static class Random {
        static System.Random generator = new System.Random();

        /// <summary>
        /// A seed feeds a System.Random here, so the numbers differ from those Unity gives for the
        /// same seed.
        /// </summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }

        public static float value => generator.Next(8388608) / 8388607f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) {
            if (minInclusive < maxExclusive) {
                return minInclusive + generator.Next(maxExclusive - minInclusive);
            }
            if (minInclusive > maxExclusive) {
                return maxExclusive + 1 + generator.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }

        public static Vector3 insideUnitSphere {
            get {
                while (true) {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) {
                        return v;
                    }
                }
            }
        }
    }
}
