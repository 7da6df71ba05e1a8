// Stand-in for the Unity engine: UnityEngine.LayerMask. The engine's built-in layers keep their numbers; the
// project's own layers (set in its editor settings, not carried here) get 8, 9, ... in the order first asked.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int s_NextLayer = 8;

		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!s_Layers.TryGetValue(layerName, out layer))
			{
				if (s_NextLayer > 31)
					return -1;
				s_Layers[layerName] = layer = s_NextLayer++;
			}
			return layer;
		}
	}
}
