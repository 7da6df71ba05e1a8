// Stand-in for the Unity engine: UnityEngine.RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; }
	}
}
