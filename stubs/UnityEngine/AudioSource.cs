// Stand-in for the Unity engine: UnityEngine.AudioSource. Nothing is heard; it keeps its clip and
// settings, and isPlaying tells whether Play was called and Stop or Pause not since.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		private bool playing;

		public bool isPlaying
		{
			get { return playing && clip != null; }
		}

		public void Play()
		{
			playing = true;
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}
	}
}
