// Stand-in for the Unity engine: UnityEngine.WaitForFixedUpdate: resumes at the next frame's fixed step, before Update.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
