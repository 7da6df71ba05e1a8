// Stand-in for NGUI's NGUITools: helpers on the object tree.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Instantiates the prefab as a child of parent, at the parent's origin with no rotation and unit
	/// scale, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
