// Stand-in for the Unity engine: UnityEngine.AnimationState: keeps the values set on it (the project carries
// no animation clips: a blank clip lasts one second).
namespace UnityEngine
{
	public class AnimationState
	{
		public float time;
		public float normalizedTime;
		public float speed = 1f;
		public float normalizedSpeed = 1f;
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		internal AnimationState() { }
	}
}
