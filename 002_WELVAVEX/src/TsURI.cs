/*
 * Gets the project folder name, and on Start logs one piece of a fixed version string, copies
 * every .unity3d file under a fixed folder, subfolders included, to a .bytes file beside it, and
 * logs per-file and total sizes.
 */
using UnityEngine;
using System;

using System.IO;
using JsonFx.Json;
using System.Linq;

public class TsURI : MonoBehaviour {
	
	public string GetProjectName()
	{
		string[] s = Application.dataPath.Split('/');
		// dataPath ends in the Assets folder, so the second-to-last segment is the project folder,
		// e.g. .../MyGame/Assets gives MyGame.
		string projectName = s[s.Length - 2];
		Debug.Log("project = " + projectName);
		return projectName;
	}


#region Relative Path's
	static string GetParentUriString(Uri uri) 
	{
		// Drops the last segment's characters, leaving the parent up to its trailing slash.
		return uri.AbsoluteUri.Remove(uri.AbsoluteUri.Length - uri.Segments.Last().Length);
    }
#endregion
	
	void Start ()
	{
		string str = "v1.148.00216";
		string[] strs = str.Split(new char[]{'.'});
		Debug.LogWarning(strs[1]);
		long TotalSize = 0;
		
		
		
		string strFolderPath = "D:/Temp/BuildedContents/Bundles/Android/ExtensionBundle/ExtentionContents";
		
		string[] AllFiles = Directory.GetFiles(strFolderPath, "*.unity3d", SearchOption.AllDirectories);
		foreach(string item in AllFiles)
		{
			FileInfo fi = new FileInfo(item);
			if (fi == null)
			{
				continue;	
			}
			
			// Convert to .bytes extension
			string strConvertItem = item.Replace(Path.GetFileName(item), string.Empty);
			fi.CopyTo(strConvertItem + Path.GetFileNameWithoutExtension(item) + ".bytes");
			
			TotalSize += fi.Length;
			Debug.LogWarning("AssetName: " + Path.GetFileNameWithoutExtension(item) + " / AssetSize: " + Convert.ToUInt64(fi.Length) + " / TotalSize: " + TotalSize);
		}
		
		Debug.LogWarning("=========================================================================");
		// Scaling by 0.000001 and flooring gives whole millions of bytes, e.g. 2,500,000 becomes
		// 2.
		Debug.LogWarning("AssetCounts: " + AllFiles.Length + " / TotalSize: " + Mathf.FloorToInt(TotalSize * 0.000001f));	
		Debug.LogWarning("=========================================================================");
		
		ulong orgSize = 21963455;
		ulong converedSize = 21963455;
		
		

		Debug.LogWarning("TotalSize(Origin): " + Mathf.FloorToInt(orgSize * 0.000001f) + 
						 " / TotalSize(Converted): " + Mathf.FloorToInt(converedSize * 0.000001f));	

		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
