using System;
using System.Collections.Generic;

/// <summary>
/// One asset bundle in the bundle content: its name, hash, size, kind and the assets it holds.
/// </summary>
[Serializable]
public class BundleData
{
	public enum BundleStyle
	{
		Style_NormalBundle,
		// Textures of UI atlases, set on the atlas materials once loaded.
		Style_AtlasBundle,
		// A scene, loaded by its name once the bundle is loaded.
		Style_SceneBundle,
	}

	public string strBundleName = "";
	public string strBundleHash = "";
	public long lBundleSize = 0;
	public BundleStyle enBundleStyle = BundleStyle.Style_NormalBundle;
	public List<BundleAsset> ltBundleAssets = new List<BundleAsset>();

	/// <summary>
	/// Adds the asset unless the bundle already holds one at that path.
	/// </summary>
	public bool AddBundleAsset(string strAssetPath, Type kAssetType)
	{
		BundleAsset kAsset = new BundleAsset(strBundleName, strAssetPath, kAssetType);
		if (ltBundleAssets.Exists(x => x.GetFullBundlePath() == kAsset.GetFullBundlePath()))
			return false;

		ltBundleAssets.Add(kAsset);
		return true;
	}

	public BundleAsset[] GetBundleAssetsToArray()
	{
		return ltBundleAssets.ToArray();
	}

	/// <summary>
	/// Assets with that name whose type is kAssetType or derives from it.
	/// </summary>
	public BundleAsset[] FindBundleAssetsByNameWithType(string strAssetName, Type kAssetType)
	{
		return ltBundleAssets.FindAll(x => x.strAssetName == strAssetName && kAssetType.IsAssignableFrom(x.kAssetType)).ToArray();
	}
}
