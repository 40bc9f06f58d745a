/*
 * Builds a case-insensitive name tree from every asset in a BundleContent, one node per path
 * segment, and each node remembers the bundle that first created it. Initialize clears the root's
 * children and walks groups, bundles and assets. It splits each asset's full path without
 * extension into segments and passes them to AddSubNodeByParams, which finds or creates one level
 * per segment recursively. Lookups walk the same segments with GetSubTreeItemByParams and return
 * null as soon as a segment is missing.
 */
using System.Collections.Generic;

// NOTICE!!
// Hash Table과 다른점은 탐색에 시간이 걸리던, 데이터 저장에 시간이 걸리든 이름만 알고 있으면 데이터를 찾을 수 있다는 점이고 
// Tree는 데이터를 찾기는 빠르지만 데이터 저장에 시간이 걸린다.
public class BundleCacheTree
{
    public class CacheTreeItem
    {
        public string strItemName = "";
        public string strPossessBundle = "";
        public List<CacheTreeItem>  ltSubItems = new List<CacheTreeItem>();

        public CacheTreeItem(string strTreeItemName, string strPossessedBundle)
        {
            strItemName = strTreeItemName;
            strPossessBundle = strPossessedBundle;
        }

        public CacheTreeItem AddSubTreeItem(string strTreeItemName, string strAffectedBundle)
        {
            // Check Already Exist
            if (ltSubItems.Find(x => x.strItemName.ToLower() == strTreeItemName.ToLower()) != null)
            {
                return null;
            }

            // Create New Node..
            CacheTreeItem kNewNode = new CacheTreeItem(strTreeItemName, strAffectedBundle);
            if (kNewNode == null)
            {
                return null;
            }

            // Storage Node..
            ltSubItems.Add(kNewNode);

            return kNewNode;
        }

        /// <summary>
        /// Consumes the first segment at this level and recurses into the matched child with the
        /// rest; for segments A, B, C it returns the C node under B under A. With bNoExistCreate
        /// false it only finds. A node that already exists keeps its original strPossessBundle. An
        /// empty args array fails on index 0.
        /// </summary>
        public CacheTreeItem AddSubNodeByParams(bool bNoExistCreate, string strAffectedBundle, params string[] args)
        {
            List<string> ltLeftArguments = new List<string>(args);

            CacheTreeItem kSpecifiedTreeItem = GetSubTreeItem(ltLeftArguments[0]);            
            if (kSpecifiedTreeItem == null)
            {
                if (bNoExistCreate)
                {
                    kSpecifiedTreeItem = AddSubTreeItem(ltLeftArguments[0], strAffectedBundle);
                }
            }

            if (kSpecifiedTreeItem == null)
            {
                return null;
            }

			ltLeftArguments.RemoveAt(0);
			if (ltLeftArguments.Count <= 0)
			{
				return kSpecifiedTreeItem;
			}

            return kSpecifiedTreeItem.AddSubNodeByParams(bNoExistCreate, strAffectedBundle, ltLeftArguments.ToArray());
        }

        public CacheTreeItem GetSubTreeItem(string strTreeItemName)
        {
            return ltSubItems.Find(x => x.strItemName.ToLower() == strTreeItemName.ToLower());
        }

        /// <summary>
        /// Same walk as AddSubNodeByParams but never creates nodes; any missing segment yields
        /// null.
        /// </summary>
        public CacheTreeItem GetSubTreeItemByParams(params string[] args)
        {
            List<string> ltLeftArguments = new List<string>(args);

            CacheTreeItem kSpecifiedTreeItem = GetSubTreeItem(ltLeftArguments[0]);
            if (kSpecifiedTreeItem == null)
            {
                return null;
            }

			ltLeftArguments.RemoveAt(0);
            if (ltLeftArguments.Count <= 0)
            {
                return kSpecifiedTreeItem;
            }

            return kSpecifiedTreeItem.GetSubTreeItemByParams(ltLeftArguments.ToArray());
        }        
    }

    /// <summary>
    /// Lookups start at the root's children, so the root's own name is never compared.
    /// </summary>
    public CacheTreeItem kCacheRootItem = new CacheTreeItem("TreeRoot", "NoParent");

    public BundleCacheTree()
    {

    }

    public bool Initialize(BundleContent kBundleContent)
    {
        if (kBundleContent == null)
        {
            return false;
        }

        kCacheRootItem.ltSubItems.Clear();

        // Add Bundles Path.
        BundleGroup[] arrBundleGroups = kBundleContent.GetBundleGroupsToArray();
        foreach (BundleGroup kBundleGroup in arrBundleGroups)
        {
            BundleData[] arrBundleDatas = kBundleGroup.GetBundleDatasToArray();
            foreach (BundleData kBundleData in arrBundleDatas)
            {
                BundleAsset[] arrBundleAssets = kBundleData.GetBundleAssetsToArray();
                foreach (BundleAsset kBundleAsset in arrBundleAssets)
                {
                    if (kBundleAsset == null)
                    {
                        continue;
                    }

                    // The first character of the separator string is the split character; assets
                    // that share leading folders share tree nodes.
                    AddSubTreeItemByParams(true, kBundleData.strBundleName, kBundleAsset.GetFullBundlePath(true).Split(BundleDefinition.strBundlePathSeperator.ToCharArray()[0]));
                }
            }
        }

        return true;
    }

    public CacheTreeItem AddSubTreeItem(string strItemPath, string strPossessBundle)
    {
        return kCacheRootItem.AddSubTreeItem(strItemPath, strPossessBundle);
    }

    public CacheTreeItem AddSubTreeItemByParams(bool bNoExistCreate, string strAffectedBundle, params string[] args)
    {
        return kCacheRootItem.AddSubNodeByParams(bNoExistCreate, strAffectedBundle, args);
    }

    /// <summary>
    /// A call with a single string binds to this overload rather than the params one, and it
    /// searches only the root's direct children.
    /// </summary>
    public CacheTreeItem GetSubTreeItemByParams(string strTreeItemName)
    {
        return kCacheRootItem.GetSubTreeItem(strTreeItemName);
    }

    public CacheTreeItem GetSubTreeItemByParams(params string[] args)
    {
        return kCacheRootItem.GetSubTreeItemByParams(args);
    }
}
