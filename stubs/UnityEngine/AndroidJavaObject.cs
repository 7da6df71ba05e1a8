// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject. There is no Java runtime here:
// calls do nothing and answer the default value.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}
}
