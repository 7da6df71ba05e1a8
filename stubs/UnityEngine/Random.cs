// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();

		// min inclusive, max exclusive.
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		// min and max inclusive.
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
	}
}
