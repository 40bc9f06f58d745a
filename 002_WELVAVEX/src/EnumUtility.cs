using System;
using System.Collections.Generic;

/// <summary>
/// 枚舉類型的應用
/// </summary>
public class EnumUtility
{
    /// <summary>
    /// 通過名稱獲取枚舉類型（泛型）
    /// </summary>
    /// <param name="strTypeName"></param>
    /// <returns></returns>
	public static T GetEnumTypeByName<T>(string strTypeName)
    {
        // Parsing is case-insensitive. An unknown name throws ArgumentException, and a numeric
        // string parses to that value even when no member has it.
        return (T)Enum.Parse(typeof(T), strTypeName, true);
    }

    /// <summary>
    /// 通過類型獲取名稱
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="enValue"></param>
    /// <returns></returns>
    public static string GetEnumNameByType<T>(T enValue)
    {
		return Enum.GetName(typeof(T), enValue);
    }

    /// <summary>
    /// 獲取名稱的Array陣列
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
	public static string[] GetEnumNamesToArray<T>()
    {
        List <string> lnames = new List<string>();
		// Enum.GetValues returns members sorted by underlying value, not by declaration order, so
		// every index in this class follows that sort.
		Array arr = Enum.GetValues(typeof(T));
        for (int i = 0; i < arr.Length; i++)
        {
            lnames.Add(arr.GetValue(i).ToString());
        }
        return lnames.ToArray();
    }

	/// <summary>
	/// 通過索引獲取名稱
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="iIndex"></param>
	/// <returns></returns>
	public static string GetEnumNameByIndex<T>(int iIndex)
	{
		Array arr = Enum.GetValues(typeof(T));
		// An out-of-range index returns null here, while GetEnumTypeByIndex throws
		// IndexOutOfRangeException.
		if (iIndex < 0 || iIndex >= arr.Length)
			return null;
		
		return arr.GetValue(iIndex).ToString();
	}
	
	/// <summary>
	/// 通過索引獲取類型
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="iIndex"></param>
	/// <returns></returns>
	public static T GetEnumTypeByIndex<T>(int iIndex)
	{
		return GetEnumTypeByName<T>(Enum.GetValues(typeof(T)).GetValue(iIndex).ToString());
	}

    /// <summary>
    /// 通過類型獲取名稱的Array陣列
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T[] GetEnumTypesToArray<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// 通過類型獲取Index
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="enValue"></param>
    /// <returns></returns>
    public static int GetEnumIndexByType<T>(object enValue)
    {
		Array arr = Enum.GetValues(typeof(T));
        for (int i = 0; i < arr.Length; i++)
        {
			// Matching is by member name text, so enValue may be the enum value or its exact name.
			// A null enValue throws, and no match gives -1.
			if (arr.GetValue(i).ToString() == enValue.ToString())
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 通過Name獲取Index
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="strValue"></param>
    /// <returns></returns>
    public static int GetEnumIndexByName<T>(string strValue)
    {
		Array arr = Enum.GetValues(typeof(T));
        for (int i = 0; i < arr.Length; i++)
        {
			// This match is case-sensitive, unlike GetEnumTypeByName.
			if (arr.GetValue(i).ToString() == strValue)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 獲取枚舉的數量
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static int GetEnumCount<T>()
    {
		return Enum.GetValues(typeof(T)).Length;
    }
}
