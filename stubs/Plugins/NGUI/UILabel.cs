// Stand-in for NGUI's UILabel: a text widget. It keeps its text, font, effect and line settings;
// its relativeSize is the printed size of the text (wrapped at lineWidth when that is set).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	[SerializeField]
	UIFont mFont;
	[SerializeField]
	string mText = "";
	[SerializeField]
	int mMaxLineWidth = 0;
	[SerializeField]
	int mMaxLineHeight = 0;
	[SerializeField]
	int mMaxLineCount = 0;
	[SerializeField]
	bool mPassword = false;
	[SerializeField]
	Effect mEffectStyle = Effect.None;
	[SerializeField]
	UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public string text
	{
		get { return mText; }
		set { mText = (value != null) ? value : ""; }
	}

	/// <summary>
	/// Width at which the text wraps, in pixels; 0 means no wrapping.
	/// </summary>
	public int lineWidth
	{
		get { return mMaxLineWidth; }
		set { mMaxLineWidth = value; }
	}

	/// <summary>
	/// Height the text may take, in pixels; 0 means no limit.
	/// </summary>
	public int lineHeight
	{
		get { return mMaxLineHeight; }
		set { mMaxLineHeight = value; }
	}

	/// <summary>
	/// Most lines shown; 0 means no limit.
	/// </summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}

	/// <summary>
	/// When set the label shows its text as asterisks.
	/// </summary>
	public bool password
	{
		get { return mPassword; }
		set { mPassword = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public UIFont.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set { mSymbols = value; }
	}

	/// <summary>
	/// The text as shown: asterisks for a password label.
	/// </summary>
	public string processedText
	{
		get { return mPassword ? new string('*', mText.Length) : mText; }
	}

	public override Vector2 relativeSize
	{
		get
		{
			Vector2 size = UIFont.Measure(processedText, true);
			float fontSize = Mathf.Max(1f, transform.localScale.x);
			if (mMaxLineWidth > 0 && size.x * fontSize > mMaxLineWidth)
			{
				float widthInFont = mMaxLineWidth / fontSize;
				int lines = 0;
				foreach (string line in processedText.Split('\n'))
				{
					float w = UIFont.Measure(line, true).x;
					lines += Mathf.Max(1, Mathf.CeilToInt(w / widthInFont));
				}
				size = new Vector2(widthInFont, lines);
			}
			if (mMaxLineCount > 0 && size.y > mMaxLineCount)
			{
				size.y = mMaxLineCount;
			}
			return new Vector2(Mathf.Max(size.x, 0.001f), Mathf.Max(size.y, 1f));
		}
	}
}
