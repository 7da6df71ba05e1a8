// Stand-in for NGUI's UIFont: measures printed text. With no glyph data, each character of the wide
// (CJK) ranges counts one font size wide and every other character half that; lines are one font size tall.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		Uncolored,
	}

	/// <summary>
	/// Printed size of the text in units of the font size. With `encoding`, [RRGGBB] and [-] colour
	/// codes take no room.
	/// </summary>
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text, encoding);
	}

	internal static Vector2 Measure(string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Vector2.zero;
		}
		float widest = 0f;
		float line = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\n')
			{
				widest = Mathf.Max(widest, line);
				line = 0f;
				++lines;
				continue;
			}
			if (encoding && c == '[')
			{
				int skip = ColorCodeLength(text, i);
				if (skip > 0)
				{
					i += skip - 1;
					continue;
				}
			}
			line += CharWidth(c);
		}
		widest = Mathf.Max(widest, line);
		return new Vector2(widest, lines);
	}

	internal static float CharWidth(char c)
	{
		return (c >= 0x2E80) ? 1f : 0.5f;
	}

	/// <summary>
	/// Length of a colour code ([-] or [RRGGBB]) starting at index, or 0.
	/// </summary>
	internal static int ColorCodeLength(string text, int index)
	{
		if (index + 2 < text.Length && text[index + 1] == '-' && text[index + 2] == ']')
		{
			return 3;
		}
		if (index + 7 < text.Length && text[index + 7] == ']')
		{
			for (int k = 1; k <= 6; ++k)
			{
				if (!System.Uri.IsHexDigit(text[index + k]))
				{
					return 0;
				}
			}
			return 8;
		}
		return 0;
	}
}
