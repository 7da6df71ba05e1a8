// Stand-in for the Unity engine: UnityEngine.QueueMode (the engine's numbers).
namespace UnityEngine
{
	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
