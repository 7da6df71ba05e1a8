// Stand-in for the Unity engine: UnityEngine.TextureFormat (the engine's numbers).
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1
	}
}
