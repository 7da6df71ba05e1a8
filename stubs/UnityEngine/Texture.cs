// Stand-in for the Unity engine: UnityEngine.Texture (nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
