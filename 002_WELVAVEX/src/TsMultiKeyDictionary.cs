/*
 * Exercises a two-key dictionary. Start adds four string values under three major keys, reads each
 * back, then clears the dictionary and logs its major, minor and total counts.
 */
using UnityEngine;

public class TsMultiKeyDictionary : MonoBehaviour 
{
	public MultiKeyDictionary< string, int, string >	dicMultiKeyDic = new MultiKeyDictionary<string, int, string>();


	void Start () 
	{
		// MajorKey Set
		string[] strMajorKeys = new string[6] { "MajorKey_0", "MajorKey_1", "MajorKey_2", "MajorKey_3", "MajorKey_4", "MajorKey_5" };
		int[] iMinorKeys = new int[6] { 0, 1, 2, 3, 4, 5 };
		string[] strValues = new string[6] { "Value_0", "Value_1", "Value_2", "Value_3", "Value_4", "Value_5" };

		// Add Test
		dicMultiKeyDic.Add(strMajorKeys[0], iMinorKeys[0], strValues[0]);
		// With the add above, MajorKey_0 holds minor keys 0 and 1, while MajorKey_1 and MajorKey_2
		// get one each. Entries 4 and 5 of the arrays are not used.
		dicMultiKeyDic.Add(strMajorKeys[0], iMinorKeys[1], strValues[1]);
		dicMultiKeyDic.Add(strMajorKeys[1], iMinorKeys[2], strValues[2]);
		dicMultiKeyDic.Add(strMajorKeys[2], iMinorKeys[3], strValues[3]);

		// Contains Test
		string strTryGetValue = string.Empty;
		// Each lookup overwrites strTryGetValue, and its bool result is not checked.
		dicMultiKeyDic.TryGetValue(strMajorKeys[0], iMinorKeys[0], out strTryGetValue);
		Debug.LogWarning(strTryGetValue);
		dicMultiKeyDic.TryGetValue(strMajorKeys[0], iMinorKeys[1], out strTryGetValue);
		Debug.LogWarning(strTryGetValue);

		dicMultiKeyDic.TryGetValue(strMajorKeys[1], iMinorKeys[2], out strTryGetValue);
		Debug.LogWarning(strTryGetValue);
		dicMultiKeyDic.TryGetValue(strMajorKeys[2], iMinorKeys[3], out strTryGetValue);
		Debug.LogWarning(strTryGetValue);

		// Clear Test
		dicMultiKeyDic.Clear();
		Debug.LogWarning("MajorCount: " + dicMultiKeyDic.MajorKeyCount + " / MinorCount: " + dicMultiKeyDic.MinorKeyCount + " / TotalCount: " + dicMultiKeyDic.Count);
	}
	
	
	void Update () 
	{
	
	}
}
