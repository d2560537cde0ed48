// Stand-in for the Unity engine's Random: a seedable generator (InitState or seed) with Unity's Range rules.
namespace UnityEngine {
	public static class Random {
		static int currentSeed = System.Environment.TickCount;
		static System.Random rng = new System.Random(currentSeed);

		public static void InitState(int seed) { currentSeed = seed; rng = new System.Random(seed); }
		public static int seed { get { return currentSeed; } set { InitState(value); } }

		// [0, 1], both ends included
		public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }

		// min included, max included
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded; an empty range gives min
		public static int Range(int min, int max) { return max > min ? min + rng.Next(max - min) : min; }
	}
}
