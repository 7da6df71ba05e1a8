// Stand-in for NGUI's UIDraggablePanel (with the game's additions: settable bounds, MoveTo,
// SetDragPanelPos, movingHandler). It scrolls its clipped UIPanel over its content: moving the
// panel's transform by d moves its clip range by -d, so the content moves under a fixed window.
// Drags arrive as Press/Drag calls from UIDragPanelContents; each move raises movingHandler with the
// game's CustomEventArgs carrying the move as a Vector3.
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : IgnoreTimeScale
{
	/// <summary>
	/// Drag scale per axis: 0 locks the axis.
	/// </summary>
	public Vector3 scale = Vector3.one;

	public bool restrictWithinPanel = true;

	/// <summary>
	/// Where ResetPosition puts the content, as a drag amount (0 = top/left).
	/// </summary>
	public Vector2 relativePositionOnReset = Vector2.zero;

	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;

	/// <summary>
	/// When set, bounds are what the game assigned rather than the widgets' bounds.
	/// </summary>
	public bool customizeBounds = false;

	/// <summary>
	/// Raised after every move of the content, with a CustomEventArgs whose body is the move (Vector3).
	/// </summary>
	public event EventHandler movingHandler;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculatedBounds = false;
	bool mPressed = false;

	// A timed move (MoveTo) or a spring back into bounds, run in Update.
	bool mMoving = false;
	bool mSpring = false;
	Vector3 mMoveFrom;
	Vector3 mMoveTo;
	float mMoveTime;
	float mMoveElapsed;

	static Type sCustomEventArgs;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>
	/// Bounds of the content in the panel's local space.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!customizeBounds && !mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
		set
		{
			mBounds = value;
			mCalculatedBounds = true;
		}
	}

	void Awake()
	{
		mPanel = GetComponent<UIPanel>();
	}

	/// <summary>
	/// Moves the content by `relative` (panel local units), the clip range the other way.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
		RaiseMoving(relative);
	}

	/// <summary>
	/// Puts the panel at once at the given local position.
	/// </summary>
	public void SetDragPanelPos(Vector3 localPos)
	{
		mMoving = false;
		MoveRelative(localPos - transform.localPosition);
	}

	/// <summary>
	/// Moves the panel to the given local position over `time` seconds.
	/// </summary>
	public void MoveTo(float time, Vector3 localPos)
	{
		if (time <= 0f)
		{
			SetDragPanelPos(localPos);
			return;
		}
		mMoving = true;
		mSpring = false;
		mMoveFrom = transform.localPosition;
		mMoveTo = localPos;
		mMoveTime = time;
		mMoveElapsed = 0f;
	}

	/// <summary>
	/// Brings the content back inside the clip range: at once, or springing there over a few frames.
	/// Answers whether it had to move.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		Vector2 constraint = NGUIMath.ConstrainRect(
			new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y),
			new Vector2(cr.x - hx, cr.y - hy), new Vector2(cr.x + hx, cr.y + hy));
		Vector3 offset = new Vector3(constraint.x, constraint.y, 0f);
		if (offset.magnitude <= 0.001f)
		{
			return false;
		}
		if (instant)
		{
			mMoving = false;
			MoveRelative(offset);
		}
		else
		{
			mMoving = true;
			mSpring = true;
			mMoveTo = transform.localPosition + offset;
		}
		return true;
	}

	/// <summary>
	/// Sets the scroll bars from where the clip range lies within the bounds.
	/// </summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null)
		{
			return;
		}
		if (horizontalScrollBar == null && verticalScrollBar == null)
		{
			return;
		}
		if (recalculateBounds)
		{
			mCalculatedBounds = false;
		}
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		if (horizontalScrollBar != null && b.max.x > b.min.x)
		{
			float extents = cr.z * 0.5f;
			float min = cr.x - extents - b.min.x;
			float max = b.max.x - extents - cr.x;
			SetBar(horizontalScrollBar, min, max, b.max.x - b.min.x, false);
		}
		if (verticalScrollBar != null && b.max.y > b.min.y)
		{
			float extents = cr.w * 0.5f;
			float min = cr.y - extents - b.min.y;
			float max = b.max.y - extents - cr.y;
			SetBar(verticalScrollBar, min, max, b.max.y - b.min.y, true);
		}
	}

	static void SetBar(UIScrollBar bar, float min, float max, float contentSize, bool inverted)
	{
		min = Mathf.Clamp01(min / contentSize);
		max = Mathf.Clamp01(max / contentSize);
		float sum = min + max;
		bar.barSize = 1f - sum;
		float value = (sum > 0.001f) ? min / sum : 0f;
		bar.scrollValue = inverted ? 1f - value : value;
	}

	/// <summary>
	/// Scrolls to a drag amount: x from 0 (left) to 1 (right), y from 0 (top) to 1 (bottom).
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		mMoving = false;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y)
		{
			return;
		}
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (scale.x != 0f) pos.x += cr.x - ox;
			if (scale.y != 0f) pos.y += cr.y - oy;
			transform.localPosition = pos;
		}
		cr.x = ox;
		cr.y = oy;
		panel.clipRange = cr;
		if (updateScrollbars)
		{
			UpdateScrollbars(false);
		}
	}

	/// <summary>
	/// Recalculates the bounds and scrolls back to relativePositionOnReset.
	/// </summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	/// <summary>
	/// Start (true) or end (false) of a drag; on release the content springs back inside the panel.
	/// </summary>
	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			mMoving = false;
			mCalculatedBounds = false;
		}
		else if (restrictWithinPanel)
		{
			RestrictWithinBounds(false);
		}
	}

	/// <summary>
	/// Moves the content by a drag delta in screen pixels (one UI unit each), per axis times scale.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed)
		{
			return;
		}
		Vector3 offset = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
		if (offset != Vector3.zero)
		{
			MoveRelative(offset);
		}
	}

	void LateUpdate()
	{
		if (!mMoving)
		{
			return;
		}
		float delta = UpdateRealTimeDelta();
		Vector3 pos = transform.localPosition;
		Vector3 next;
		if (mSpring)
		{
			next = NGUIMath.SpringLerp(pos, mMoveTo, 13f, delta);
			if ((mMoveTo - next).magnitude < 0.01f)
			{
				next = mMoveTo;
				mMoving = false;
			}
		}
		else
		{
			mMoveElapsed += delta;
			float f = Mathf.Clamp01(mMoveElapsed / mMoveTime);
			next = Vector3.Lerp(mMoveFrom, mMoveTo, f);
			if (f >= 1f)
			{
				mMoving = false;
			}
		}
		if (next != pos)
		{
			MoveRelative(next - pos);
		}
		if (!mMoving)
		{
			// Lands exactly on the target despite rounding in the steps.
			transform.localPosition = mMoveTo;
		}
	}

	void RaiseMoving(Vector3 relative)
	{
		if (movingHandler == null)
		{
			return;
		}
		// CustomEventArgs belongs to the game's own scripts, which this assembly cannot name, so it is
		// found by name when the handler first needs it.
		if (sCustomEventArgs == null)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				sCustomEventArgs = a.GetType("CustomEventArgs");
				if (sCustomEventArgs != null)
				{
					break;
				}
			}
		}
		EventArgs e = (sCustomEventArgs != null) ? (EventArgs)Activator.CreateInstance(sCustomEventArgs, (object)relative) : EventArgs.Empty;
		movingHandler(this, e);
	}
}
