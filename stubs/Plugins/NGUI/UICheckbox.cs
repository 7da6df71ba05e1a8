// Stand-in for NGUI's UICheckbox: a toggle. It keeps isChecked, shows its check sprite when checked,
// flips on a click (the OnClick message) and reports each change to onStateChange. After a click it
// also calls ButtonComplete, the game's button handler (ButtonScript, args, param1, param2), given the
// object's ButtonScript.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	/// <summary>
	/// The sprite shown while checked (optional).
	/// </summary>
	public UISprite checkSprite;

	public bool startsChecked = true;

	public OnStateChange onStateChange;

	/// <summary>
	/// The game's handler for a finished click, of the game's OnTouchButtonHandler form; that type
	/// belongs to the game's own scripts, so it is kept as a plain Delegate.
	/// </summary>
	public System.Delegate ButtonComplete;

	bool mChecked = true;
	bool mStarted = false;

	void Awake()
	{
		// A clone (a list's cell) starts unstarted, as in NGUI, where mStarted is not serialized.
		mStarted = false;
		mChecked = startsChecked;
	}

	void Start()
	{
		if (checkSprite != null)
		{
			checkSprite.alpha = startsChecked ? 1f : 0f;
		}
		// The starting state is applied as a change, so onStateChange hears it once.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
			if (ButtonComplete != null)
			{
				Component script = null;
				foreach (Component c in GetComponents<Component>())
				{
					if (c.GetType().Name == "ButtonScript")
					{
						script = c;
						break;
					}
				}
				ButtonComplete.DynamicInvoke(script, null, null, null);
			}
		}
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			// Before Start the value only becomes the starting state.
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null)
			{
				checkSprite.alpha = state ? 1f : 0f;
			}
			return;
		}
		if (mChecked == state)
		{
			return;
		}
		mChecked = state;
		if (checkSprite != null)
		{
			checkSprite.alpha = state ? 1f : 0f;
		}
		if (onStateChange != null)
		{
			onStateChange(state);
		}
	}
}
