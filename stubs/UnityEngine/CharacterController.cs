// Stand-in for the Unity engine: UnityEngine.CharacterController. No physics world: Move moves the transform.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public void Move(Vector3 motion) { transform.position += motion; }
	}
}
