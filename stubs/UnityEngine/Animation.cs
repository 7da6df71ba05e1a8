// Stand-in for the Unity engine: UnityEngine.Animation. No clips are carried: a state is made for any name asked,
// with length 0, so a clip that does not loop ends at once; the values set are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;

		public WrapMode wrapMode = WrapMode.Default;

		// A copy keeps its own states.
		internal override void ResetForClone()
		{
			m_States = new Dictionary<string, AnimationState>();
			m_Playing = null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
					m_States[name] = state = new AnimationState(name);
				return state;
			}
		}

		public bool Play() { return m_Playing != null; }
		public bool Play(string animation)
		{
			m_Playing = animation;
			this[animation].time = 0f;
			return true;
		}
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { m_Playing = null; }
		public void Stop(string name)
		{
			if (m_Playing == name)
				m_Playing = null;
		}

		// The clips carried are of length 0, so whatever it waits for has already ended: it plays at once.
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			Play(animation);
			return this[animation];
		}

		// A clip of length 0 plays on only when it loops or clamps forever.
		public bool IsPlaying(string name)
		{
			if (m_Playing != name)
				return false;
			WrapMode mode = this[name].wrapMode == WrapMode.Default ? wrapMode : this[name].wrapMode;
			return mode == WrapMode.Loop || mode == WrapMode.ClampForever;
		}
	}
}
