// Stand-in for the Unity engine: UnityEngine.RuntimePlatform (the engine's numbers).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}
}
