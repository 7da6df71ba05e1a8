// Stand-in for the Unity engine: UnityEngine.Collider (no physics world; it keeps its values).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		// World-space box around the collider.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
}
