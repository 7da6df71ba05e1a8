// Stand-in for the Unity engine: UnityEngine.AsyncOperation (scene loads, unloading assets).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;

		public bool isDone { get { return m_IsDone; } }
	}
}
