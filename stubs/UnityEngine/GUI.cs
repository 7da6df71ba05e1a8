// Stand-in for the Unity engine: UnityEngine.GUI. Nothing is drawn and nothing is pressed, so a
// button answers false.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Label(Rect position, string text)
		{
		}
	}
}
