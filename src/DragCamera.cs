/*
 * Moves a camera by drag input and keeps it inside a rectangular world region (mMinX..mMaxX,
 * mMinY..mMaxY). Press switches between a widened bounds box while held and the base box on
 * release, where ConstrainToBounds springs the camera back inside. Drag moves the camera at once
 * and builds momentum. Update, on real time rather than scaled time, lets that momentum coast and
 * decay after release. The SpringPosition component is shared state: Press, Update and
 * ConstrainToBounds each enable or disable it.
 */
using UnityEngine;

public class DragCamera : IgnoreTimeScale
{
	Camera mCam;
	Transform mTrans;
	bool mPressed = false;
	Bounds mBounds;
	float mScroll = 0f;
	bool mDragStarted = false;

	public Vector2 scale = Vector2.one;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;

	/// <summary>
	/// 边界大小
	/// </summary>
	public float mMaxX = 25f;
	public float mMinX = -25f;
	public float mMaxY = 70f;
	public float mMinY = 30f;

	/// <summary>
	/// Velocity carried after release, damped in Update.
	/// </summary>
	Vector2 mMomentum = Vector2.zero;
	/// <summary>
	/// Momentum from the last drag or coast, used to size the pressed margin.
	/// </summary>
	Vector3 mLastMomentum = Vector3.zero;

	public Vector2 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	void Awake ()
	{
		mCam = camera;
		mTrans = transform;

		this.mBounds.min = new Vector3(mMinX, mMinY, 0);
		mBounds.max = new Vector3(mMaxX, mMaxY, 0);
	}

	void CalcPressUpBound()
	{
		mBounds.min = new Vector3(mMinX, mMinY, 0);
		mBounds.max = new Vector3(mMaxX, mMaxY, 0);
	}

	/// <summary>
	/// Each side is pushed out by 10 plus 8 times the squared length of mLastMomentum. With
	/// mLastMomentum (1, 1) that is 10 + 2*8 = 26, so X runs from -51 to 51.
	/// </summary>
	void CalcPressDownBound()
	{
		mBounds.min = new Vector3(mMinX - 10f - mLastMomentum.sqrMagnitude * 8, mMinY - 10f - mLastMomentum.sqrMagnitude * 8, 0f);
		mBounds.max = new Vector3(mMaxX + 10f + mLastMomentum.sqrMagnitude * 8, mMaxY + 10f + mLastMomentum.sqrMagnitude * 8, 0f);
	}

	/// <summary>
	/// Converts the camera's viewport corners to world space and returns the offset that,
	/// subtracted from the position, brings that view rectangle inside mBounds. A zero result means
	/// it is already inside.
	/// </summary>
	Vector3 CalculateConstrainOffset ()
	{
		Vector3 vector = new Vector3(mCam.rect.xMin * Screen.width, mCam.rect.yMin * Screen.height, 0f);
		Vector3 vector2 = new Vector3(mCam.rect.xMax * Screen.width, mCam.rect.yMax * Screen.height, 0f);
		vector = mCam.ScreenToWorldPoint(vector);
		vector2 = mCam.ScreenToWorldPoint(vector2);
		Vector2 min = new Vector2(mBounds.min.x, mBounds.min.y);
		Vector2 max = new Vector2(mBounds.max.x, mBounds.max.y);
		return NGUIMath.ConstrainRect(min, max, (Vector2)vector, (Vector2)vector2);
	}

	/// <summary>
	/// Returns true only when a correction was needed. With immediate true it snaps; otherwise it
	/// starts a SpringPosition toward the corrected spot.
	/// </summary>
	public bool ConstrainToBounds (bool immediate)
	{
		if (mTrans != null)
		{
			Vector3 vector = CalculateConstrainOffset();

			if (vector.magnitude > 0f)
			{
				if (immediate)
				{
					mTrans.position -= vector;
				}
				else
				{
					SpringPosition sp = SpringPosition.Begin(gameObject, mTrans.position - vector, 13f);
					sp.ignoreTimeScale = true;
					sp.worldSpace = true;
				}

				return true;
			}
		}
		return false;
	}

	public void Press (bool isPressed)
	{
		if (isPressed)
		{
			mDragStarted = false;
		}


		mPressed = isPressed;

		if (isPressed)
		{
			// Runs before mLastMomentum is cleared, so the margin uses the momentum left by the
			// previous gesture.
			CalcPressDownBound();

			mMomentum = Vector2.zero;
			mScroll = 0f;
			mLastMomentum = mMomentum;
			// Stops any running spring-back so it does not fight the new drag.
			SpringPosition component = GetComponent<SpringPosition>();

			if (component != null)
			{
				component.enabled = false;
			}
		}
		else
		{
			CalcPressUpBound();

			ConstrainToBounds(false);
		}
	}

	public void Drag (Vector2 delta)
	{
		// When smoothDragStart is set, the first Drag after each press is dropped to avoid a jump.
		if(smoothDragStart && !mDragStarted)
		{
			mDragStarted = true;
			return;
		}
		// The sign flips, so the camera moves against the pointer.
		Vector2 deltaVec = Vector2.Scale(delta, -scale);;
		mTrans.localPosition += (Vector3)deltaVec;

		// Lerp at 0.67 adds 0.67 * 0.01 * momentumAmount of the step. With the default 35 and
		// delta (10, 0), momentum goes from zero to (-2.345, 0).
		mMomentum = Vector2.Lerp(mMomentum, mMomentum + deltaVec * (0.01f* momentumAmount), 0.67f);
		mLastMomentum = mMomentum;

		// Hitting the widened bounds clears momentum, so nothing coasts past the edge.
		if (ConstrainToBounds(true))
		{
			mMomentum = Vector2.zero;
			mScroll = 0f;
		}
	}

	void Update ()
	{
		float delta = UpdateRealTimeDelta();

		if (mPressed)
		{
			SpringPosition component = GetComponent<SpringPosition>();
			if (component != null)
			{
				component.enabled = false;
			}
			mScroll = 0f;
		}
		else
		{
			// Any scroll input is added to momentum and then springs back toward zero.
			mMomentum += scale * (mScroll * 20f);
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

			if (mMomentum.magnitude > 0.01f)
			{
				mTrans.localPosition += (Vector3)NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
				// While coasting inside bounds, any spring is turned off. When the camera leaves
				// bounds, a new spring pulls it back.
				if(!ConstrainToBounds(false))
				{
					SpringPosition component = GetComponent<SpringPosition>();
					if (component != null)
					{
						component.enabled = false;
					}
				}
				
				return;
			}
			mScroll = 0f;
			mLastMomentum = mMomentum;
		}

		// Keeps decaying momentum below the coasting threshold.
		NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
	}
}
