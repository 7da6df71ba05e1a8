// Stand-in for NGUI's SpringPosition: springs the object's position (local, or world with worldSpace)
// towards a target, then disables itself.
using UnityEngine;

public class SpringPosition : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;

	float mThreshold = 0f;

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		Transform t = transform;
		Vector3 pos = worldSpace ? t.position : t.localPosition;
		if (mThreshold == 0f)
		{
			mThreshold = (target - pos).magnitude * 0.001f;
		}
		pos = NGUIMath.SpringLerp(pos, target, strength, delta);
		bool done = mThreshold >= (target - pos).magnitude;
		if (done)
		{
			pos = target;
		}
		if (worldSpace)
		{
			t.position = pos;
		}
		else
		{
			t.localPosition = pos;
		}
		if (done)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Springs the object towards pos (local unless worldSpace is set) with the given strength.
	/// </summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
