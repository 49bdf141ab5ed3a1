// Stand-in of the Unity engine's Random: seeded, so every run draws the same numbers.
namespace UnityEngine
{
	public static class Random
	{
		const int Steps = 1 << 24;
		static System.Random rng = new System.Random(0);

		/// <summary>Back to the first number, as at a new run.</summary>
		internal static void Reset() { rng = new System.Random(0); }

		/// <summary>From min up to but not including max; min when max is not above it.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		/// <summary>From min to max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>From 0 to 1, both included.</summary>
		public static float value { get { return rng.Next(Steps + 1) / (float)Steps; } }
	}
}
