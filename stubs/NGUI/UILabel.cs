// Stands in for the NGUI UI kit: UILabel, UIFont and BMFont (text kept as state, measured with fixed advances).
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	// Space added between characters (x) and lines (y), in pixels.
	public Vector2 m_Gap = Vector2.zero;

	const string DEFAULT_FONT = "font";

	string mText = "";
	UIFont mFont;
	int mLineWidth;
	Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value == null ? "" : value; }
	}

	// Fonts are placeholders, so a prefab's label has a shared blank font.
	public UIFont font
	{
		get
		{
			if (mFont == null) mFont = Resources.Load<UIFont>(DEFAULT_FONT);
			return mFont;
		}
	}

	// Wrapping width in pixels; 0 does not wrap.
	public int lineWidth
	{
		get { return mLineWidth; }
		set { mLineWidth = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	// The printed text's size in units of the font's size (the transform's scale).
	public override Vector2 relativeSize
	{
		get
		{
			UIFont f = font;
			float scale = transform.localScale.x;
			string printed = mLineWidth > 0 && scale != 0f
				? f.WrapText(mText, mLineWidth / scale, 0, true, UIFont.SymbolStyle.None, m_Gap)
				: mText;
			float width = 0f;
			string[] lines = printed.Split('\n');
			foreach (string line in lines)
				width = Mathf.Max(width, f.MeasureLine(line, true, m_Gap));
			float size = f.bmFont.charSize;
			return new Vector2(width, lines.Length * (size + m_Gap.y) / size);
		}
	}
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
	}

	BMFont mFont = new BMFont();

	public BMFont bmFont { get { return mFont; } }

	// Breaks text into lines no wider than maxWidth (in units of the font's size); maxLineCount 0 is unlimited.
	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle, Vector2 gap)
	{
		if (string.IsNullOrEmpty(text)) return "";
		StringBuilder sb = new StringBuilder();
		int lines = 1;
		float w = 0f, wSinceSpace = 0f;
		int spaceAt = -1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				if (lines == maxLineCount) break;
				sb.Append(c);
				lines++;
				w = 0f;
				spaceAt = -1;
				continue;
			}
			int code = encoding ? CodeLength(text, i) : 0;
			if (code > 0)
			{
				sb.Append(text, i, code);
				i += code - 1;
				continue;
			}
			float adv = Advance(c, gap);
			if (maxWidth > 0f && w > 0f && w + adv > maxWidth)
			{
				if (lines == maxLineCount) break;
				lines++;
				if (c == ' ')
				{
					sb.Append('\n');
					w = 0f;
					spaceAt = -1;
					continue;
				}
				if (spaceAt >= 0 && !IsWide(c))
				{
					sb[spaceAt] = '\n';
					w = wSinceSpace;
				}
				else
				{
					sb.Append('\n');
					w = 0f;
				}
				spaceAt = -1;
			}
			sb.Append(c);
			w += adv;
			if (c == ' ')
			{
				spaceAt = sb.Length - 1;
				wSinceSpace = 0f;
			}
			else wSinceSpace += adv;
		}
		return sb.ToString();
	}

	internal float MeasureLine(string line, bool encoding, Vector2 gap)
	{
		float w = 0f;
		for (int i = 0; i < line.Length; i++)
		{
			int code = encoding ? CodeLength(line, i) : 0;
			if (code > 0)
			{
				i += code - 1;
				continue;
			}
			w += Advance(line[i], gap);
		}
		return w;
	}

	// Blank glyphs: a full square for wide (CJK) characters, half of one for the rest.
	static bool IsWide(char c) { return c >= '\u2E80'; }

	float Advance(char c, Vector2 gap)
	{
		return (IsWide(c) ? 1f : 0.5f) + gap.x / mFont.charSize;
	}

	// Length of a colour code ([rrggbb] or [-]) starting at i, 0 when there is none.
	static int CodeLength(string s, int i)
	{
		if (s[i] != '[') return 0;
		if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') return 3;
		if (i + 7 < s.Length && s[i + 7] == ']')
		{
			for (int k = 1; k <= 6; k++)
				if (!System.Uri.IsHexDigit(s[i + k])) return 0;
			return 8;
		}
		return 0;
	}
}

public class BMFont
{
	// A blank font's glyph size in pixels.
	public int charSize { get { return 24; } }
}
