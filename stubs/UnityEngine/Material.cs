// Stand-in for the Unity engine: UnityEngine.Material: keeps its shader, texture and values.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Set floats, texture offsets and scales are kept in dictionaries that CloneObject copies, so
	/// a copy's later changes stay its own; an unset offset reads zero.
	/// </summary>
	public class Material : Object
	{
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		public Shader shader;
		public Texture mainTexture;
		// The drawing order; 2000 is the engine's "Geometry" queue.
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = (object)shader != null ? shader.name : "";
		}

		internal override Object CloneObject()
		{
			Material copy = (Material)base.CloneObject();
			copy.m_Floats = new Dictionary<string, float>(m_Floats);
			copy.m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
			copy.m_Scales = new Dictionary<string, Vector2>(m_Scales);
			return copy;
		}

		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Scales[propertyName] = scale; }

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 offset;
			return m_Offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
		}
	}
}
