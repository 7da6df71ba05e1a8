// Stand-in for NGUI's UIWidget: the base of every drawn UI element. It keeps its colour, alpha and
// depth; its pivot is its centre; its size is its transform's local scale (as in NGUI 2.x) times relativeSize.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField]
	protected Color mColor = Color.white;
	[SerializeField]
	protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// Size in units of the local scale: (1, 1) for a sprite; labels answer their printed size.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }
}
