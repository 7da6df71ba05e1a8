// Stand-in for the Unity engine: UnityEngine.Space.
namespace UnityEngine
{
	public enum Space
	{
		Self = 1
	}
}
