// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of the game's scripts.
// Its messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found by name
// and called by PlayerLoop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;

		internal override void ResetForClone()
		{
			m_Awoken = false;
			m_Started = false;
			m_OnEnableCalled = false;
		}

		// Runs the routine at once up to its first yield, then on each frame as its yields ask.
		// Like the engine, refuses when the GameObject is inactive.
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = PlayerLoop.CallMessage(this, methodName, value, true) as IEnumerator;
			return routine == null ? null : PlayerLoop.StartCoroutine(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { routine.m_Done = true; }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }

		// Calls the method by name after time seconds (scaled time), then every repeatRate seconds.
		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
	}
}
