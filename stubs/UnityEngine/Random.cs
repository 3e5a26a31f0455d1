// Stand-in for UnityEngine.Random: one seedable generator (the host seeds it).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random sRandom = new System.Random();

        public static void InitState(int inSeed)
        {
            // The same seed gives numbers other than Unity's generator gives.
            sRandom = new System.Random(inSeed);
        }

        public static float value { get { return (float)sRandom.NextDouble(); } }

        // min inclusive, max exclusive
        public static int Range(int inMin, int inMax)
        {
            return inMax <= inMin ? inMin : sRandom.Next(inMin, inMax);
        }

        // both inclusive
        public static float Range(float inMin, float inMax)
        {
            return inMin + (float)sRandom.NextDouble() * (inMax - inMin);
        }
    }
}
