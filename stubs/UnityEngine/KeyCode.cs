// Stand-in for the Unity engine: UnityEngine.KeyCode (the engine's numbers).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
