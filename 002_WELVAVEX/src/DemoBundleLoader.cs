/*
 * Demonstrates loading one bundle directly with BundleLoader. Start reuses or adds the component
 * and requests the bundle from a URL built from NetworkMessenger's CDN settings. The finish
 * callback loads a prefab out of the returned AssetBundle, instantiates it and passes the instance
 * to BundleManager.ReFlushMaterialShaders; progress is only logged.
 */
using UnityEngine;
using System.IO;

public class DemoBundleLoader : MonoBehaviour
{
	void Start()
	{
		BundleLoader kBundleLoader = gameObject.GetComponent<BundleLoader>();
		if (kBundleLoader == null)
		{
			kBundleLoader = gameObject.AddComponent<BundleLoader>();
		}

        // Test.
        string strBundleName = "CollectionBundleA.unity3d";
        kBundleLoader.LoadBundleByURLAsync("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "DevDirectory/Bundles" + "/" + strBundleName, OnEvent_LoadFinished, OnEvent_LoadingProgress);
	}

    public void OnEvent_LoadFinished(BundleLoader.BundleLoadHandle kBundleHandle)
    {
        Debug.Log("OnEvent_LoadFinished - BundleName: " + Path.GetFileNameWithoutExtension(kBundleHandle.kBundleURI.LocalPath));

        // Test.
        GameObject gb = (kBundleHandle.kAssetBundle.Load("ObleTix$BundleManager$Resources$Prefabs$pf_wildboar01", typeof(GameObject))) as GameObject;
        if (gb != null)
        {
            BundleManager.ReFlushMaterialShaders(Instantiate(gb) as GameObject);
        }
    }

    public void OnEvent_LoadingProgress(BundleLoader.BundleLoadHandle kLoadingBundle, float fLoadingProgress)
    {
        Debug.Log("OnEvent_LoadingProgress - strBundleName: " + Path.GetFileNameWithoutExtension(kLoadingBundle.kBundleURI.LocalPath) + " / fLoadingProgress: " + fLoadingProgress);
    }
}
