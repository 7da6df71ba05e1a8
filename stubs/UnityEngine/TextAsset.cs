// Stand-in for the Unity engine: UnityEngine.TextAsset, a file of the Resources folder.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;

		internal TextAsset(string path)
		{
			m_Bytes = File.ReadAllBytes(path);
			name = Path.GetFileNameWithoutExtension(path);
		}

		public byte[] bytes { get { return m_Bytes; } }
		// The bytes as UTF-8 text (a byte order mark is dropped).
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

		public override string ToString() { return text; }
	}
}
