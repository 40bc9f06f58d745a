/*
 * On start, formats a template with two arguments through LDStringParser and logs the result. It
 * then searches an enum-valued dictionary for a target value and logs an index.
 */
using UnityEngine;
using TextInterpretor;

public class TestLoad : MonoBehaviour 
{
	public enum EnumTypes
	{
		enType_A = 0,
		enType_B = 10,
		enType_C = 12,
		enType_D = 15,
		enType_E = 30,
	}

	// Use this for initialization
	void Start () 
	{
		string assetListData = 
			"%s{Suffix:s1}% %s%개 획득 되%n%%n%었습니다.";
		string result = LDStringParser.Format(assetListData, "메달", 2);
		Debug.LogWarning(result);

		System.Collections.Generic.Dictionary< int, EnumTypes > dicEnumTypes = new System.Collections.Generic.Dictionary<int, EnumTypes>();
		EnumTypes enTargetType = EnumTypes.enType_D;
		int intIndex = 0;
		int intTypese = 0;
		// Compares each entry's enum value with enTargetType as integers. A matching key goes to
		// intTypese. intIndex keeps the last key visited, and that is the value logged.
		foreach (int item in dicEnumTypes.Keys)
		{
			intIndex = System.Convert.ToInt32(item);
			if(System.Convert.ToInt32(enTargetType) == System.Convert.ToInt32(dicEnumTypes[item]))
			{
				intTypese = intIndex;
				break;
			}
		}

		Debug.LogWarning(intIndex);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

}
