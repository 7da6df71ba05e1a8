// Stand-in for the Unity engine: UnityEngine.RenderSettings (kept; nothing is drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
