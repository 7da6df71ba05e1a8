// Stand-in for NGUI's UIScrollBar: a bar showing how far a draggable panel is scrolled. It keeps its
// value (0 to 1) and bar size (visible part, 0 to 1), and its alpha fades both sprites.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public UISprite foreground;

	[SerializeField]
	float mScroll = 0f;
	[SerializeField]
	float mSize = 1f;

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float alpha
	{
		get
		{
			if (foreground != null) return foreground.alpha;
			if (background != null) return background.alpha;
			return 0f;
		}
		set
		{
			if (foreground != null) foreground.alpha = Mathf.Clamp01(value);
			if (background != null) background.alpha = Mathf.Clamp01(value);
		}
	}
}
