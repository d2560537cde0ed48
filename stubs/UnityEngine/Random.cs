// Stand-in for the Unity engine's Random: a seedable generator (InitState) with Unity's Range rules.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random(System.Environment.TickCount);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// [0, 1], both ends included
		public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }

		// min included, max included
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded; an empty range gives min
		public static int Range(int min, int max) { return max > min ? min + rng.Next(max - min) : min; }
	}
}
