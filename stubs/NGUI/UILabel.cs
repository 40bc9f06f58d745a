// Stand-in for NGUI's UILabel: keeps the text and its style values; printedSize is a simple
// measurement (half the font size per narrow character, the full size per wide one, wrapped at
// the widget width unless the label resizes freely).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	public int spacingX;
	public int spacingY;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public Color effectColor = Color.black;
	public Effect effectStyle = Effect.None;
	public Vector2 effectDistance = Vector2.one;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public bool supportEncoding = true;
	// A Font in the engine; the engine stand-in has no Font type, and the game only copies it.
	public Object trueTypeFont;

	[SerializeField]
	string mText = "";
	[SerializeField]
	int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Vector2 printedSize
	{
		get
		{
			string strPlain = supportEncoding ? NGUIText.StripSymbols(mText) : mText;
			float fLimit = overflowMethod == Overflow.ResizeFreely ? float.MaxValue : width;
			float fMaxWidth = 0f;
			int iLines = 0;
			foreach (string strLine in strPlain.Split('\n'))
			{
				float fLine = 0f;
				iLines++;
				foreach (char c in strLine)
				{
					float fChar = (c < 0x1100 ? mFontSize * 0.5f : mFontSize) + spacingX;
					if (fLine > 0f && fLine + fChar > fLimit)
					{
						fMaxWidth = Mathf.Max(fMaxWidth, fLine);
						fLine = 0f;
						iLines++;
					}
					fLine += fChar;
				}
				fMaxWidth = Mathf.Max(fMaxWidth, fLine);
			}
			return new Vector2(fMaxWidth, iLines * (mFontSize + spacingY) - spacingY);
		}
	}

	public override int width
	{
		get { return overflowMethod == Overflow.ResizeFreely ? Mathf.RoundToInt(printedSize.x) : base.width; }
		set { base.width = value; }
	}

	public override int height
	{
		get { return overflowMethod == Overflow.ResizeFreely || overflowMethod == Overflow.ResizeHeight ? Mathf.RoundToInt(printedSize.y) : base.height; }
		set { base.height = value; }
	}
}
