// Stand-in for the Unity engine: UnityEngine.AndroidJavaClass. There is no Java runtime here:
// a static field reads as the default value.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
	}
}
