/*
 * Describes one asset packed into a bundle: its name, extension and bundle-relative folder, the
 * bundle that provides it, and the assets it depends on. The constructor splits an object path
 * into those parts with BundleDefinition helpers, and GetFullBundlePath joins them back together
 * with the bundle path separator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BundleAsset
{
	// Info.
	public string	strAssetName		= "";
    public string   strAssetExtention   = "";
    public string	strAssetPath		= "";

    // Bundle.
    public string               strProvideBundleName = "";
	
    // Dependancy.
	public List<BundleAsset>	ltDependencys		= new List<BundleAsset>();
    
    public Type kAssetType = typeof(UnityEngine.Object);

	public BundleAsset(string strBundleName, string strObjectPath, System.Type kObjectType)
	{
		kAssetType = kObjectType;
		strAssetName = BundleDefinition.GetFileNameWithoutExtension(strObjectPath);
        strAssetExtention = BundleDefinition.GetExtension(strObjectPath);
		// Every "Assets/" in the path is removed before the folder is taken, so the stored folder
		// starts below the project's Assets directory.
		strAssetPath = BundleDefinition.ConvSystemPathToBundlePath(BundleDefinition.GetDirectoryName(strObjectPath.Replace("Assets/", string.Empty)));
        strProvideBundleName = strBundleName;
	}

	public bool AddDependencyAsset(string strBundleName, string strDependAssetName, Type kDependAssetType)
	{
		// A dependency is skipped when an existing entry's full path with extension equals the
		// given name; false is returned and nothing is added.
		foreach (BundleAsset kDependAsset in ltDependencys.ToArray())
		{
			if (kDependAsset.GetFullBundlePath() == strDependAssetName)
			{
				return false;
			}
		}
		ltDependencys.Add(new BundleAsset(strBundleName, strDependAssetName, kDependAssetType));
		return true;
	}

    public bool AddDependencyAsset(BundleAsset kBundleAsset)
    {
        ltDependencys.Add(kBundleAsset);
        return true;
    }

	// e.g. - ResourcePath
	public string GetFullBundlePath(bool bExceptExtention = false)
	{
		// Passing true drops the extension, which is the form BundleCacheTree splits into tree
		// segments.
		return strAssetPath + BundleDefinition.strBundlePathSeperator + strAssetName + ((!bExceptExtention) ? strAssetExtention : string.Empty);
	}
}
