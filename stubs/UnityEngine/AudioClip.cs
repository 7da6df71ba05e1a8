// Stand-in for the Unity engine: UnityEngine.AudioClip: a blank clip (the project carries no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
