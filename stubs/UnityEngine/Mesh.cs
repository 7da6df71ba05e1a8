// Stand-in for the Unity engine: UnityEngine.Mesh (only its bounds; the project carries no models).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds;
	}
}
