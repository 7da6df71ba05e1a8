// Stand-in for the Unity engine: UnityEngine.StaticBatchingUtility (a drawing optimisation: nothing to do here).
namespace UnityEngine
{
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}
