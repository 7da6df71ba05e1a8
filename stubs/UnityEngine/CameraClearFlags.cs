// Stand-in for the Unity engine: UnityEngine.CameraClearFlags (the engine's numbers).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}
}
