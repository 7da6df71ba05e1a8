// Stand-in for NGUI's UIButton: marks an object as a button. It keeps whether it is enabled (also
// switching its collider, if it has one, as NGUI does) and the object its hover/press colours act on.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// The object whose colour the button changes; itself when not set.
	/// </summary>
	public GameObject tweenTarget;

	/// <summary>
	/// Whether a click on this button plays the click sound (read by the game's ButtonScript).
	/// </summary>
	public bool isPlayAudio = true;

	bool mEnabled = true;

	void Awake()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return (col != null) ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
		}
	}
}
