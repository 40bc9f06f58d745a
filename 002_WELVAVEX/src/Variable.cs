using System.Text;
using UnityEngine;

/// <summary>
/// Small value builders used across the UI: joined strings, colours from 0-255 or 0-1 channels,
/// NGUI colour tags and vectors.
/// </summary>
public static class Variable
{
	/// <summary>
	/// Goods categories looked up by VipInfoPanel (one VIP goods row per grade, sorted by grade).
	/// </summary>
	public enum GOODS_TYPE
	{
		VIP = CATEGORY_TYPE.VIP_SPECIAL_SHOP,
	}

	public static string GetString(params string[] arrStrings)
	{
		StringBuilder kBuilder = new StringBuilder();
		if (arrStrings != null)
		{
			foreach (string strPiece in arrStrings)
				kBuilder.Append(strPiece);
		}
		return kBuilder.ToString();
	}

	/// <summary>
	/// Channels given as whole numbers are 0-255 values, e.g. (255, 128, 0) is orange.
	/// </summary>
	public static Color GetColor(int r, int g, int b)
	{
		return GetColor(r, g, b, 255);
	}

	public static Color GetColor(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static Color GetColor(float r, float g, float b)
	{
		return new Color(r, g, b, 1f);
	}

	public static Color GetColor(float r, float g, float b, float a)
	{
		return new Color(r, g, b, a);
	}

	/// <summary>
	/// NGUI inline colour tag, e.g. red gives "[FF0000]".
	/// </summary>
	public static string GetColorString(Color kColor)
	{
		return string.Format("[{0:X2}{1:X2}{2:X2}]", ToByte(kColor.r), ToByte(kColor.g), ToByte(kColor.b));
	}

	private static int ToByte(float fChannel)
	{
		return System.Math.Min(255, System.Math.Max(0, Mathf.RoundToInt(fChannel * 255f)));
	}

	public static Vector2 GetVector2(float x, float y)
	{
		return new Vector2(x, y);
	}

	public static Vector3 GetVector3(float x, float y, float z)
	{
		return new Vector3(x, y, z);
	}
}
