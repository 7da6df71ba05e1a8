// Stand-in for the Unity engine: UnityEngine.Coroutine, a running routine of a MonoBehaviour.
// Yielding it from another coroutine waits until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		// The routine and the nested routines it yielded, innermost on top.
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine() { }
	}
}
