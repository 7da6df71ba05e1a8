// Stand-in for the Unity engine: UnityEngine.Screen (a landscape phone screen by default; settable).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static int sleepTimeout { get; set; }
	}
}
