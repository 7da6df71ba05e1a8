// Stand-in for the Unity engine: UnityEngine.Screen (a landscape phone screen).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; } = 960;
		public static int height { get; } = 640;
		public static int sleepTimeout { get; set; }
	}
}
