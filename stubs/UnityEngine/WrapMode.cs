// Stand-in for the Unity engine: UnityEngine.WrapMode (the engine's numbers).
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}
}
