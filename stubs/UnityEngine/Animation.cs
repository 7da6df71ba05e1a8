// Stand-in for the Unity engine: UnityEngine.Animation. No clips are carried: a blank clip of one second is made for
// any name asked; a clip that does not loop ends when its length at its speed has passed; the values set are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		string m_Playing;
		float m_PlayStart;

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
				// A clip without a name: null, as the engine answers for a clip it does not hold.
				if (name == null)
					return null;
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
					m_States[name] = state = new AnimationState();
				return state;
			}
		}

		public bool Play() { return m_Playing != null; }
		public bool Play(string animation)
		{
			m_Playing = animation;
			m_PlayStart = Time.time;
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

		// Nothing is queued: the clip plays at once.
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			Play(animation);
			return this[animation];
		}

		// A clip plays on when it loops or clamps forever, else until its length at its speed has passed.
		public bool IsPlaying(string name)
		{
			if (m_Playing != name)
				return false;
			AnimationState state = this[name];
			WrapMode mode = state.wrapMode == WrapMode.Default ? wrapMode : state.wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.ClampForever)
				return true;
			return Time.time - m_PlayStart < state.length / Mathf.Abs(state.speed);
		}
	}
}
