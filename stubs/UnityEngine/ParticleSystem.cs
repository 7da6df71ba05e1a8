// Stand-in for the Unity engine: UnityEngine.ParticleSystem (nothing is drawn: pausing, stopping and clearing
// have nothing to act on). Like the engine, it comes with its renderer.
namespace UnityEngine
{
	[RequireComponent(typeof(Renderer))]
	public class ParticleSystem : Component
	{
		public void Pause(bool withChildren) { }
		public void Stop() { }
		public void Clear() { }
	}
}
