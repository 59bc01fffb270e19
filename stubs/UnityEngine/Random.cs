// Stand-in for the Unity engine: Random (seedable, so runs can be repeated).
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();
		static int currentSeed;

		public static int seed {
			get { return currentSeed; }
			set { currentSeed = value; rng = new System.Random(value); }
		}

		// From 0 to 1, both included.
		public static float value { get { return (float) (rng.Next() / (double) (int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		// The maximum is excluded.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
