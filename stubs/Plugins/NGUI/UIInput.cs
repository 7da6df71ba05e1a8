// Stand-in for NGUI's UIInput: a text field. It keeps the typed text; with isPassword set, text
// answers asterisks and PasswordText the real text. Its label, if any, shows the text or defaultText.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The label that shows the field (optional).
	/// </summary>
	public UILabel label;

	public bool isPassword = false;

	/// <summary>
	/// Shown by the label while the field is empty.
	/// </summary>
	public string defaultText = "";

	string mText = "";

	public string text
	{
		get { return isPassword ? new string('*', mText.Length) : mText; }
		set
		{
			mText = (value != null) ? value : "";
			if (label != null)
			{
				label.text = string.IsNullOrEmpty(mText) ? defaultText : (isPassword ? new string('*', mText.Length) : mText);
			}
		}
	}

	/// <summary>
	/// The text as typed, also for a password field.
	/// </summary>
	public string PasswordText { get { return mText; } }
}
