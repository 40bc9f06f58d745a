// Stand-in for NGUI's NGUIText: recognises the inline markup of label text ([rrggbb] and
// [rrggbbaa] colours, [-], [b] [i] [u] [s] [c] [sub] [sup] and their closing forms, [url=...]).
using System.Text;

public static class NGUIText
{
	static readonly string[] kStyleTags = { "-", "b", "i", "u", "s", "c", "sub", "sup", "/b", "/i", "/u", "/s", "/c", "/sub", "/sup", "/url" };

	// At a '[' that opens a tag, moves index past the tag and answers true; otherwise leaves
	// index unchanged and answers false.
	public static bool ParseSymbol(string text, ref int index)
	{
		if (text == null || index < 0 || index >= text.Length || text[index] != '[')
		{
			return false;
		}
		int iClose = text.IndexOf(']', index + 1);
		if (iClose < 0)
		{
			return false;
		}
		string strTag = text.Substring(index + 1, iClose - index - 1);
		bool bTag = System.Array.IndexOf(kStyleTags, strTag) >= 0 || strTag.StartsWith("url=")
			|| ((strTag.Length == 6 || strTag.Length == 8) && IsHex(strTag));
		if (bTag)
		{
			index = iClose + 1;
		}
		return bTag;
	}

	static bool IsHex(string str)
	{
		foreach (char c in str)
		{
			if (!System.Uri.IsHexDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	// The text as printed, without its markup.
	internal static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0)
		{
			return text ?? "";
		}
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length;)
		{
			if (ParseSymbol(text, ref i))
			{
				continue;
			}
			sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}
}
