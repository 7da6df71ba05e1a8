// Stand-in for the iTween plug-in: hashtable-driven tweens, each an iTween component on the target
// that waits "delay" seconds, runs for "time" seconds (default 1) on the game's Time, and at each end
// calls "oncomplete": an iTween.CompleteMethod, an iTween.CompleteObjMethod (given "oncompleteparams"),
// or a method name called on "oncompletetarget" (default: the tweened object). Supports MoveTo, ScaleTo,
// RotateTo, RotateAdd, ShakePosition, Stop and the camera fade (an overlay whose opacity is tweened).
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public delegate void CompleteMethod();
	public delegate void CompleteObjMethod(object param);

	/// <summary>
	/// Easing curves; easeOutExpo is the default.
	/// </summary>
	public enum EaseType
	{
		easeOutExpo,
		linear,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>
	/// The full-screen fade overlay made by CameraFadeAdd, or null.
	/// </summary>
	public static GameObject cameraFade;

	// Opacity of the fade overlay, 0 (clear) to 1 (black).
	static float sCameraFadeAlpha = 0f;

	string type;
	string method;
	Hashtable args;
	float time = 1f;
	float delay = 0f;
	bool isLocal = false;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;

	bool isRunning = false;
	bool reverse = false;
	float runningTime = 0f;
	Vector3 fromVector;
	Vector3 toVector;
	Vector3 appliedVector;
	float fromFloat;
	float toFloat;

	#region public calls
	/// <summary>
	/// Builds the argument table from name/value pairs; an odd count is an error and answers null.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
		{
			hashTable[args[i]] = args[i + 1];
		}
		return hashTable;
	}

	/// <summary>
	/// Moves to "position" (Vector3 or Transform), local when "islocal".
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move", "to");
	}

	/// <summary>
	/// Scales to "scale" (Vector3 or Transform).
	/// </summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	/// <summary>
	/// Turns to the Euler angles "rotation" (Vector3 or Transform) the short way, local when "islocal".
	/// </summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "to");
	}

	/// <summary>
	/// Turns by the Euler angles "amount" about the object's own axes.
	/// </summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	/// <summary>
	/// Shakes the position by up to "amount" on each axis, dying down over the time, then puts it back.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "position");
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Stops every tween on the object where it stands.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween item in target.GetComponents<iTween>())
		{
			item.enabled = false;
			Destroy(item);
		}
	}

	/// <summary>
	/// Makes the fade overlay, clear at first; answers null when there is one already.
	/// </summary>
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade != null)
		{
			return null;
		}
		cameraFade = new GameObject("iTween Camera Fade");
		sCameraFadeAlpha = 0f;
		return cameraFade;
	}

	/// <summary>
	/// Fades the overlay to the opacity "amount".
	/// </summary>
	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade == null)
		{
			Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before atttempting to use camera fading.");
			return;
		}
		Launch(cameraFade, args, "camerafade", "to");
	}

	public static void CameraFadeTo(float amount, float time)
	{
		CameraFadeTo(Hash("amount", amount, "time", time));
	}

	/// <summary>
	/// Sets the overlay to the opacity `amount` and fades it back to clear.
	/// </summary>
	public static void CameraFadeFrom(float amount, float time)
	{
		if (cameraFade == null)
		{
			Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before atttempting to use camera fading.");
			return;
		}
		sCameraFadeAlpha = amount;
		Launch(cameraFade, Hash("amount", 0f, "time", time), "camerafade", "to");
	}

	/// <summary>
	/// Removes the fade overlay.
	/// </summary>
	public static void CameraFadeDestroy()
	{
		if (cameraFade != null)
		{
			Destroy(cameraFade);
			cameraFade = null;
		}
	}
	#endregion

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		if (target == null || args == null)
		{
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = args;
		if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("islocal")) tween.isLocal = (bool)args["islocal"];
		if (args.Contains("easetype")) tween.easeType = (EaseType)args["easetype"];
		if (args.Contains("looptype")) tween.loopType = (LoopType)args["looptype"];
	}

	void Update()
	{
		if (args == null)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (!isRunning)
		{
			delay -= dt;
			if (delay > 0f)
			{
				return;
			}
			TweenStart();
			dt = 0f;
		}
		runningTime += dt;
		float percentage = (time > 0f) ? Mathf.Clamp01(runningTime / time) : 1f;
		Apply(reverse ? 1f - percentage : percentage);
		if (percentage >= 1f)
		{
			TweenComplete();
		}
	}

	void TweenStart()
	{
		isRunning = true;
		// A newer tween of the same kind takes over from an older one on the same object.
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.isRunning && other.type == type && other.method == method)
			{
				other.isRunning = false;
				other.enabled = false;
				Destroy(other);
			}
		}
		Transform t = transform;
		switch (type)
		{
			case "move":
				fromVector = isLocal ? t.localPosition : t.position;
				toVector = ReadVector("position", fromVector, true);
				break;
			case "scale":
				fromVector = t.localScale;
				toVector = ReadVector("scale", fromVector, false);
				break;
			case "rotate":
				fromVector = isLocal ? t.localEulerAngles : t.eulerAngles;
				if (method == "add")
				{
					fromVector = Vector3.zero;
					appliedVector = Vector3.zero;
					toVector = ReadVector("amount", Vector3.zero, false);
				}
				else
				{
					toVector = ReadVector("rotation", fromVector, false);
				}
				break;
			case "shake":
				fromVector = isLocal ? t.localPosition : t.position;
				toVector = ReadVector("amount", Vector3.zero, false);
				break;
			case "camerafade":
				fromFloat = sCameraFadeAlpha;
				toFloat = args.Contains("amount") ? Convert.ToSingle(args["amount"]) : 0f;
				break;
		}
	}

	Vector3 ReadVector(string key, Vector3 fallback, bool position)
	{
		if (!args.Contains(key))
		{
			return fallback;
		}
		object value = args[key];
		if (value is Transform)
		{
			Transform other = (Transform)value;
			if (type == "scale")
			{
				return other.localScale;
			}
			if (position)
			{
				return isLocal ? other.localPosition : other.position;
			}
			return isLocal ? other.localEulerAngles : other.eulerAngles;
		}
		return (Vector3)value;
	}

	float Ease(float p)
	{
		if (p >= 1f)
		{
			return 1f;
		}
		if (easeType == EaseType.linear)
		{
			return p;
		}
		return -Mathf.Pow(2f, -10f * p) + 1f;
	}

	/// <summary>
	/// Angle from start towards end the short way round, in degrees.
	/// </summary>
	static float Clerp(float start, float end, float value)
	{
		float diff = (end - start) % 360f;
		if (diff > 180f) diff -= 360f;
		else if (diff < -180f) diff += 360f;
		return start + diff * value;
	}

	void Apply(float percentage)
	{
		float e = Ease(percentage);
		Transform t = transform;
		switch (type)
		{
			case "move":
			{
				Vector3 v = (percentage >= 1f) ? toVector : fromVector + (toVector - fromVector) * e;
				if (isLocal) t.localPosition = v; else t.position = v;
				break;
			}
			case "scale":
				t.localScale = (percentage >= 1f) ? toVector : fromVector + (toVector - fromVector) * e;
				break;
			case "rotate":
				if (method == "add")
				{
					Vector3 now = fromVector + (toVector - fromVector) * e;
					t.Rotate(now - appliedVector, Space.Self);
					appliedVector = now;
				}
				else
				{
					Vector3 v = new Vector3(
						Clerp(fromVector.x, toVector.x, e),
						Clerp(fromVector.y, toVector.y, e),
						Clerp(fromVector.z, toVector.z, e));
					if (isLocal) t.localEulerAngles = v; else t.eulerAngles = v;
				}
				break;
			case "shake":
			{
				float dying = 1f - percentage;
				Vector3 shake = new Vector3(
					UnityEngine.Random.Range(-toVector.x * dying, toVector.x * dying),
					UnityEngine.Random.Range(-toVector.y * dying, toVector.y * dying),
					UnityEngine.Random.Range(-toVector.z * dying, toVector.z * dying));
				if (isLocal) t.localPosition = fromVector + shake; else t.position = fromVector + shake;
				break;
			}
			case "camerafade":
				sCameraFadeAlpha = (percentage >= 1f) ? toFloat : Mathf.Lerp(fromFloat, toFloat, e);
				break;
		}
	}

	void TweenComplete()
	{
		switch (loopType)
		{
			case LoopType.none:
				isRunning = false;
				enabled = false;
				Destroy(this);
				break;
			case LoopType.loop:
				runningTime = 0f;
				if (type == "rotate" && method == "add")
				{
					appliedVector = fromVector;
				}
				Apply(0f);
				break;
			case LoopType.pingPong:
				runningTime = 0f;
				reverse = !reverse;
				break;
		}
		CallBack("oncomplete");
	}

	void CallBack(string callbackType)
	{
		if (!args.Contains(callbackType))
		{
			return;
		}
		object callback = args[callbackType];
		object param = args[callbackType + "params"];
		if (callback is CompleteMethod)
		{
			((CompleteMethod)callback)();
		}
		else if (callback is CompleteObjMethod)
		{
			((CompleteObjMethod)callback)(param);
		}
		else if (callback is string)
		{
			GameObject target = args[callbackType + "target"] as GameObject;
			if (target == null)
			{
				target = gameObject;
			}
			SendByName(target, (string)callback, param);
		}
	}

	/// <summary>
	/// Calls the named method, with param when it takes one, on every component of the target that has it.
	/// </summary>
	static void SendByName(GameObject target, string name, object param)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, flags | BindingFlags.DeclaredOnly);
				if (m == null)
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				m.Invoke(mb, ps.Length == 0 ? null : new object[] { param });
				break;
			}
		}
	}
}
