using System.IO;
using UnityEngine;

/// <summary>
/// Names and path rules of the asset-bundle system. Inside bundles an asset path is written
/// with '$' between folders and without the leading "Assets/", e.g. "Assets/Fx/Prefabs/a.prefab"
/// is stored under "Fx$Prefabs" as "a".
/// </summary>
public static class BundleDefinition
{
	public static string strBundleContentName = "BundleContents.bytes";
	public static string strBundleDataExtension = ".unity3d";
	public static string strBundlePathSeperator = "$";
	// Resources folder holding bundles shipped inside the app.
	public static string strBundleCollectionPackagePathName = "BundleCollection";

	public static string ConvSystemPathToBundlePath(string strSystemPath)
	{
		string strPath = strSystemPath.Replace('\\', '/');
		if (strPath.StartsWith("Assets/"))
			strPath = strPath.Substring("Assets/".Length);
		return strPath.Trim('/').Replace("/", strBundlePathSeperator);
	}

	public static string ConvBundlePathToSystemPath(string strBundlePath)
	{
		return strBundlePath.Replace(strBundlePathSeperator, "/");
	}

	public static string GetDirectoryName(string strPath)
	{
		string strDirectory = Path.GetDirectoryName(strPath.Replace('\\', '/'));
		return strDirectory == null ? string.Empty : strDirectory.Replace('\\', '/');
	}

	public static string GetFileNameWithoutExtension(string strPath)
	{
		return Path.GetFileNameWithoutExtension(strPath.Replace('\\', '/'));
	}

	public static string GetExtension(string strPath)
	{
		return Path.GetExtension(strPath);
	}

	/// <summary>
	/// Folder name of the bundles built for the platform on the CDN.
	/// </summary>
	public static string ConvRuntimePlatformToBuildTarget(RuntimePlatform enPlatform)
	{
		switch (enPlatform)
		{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "iOS";
			default:
				return "Standalone";
		}
	}
}
