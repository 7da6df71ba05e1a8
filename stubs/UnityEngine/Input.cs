// Stand-in for the Unity engine: UnityEngine.Input. Nothing is pressed unless a caller (a test, the host) sets it:
// the Set* calls hold for the next frame that runs, then clear.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static HashSet<int> s_ButtonsDown = new HashSet<int>();
		static HashSet<int> s_ButtonsUp = new HashSet<int>();

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get; set; }
		public static bool multiTouchEnabled { get; set; }

		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_ButtonsUp.Contains(button); }

		public static void SetKeyUp(KeyCode key) { s_KeysUp.Add(key); }
		public static void SetMouseButtonDown(int button) { s_ButtonsDown.Add(button); }
		public static void SetMouseButtonUp(int button) { s_ButtonsUp.Add(button); }

		internal static void EndFrame()
		{
			s_KeysUp.Clear();
			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
			touchCount = 0;
			multiTouchEnabled = false;
		}
	}
}
