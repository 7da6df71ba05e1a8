// Stand-in for the Unity engine: UnityEngine.Shader (only its name; nothing is drawn).
namespace UnityEngine
{
	public class Shader : Object
	{
		Shader(string name) { this.name = name; }

		public static Shader Find(string name) { return new Shader(name); }
	}
}
