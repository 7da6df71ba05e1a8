// Stand-in for the Unity engine: UnityEngine.Ray. There is no physics world to cast it into (Physics.Raycast
// hits nothing), so it carries nothing.
namespace UnityEngine
{
	public struct Ray
	{
	}
}
