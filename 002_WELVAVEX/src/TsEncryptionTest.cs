/*
 * Round-trips a DataContent through a file. Start builds six content units and writes them with
 * EncryptionUtility under Application.dataPath. It then reads the file back into a new object and
 * logs each unit's name, hash and size.
 */
using UnityEngine;

public class TsEncryptionTest : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		DataContent kData = new DataContent();

		// Add Contents
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_A", "Table_Hash_A", 15), false);
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_B", "Table_Hash_B", 16), false);
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_C", "Table_Hash_C", 17), false);
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_D", "Table_Hash_D", 18), false);
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_E", "Table_Hash_E", 19), false);
		kData.AddContentUnit(new DataContent.ContentsUnit("Table_F", "Table_Hash_F", 20), false);

		EncryptionUtility.WriteObjectToFile(kData, Application.dataPath + "/WriteFile.ddf");

		// Reads the path just written. A null result is logged as a failed load and nothing is
		// iterated.
		DataContent kFileData = EncryptionUtility.LoadObjectFromFile<DataContent>(Application.dataPath + "/WriteFile.ddf");
		if (kFileData != null)
		{
			DataContent.ContentsUnit[] kUnits = kFileData.GetContentUnitsToArray();
			foreach (DataContent.ContentsUnit kUnit in kUnits)
			{
				Debug.LogWarning("ContensUnit::Name: " + kUnit.strName + " / Hash: " + kUnit.strHash + " / Size: " + kUnit.iSize);	
			}
		}
		else
			Debug.Log("EncryptionTest::Start - LoadFromFile(DataContent( was Failed..: WriteFile.ddf");
	}
}
