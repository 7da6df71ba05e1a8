// Stand-in for the Unity engine: UnityEngine.Texture2D: keeps its pixels.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_Pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		public void SetPixels(Color[] colors) { m_Pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}
}
