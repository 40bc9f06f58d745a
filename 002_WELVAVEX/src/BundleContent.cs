/*
 * Holds the catalogue of bundle groups keyed by group name; each group owns BundleData entries,
 * which in turn hold BundleAssets. It offers add, remove and lookup across those three levels.
 * Lookups by bundle name alone scan every group and return the first match in dictionary
 * enumeration order. The add paths reject null, empty or duplicate group names and mark the
 * touched group dirty. CheckVerification compares two catalogues bundle by bundle, by name, and
 * collects added, changed and removed bundles into a VerificationResult, or returns null when
 * nothing differs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BundleContent
{
	public int iBundleVersion = 0;
    public int iBundleCollectionVersion = 0;
    /// <summary>
    /// The key is the group's strGroupName; AddBundleGroup keeps the key and the name equal.
    /// </summary>
    public Dictionary<string, BundleGroup> dicBundleGroupRegistry = new Dictionary<string, BundleGroup>();

    public int iGroupCount
    {
        get { return dicBundleGroupRegistry.Count; }
    }

    /// <summary>
    /// Groups verified bundles by kind; a kind's list is created on its first AddVerifiedUnit, so a
    /// kind with no units has no entry at all.
    /// </summary>
    public class VerificationResult
    {
        public enum VerifiedType
        {
            Type_Added          = 0,
            Type_Removed        = 1,
            Type_Changed        = 2,            
        }

        public class VerifiedUnit
        {
            public string strBundleName     = "";
            public long   lBundleSize       = 0;
            
            public VerifiedUnit(string _strBundlename, long _lBundleSize)
            {
                strBundleName = _strBundlename;
                lBundleSize = _lBundleSize;
            }
        }

        public Dictionary<VerifiedType, List<VerifiedUnit>> dicVerifiedRegistry = new Dictionary<VerifiedType, List<VerifiedUnit>>();

        public void AddVerifiedUnit(VerifiedType enVerifiedType, VerifiedUnit kVerifiedInfo)
        {
            List<VerifiedUnit> ltUnits = null;
            if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltUnits))
            {
                ltUnits = new List<VerifiedUnit>();
                dicVerifiedRegistry.Add(enVerifiedType, ltUnits);
            }
            ltUnits.Add(kVerifiedInfo);
        }

        public int GetVerifiedUnitCount(VerifiedType enVerifiedType)
        {
            List<VerifiedUnit> ltUnits = null;
            if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltUnits))
            {
                return 0;
            }
            return ltUnits.Count;
        }

        public int GetVerifiedUnitsTotalCount()
        {
            int iCounter = 0;
            // Sums the list sizes across all kinds; for example, two added and one removed give 3,
            // and CheckVerification uses this total to decide whether anything differs.
            foreach (object kValue in dicVerifiedRegistry.Values)
            {
                List<VerifiedUnit> ltUnits = kValue as List<VerifiedUnit>;
                if (ltUnits == null)
                {
                    continue;
                }
                iCounter += ltUnits.Count;
            }
            return iCounter;
        }

        /// <summary>
        /// Returns null for a kind with no units, unlike GetVerifiedUnitNamesToArray, which returns
        /// an empty array, so callers must check for null here.
        /// </summary>
        public VerifiedUnit[] GetVerifiedUnitsToArray(VerifiedType enVerifiedType)
        {
            List<VerifiedUnit> ltUnits = null;
            if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltUnits))
            {
                return null;
            }
            return ltUnits.ToArray();
        }

        public string[] GetVerifiedUnitNamesToArray(VerifiedType enVerifiedType)
        {
            List<VerifiedUnit> ltUnits = null;
            List<string> ltNames = new List<string>();

            if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltUnits))
            {
                return ltNames.ToArray();
            }

            foreach (VerifiedUnit kUnit in ltUnits)
            {
                ltNames.Add(kUnit.strBundleName);
            }

            return ltNames.ToArray();
        }
    }

    /// <summary>
    /// Returns null on a duplicate name before building a new group; the overload repeats the check
    /// for callers who pass their own group.
    /// </summary>
    public BundleGroup AddBundleGroup(string strGroupName)
    {
        if (dicBundleGroupRegistry.ContainsKey(strGroupName))
        {
            return null;
        }
        return AddBundleGroup(new BundleGroup(strGroupName));
    }

    public BundleGroup AddBundleGroup(BundleGroup kBundleGroup)
    {
        // Check Validation of "BundleGroup"
        if ((kBundleGroup == null) || string.IsNullOrEmpty(kBundleGroup.strGroupName))
        {
            return null;
        }

        // An existing group with the same name is kept and null is returned; the given group is
        // not marked dirty in that case.
        if (dicBundleGroupRegistry.ContainsKey(kBundleGroup.strGroupName))
        {
            return null;
        }

        // Setting Dirty By SelfChange.
        kBundleGroup.bWasDirty = true;
        dicBundleGroupRegistry.Add(kBundleGroup.strGroupName, kBundleGroup);

        return kBundleGroup;
    }

    /// <summary>
    /// Resolves the group by scanning for the bundle name, then delegates; returns false when no
    /// group contains that bundle.
    /// </summary>
    public bool AddContentAsset(string strBundleName, string strAssetPath, System.Type kAssetType)
    {
        BundleGroup kBundleGroup = GetBundleGroupByBundleName(strBundleName);
        if (kBundleGroup == null)
        {
            return false;
        }

        return AddContentAsset(kBundleGroup.strGroupName, strBundleName, strAssetPath, kAssetType);
    }

    public bool AddContentAsset(string strGroupName, string strBundleName, string strAssetPath, System.Type kAssetType)
    {
        BundleGroup kBundleGroup = GetBundleGroup(strGroupName);
        if (kBundleGroup == null)
        {
            return false;
        }

        BundleData kBundleData = kBundleGroup.GetBundleData(strBundleName);
        if (kBundleData == null)
        {
            return false;
        }

        // Setting Dirty By SelfChange.
        kBundleGroup.bWasDirty = true;

        // The group is marked dirty before the add, so it stays dirty even when AddBundleAsset
        // returns false.
        return kBundleData.AddBundleAsset(strAssetPath, kAssetType);
    }

    /// <summary>
    /// Removes the whole group together with its bundles and sets no dirty flag.
    /// </summary>
    public bool RemoveBundleGroup(string strGroupName)
    {
        BundleGroup kBundleGroup = GetBundleGroup(strGroupName);
        if (kBundleGroup == null)
        {
            return false;
        }
        dicBundleGroupRegistry.Remove(kBundleGroup.strGroupName);
        return true;
    }

    public bool RemoveBundleData(string strBundleName)
    {
        BundleGroup kBundleGroup = GetBundleGroupByBundleName(strBundleName);
        if (kBundleGroup == null)
        {
            return false;
        }
        // Setting Dirty By SelfChange.
        kBundleGroup.bWasDirty = true;

        // As in AddContentAsset, the group is already dirty even if the removal returns false.
        return kBundleGroup.RemoveBundleData(strBundleName);
    }

    public BundleData GetBundleData(string strGroupName, string strBundleName)
    {
        BundleGroup kBundleGroup = null;
        if (!dicBundleGroupRegistry.TryGetValue(strGroupName, out kBundleGroup))
        {
            return null;
        }
        return kBundleGroup.GetBundleData(strBundleName);
    }

    /// <summary>
    /// Searches every group in dictionary order and returns the first bundle with this name; if two
    /// groups hold the same bundle name, which one is returned is not fixed.
    /// </summary>
    public BundleData GetBundleData(string strBundleName)
    {
        foreach (System.Object kUserBundleGroupObj in dicBundleGroupRegistry.Values)
        {
            BundleGroup kUserBundleGroup = kUserBundleGroupObj as BundleGroup;
            if (kUserBundleGroup == null)
            {
                continue;
            }

            BundleData kTargetUserBundleData = kUserBundleGroup.GetBundleData(strBundleName);
            if (kTargetUserBundleData != null)
            {
                return kTargetUserBundleData;
            }
        }
        return null;
    }

    /// <summary>
    /// Flattens all groups into one array; CheckVerification compares these flat lists, so group
    /// membership plays no part in the comparison.
    /// </summary>
    public BundleData[] GetBundleDatasToArray()
    {
        List<BundleData> ltBundleDatas = new List<BundleData>();
        BundleGroup[] arrBundleGroups = GetBundleGroupsToArray();

        foreach (BundleGroup kBundleGroup in arrBundleGroups)
        {
            BundleData[] arrBundleDatas = kBundleGroup.GetBundleDatasToArray();
            foreach (BundleData kBundleData in arrBundleDatas)
            {
                ltBundleDatas.Add(kBundleData);
            }
        }

        return ltBundleDatas.ToArray();
    }

    public BundleGroup GetBundleGroup(string strGroupName)
    {
        BundleGroup kBundleGroup = null;
        if (!dicBundleGroupRegistry.TryGetValue(strGroupName, out kBundleGroup))
        {
            return null;
        }
        return kBundleGroup;
    }

    /// <summary>
    /// Same scan as GetBundleData(string), but returns the owning group, which AddContentAsset and
    /// RemoveBundleData use to mark dirty.
    /// </summary>
    public BundleGroup GetBundleGroupByBundleName(string strBundleName)
    {
        foreach (System.Object kUserBundleGroupObj in dicBundleGroupRegistry.Values)
        {
            BundleGroup kUserBundleGroup = kUserBundleGroupObj as BundleGroup;
            if (kUserBundleGroup == null)
            {
                continue;
            }

            BundleData kTargetUserBundleData = kUserBundleGroup.GetBundleData(strBundleName);
            if (kTargetUserBundleData != null)
            {
                return kUserBundleGroup;
            }
        }
        return null;
    }

    public BundleGroup[] GetBundleGroupsToArray()
    {
        List<BundleGroup> ltBundleGroups = new List<BundleGroup>();

        foreach (System.Object kValue in dicBundleGroupRegistry.Values)
        {
            BundleGroup kUserValue = kValue as BundleGroup;
            if (kUserValue == null)
            {
                continue;
            }

            ltBundleGroups.Add(kUserValue);
        }

        return ltBundleGroups.ToArray();
    }

    public string[] GetBundleGroupNamesToArray()
    {
        List<string> ltNames = new List<string>();
        BundleGroup[] arrGroups = GetBundleGroupsToArray();

        foreach (BundleGroup kGroup in arrGroups)
        {
            ltNames.Add(kGroup.strGroupName);
        }
        return ltNames.ToArray();
    }

    // Scene에 해당하는 번들을 찾는다.
    public BundleData FindSceneBundleBySceneName(string strSceneName)
    {
        // Find Scene Bundle.
        BundleGroup[] arrGroups = GetBundleGroupsToArray();
        foreach (BundleGroup kGroup in arrGroups)
        {
            BundleData[] arrBundles = kGroup.GetBundleDatasToArray();
            foreach (BundleData kBundle in arrBundles)
            {
                // Bundles whose style is Style_NormalBundle are skipped, so normal bundles are
                // never searched for the scene.
                if (kBundle == null 
                    || kBundle.enBundleStyle == BundleData.BundleStyle.Style_NormalBundle)
                {
                    continue;
                }

                // find scene asset by scene name.
                BundleAsset[] arrAssets = kBundle.FindBundleAssetsByNameWithType(strSceneName, typeof(Object));
                if (arrAssets.Length > 0)
                {
                    return kBundle;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when either side is null, and also when no bundle was added, changed or
    /// removed, so null also means there is nothing to update. For example, with previous {A, B},
    /// next {B, C}, and B cached with an equal hash, C is Added and A is Removed; the total is 2
    /// and the result is returned.
    /// </summary>
    public static VerificationResult CheckVerification(BundleContent kComparePrev, BundleContent kCompareNext)
    {
        if (kComparePrev == null || kCompareNext == null)
        {
            return null;
        }

        // 검증 결과.
        VerificationResult kVerification = new VerificationResult();        

        // 비교 시작.
        List<BundleData> ltPrevCmps = new List<BundleData>(kComparePrev.GetBundleDatasToArray());
        List<BundleData> ltNextCmps = new List<BundleData>(kCompareNext.GetBundleDatasToArray());

        // 1. 추가 | 변경된 부분 체크.
        foreach (BundleData kNextBundleData in ltNextCmps.ToArray())
        {
            if (kNextBundleData == null)
            {
                continue;
            }

            // Bundles match by exact, case-sensitive name; a bundle listed in the previous
            // catalogue but absent from the cache directory falls to the else branch and is
            // reported as Added, not Changed.
            BundleData kPrevBundleData = ltPrevCmps.Find(x => x.strBundleName == kNextBundleData.strBundleName);
            if (kPrevBundleData != null 
                && BundleLoader.CheckExistBundleFromCacheDir(kPrevBundleData.strBundleName))
            {
                // Hash equality is decided by EncryptionUtility; an equal hash produces no entry
                // at all.
                if (!EncryptionUtility.CheckCompareHash(kPrevBundleData.strBundleHash, kNextBundleData.strBundleHash))
                {
                    // 변경됨.
                    kVerification.AddVerifiedUnit(VerificationResult.VerifiedType.Type_Changed,
                        new VerificationResult.VerifiedUnit(kNextBundleData.strBundleName, kNextBundleData.lBundleSize));
                }
            }
            else
            {
                // 추가된 부분이 존재함.
                kVerification.AddVerifiedUnit(VerificationResult.VerifiedType.Type_Added,
                    new VerificationResult.VerifiedUnit(kNextBundleData.strBundleName, kNextBundleData.lBundleSize));
            }
        }

        // 2. 제거된 부분 체크.
        foreach (BundleData kPrevBundleData in ltPrevCmps.ToArray())
        {
            if (kPrevBundleData == null)
            {
                continue;
            }

            // Only bundles missing from the next catalogue count as removed; the cache directory
            // is not consulted here.
            BundleData kNextBundleData = ltNextCmps.Find(x => x.strBundleName == kPrevBundleData.strBundleName);
            if (kNextBundleData == null)
            {
                // 제거됨.
                kVerification.AddVerifiedUnit(VerificationResult.VerifiedType.Type_Removed, 
                    new VerificationResult.VerifiedUnit(kPrevBundleData.strBundleName, kPrevBundleData.lBundleSize));
            }
        }

        if (kVerification.GetVerifiedUnitsTotalCount() <= 0)
        {
            return null;
        }
        return kVerification;
    }
}
