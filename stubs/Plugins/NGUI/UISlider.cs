// Stand-in for NGUI's UISlider: a bar with a value from 0 to 1. It keeps sliderValue (clamped),
// scales its foreground along x to the value and puts the thumb, if any, at the foreground's end.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// The bar that grows with the value (optional).
	/// </summary>
	public Transform foreground;

	/// <summary>
	/// The object placed at the end of the filled part (optional).
	/// </summary>
	public Transform thumb;

	[SerializeField]
	float rawValue = 1f;

	Vector3 mFullSize = Vector3.zero;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			rawValue = Mathf.Clamp01(value);
			UpdateBar();
		}
	}

	void UpdateBar()
	{
		if (foreground == null)
		{
			return;
		}
		if (mFullSize == Vector3.zero)
		{
			mFullSize = foreground.localScale;
		}
		Vector3 scale = mFullSize;
		scale.x = mFullSize.x * rawValue;
		foreground.localScale = scale;
		if (thumb != null)
		{
			Vector3 pos = foreground.localPosition;
			pos.x += scale.x;
			thumb.position = foreground.parent != null ? foreground.parent.TransformPoint(pos) : pos;
		}
	}
}
