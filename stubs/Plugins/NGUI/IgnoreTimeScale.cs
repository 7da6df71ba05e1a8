// Stand-in for NGUI's IgnoreTimeScale: a MonoBehaviour base that measures frame time on the real clock
// (Time.realtimeSinceStartup), so its subclasses keep moving while the game's time scale is 0.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart;
	float mTimeDelta;
	float mActual;
	bool mTimeStarted;

	protected virtual void OnEnable()
	{
		mTimeStarted = true;
		mTimeDelta = 0f;
		mTimeStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Measures the real time since the previous call, in whole milliseconds and at most one second.
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		if (mTimeStarted)
		{
			mActual += Mathf.Max(0f, now - mTimeStart);
			mTimeDelta = 0.001f * Mathf.Round(mActual * 1000f);
			mActual -= mTimeDelta;
			if (mTimeDelta > 1f)
			{
				mTimeDelta = 1f;
			}
			mTimeStart = now;
		}
		else
		{
			mTimeStarted = true;
			mTimeStart = now;
			mTimeDelta = 0f;
		}
		return mTimeDelta;
	}
}
