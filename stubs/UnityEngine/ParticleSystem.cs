// Stand-in for the Unity engine: UnityEngine.ParticleSystem (nothing is drawn: pausing, stopping and clearing
// have nothing to act on).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public void Pause(bool withChildren) { }
		public void Stop() { }
		public void Clear() { }
	}
}
