// Stand-in for NGUI's UIPanel: the container that groups widgets and clips them to a rectangle.
// It keeps its clipping kind and clip range (x, y = centre, z, w = size, in the panel's local space).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField]
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField]
	Vector4 mClipRange = Vector4.zero;

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}
}
