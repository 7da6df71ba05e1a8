// Stand-in for the Unity engine: UnityEngine.ParticleSystem (nothing is drawn; it keeps whether it is paused or stopped).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool isPaused;
		internal bool isStopped;

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.isPaused = true;
		}

		public void Stop()
		{
			foreach (ParticleSystem system in Systems(true))
			{
				system.isStopped = true;
				system.isPaused = false;
			}
		}

		// There are no particles to clear.
		public void Clear() { }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
