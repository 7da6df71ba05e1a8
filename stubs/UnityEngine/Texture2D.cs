// Stand-in for the Unity engine: UnityEngine.Texture2D (nothing is drawn: the pixels set are not kept).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

		public void SetPixels(Color[] colors) { }
		public void Apply() { }
	}
}
