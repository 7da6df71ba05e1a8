// Stand-in for the Unity engine: UnityEngine.AnimationState: keeps the values set on it (the project carries
// no animation clips, so a clip's length is 0).
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float time;
		public float normalizedTime;
		public float speed = 1f;
		public float normalizedSpeed = 1f;
		public float length;
		public WrapMode wrapMode = WrapMode.Default;

		internal AnimationState(string name) { this.name = name; }
	}
}
