using System;
using System.Collections.Generic;

/// <summary>
/// A named group of bundles. In a serial group each bundle depends on the ones listed before it,
/// so loading one loads those first.
/// </summary>
[Serializable]
public class BundleGroup
{
	public enum GroupStyle
	{
		Style_IndividualBundles,
		Style_SerialBundles,
	}

	public string strGroupName = "";
	public GroupStyle enDependencyStyle = GroupStyle.Style_IndividualBundles;
	// Set when the group changed since it was saved.
	public bool bWasDirty = false;
	public List<BundleData> ltBundleDatas = new List<BundleData>();

	public BundleGroup(string _strGroupName)
	{
		strGroupName = _strGroupName;
	}

	public BundleData GetBundleData(string strBundleName)
	{
		return ltBundleDatas.Find(x => x.strBundleName == strBundleName);
	}

	public BundleData[] GetBundleDatasToArray()
	{
		return ltBundleDatas.ToArray();
	}

	public bool RemoveBundleData(string strBundleName)
	{
		return ltBundleDatas.RemoveAll(x => x.strBundleName == strBundleName) > 0;
	}

	/// <summary>
	/// The bundles to load for strBundleName, in load order and ending with it: in a serial group
	/// every bundle up to it, otherwise only itself. Unknown names give none.
	/// </summary>
	public string[] GetDependencyBundleNamesToArray(string strBundleName)
	{
		List<string> ltNames = new List<string>();
		int iIndex = ltBundleDatas.FindIndex(x => x.strBundleName == strBundleName);
		if (iIndex < 0)
			return ltNames.ToArray();

		int iFirst = enDependencyStyle == GroupStyle.Style_SerialBundles ? 0 : iIndex;
		for (int i = iFirst; i <= iIndex; ++i)
			ltNames.Add(ltBundleDatas[i].strBundleName);
		return ltNames.ToArray();
	}
}
