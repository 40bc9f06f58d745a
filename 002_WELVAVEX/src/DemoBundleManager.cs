/*
 * Demonstrates the full BundleManager flow: set the CDN bundle path, process the collection
 * package, load and verify the content catalogue, load every bundle, then instantiate a prefab by
 * asset path. Each step starts from the previous step's callback, so the chain of callbacks fixes
 * the order.
 */
using UnityEngine;

public class DemoBundleManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        BundleManager kBundleManager = BundleManager.instance;
        if (kBundleManager == null)
        {
            return;
        }

        kBundleManager.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "DevDirectory/Bundles");
        kBundleManager.ProcessCollectionPackage(BundleDefinition.strBundleContentName, null, delegate()
        {
            // Runs inside the package callback, so the catalogue is loaded only after the package
            // step completes.
            kBundleManager.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, OnEvent_VerificationProgress);
        });        
    }

    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        BundleManager.instance.LoadAllBundles(OnEvent_LoadFinished, OnEvent_LoadingProgress);
    }

    public void OnEvent_VerificationProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log("OnEvent_VerificationProgress - OnProgress Verification..");
    }

    public void OnEvent_LoadFinished()
    {
        Debug.Log("OnEvent_LoadFinished - Loading was Finished..");

        // Looked up through BundleManager by slash-separated asset path once all bundles are
        // loaded; a null result skips instantiation.
        GameObject gb = (BundleManager.instance.LoadAssetByPathWithType("ObleTix/BundleManager/Resources/Prefabs/pf_wildboar01", typeof(GameObject))) as GameObject;
        if (gb != null)
        {
            BundleManager.ReFlushMaterialShaders(Instantiate(gb) as GameObject);
        }
    }

    public void OnEvent_LoadingProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log("OnEvent_LoadingProgress - strLoadingBundle: " + strLoadingBundle + " / fLoadingProgress: " + fLoadingProgress + " / " + fTotalLoadingProgress);
    }
}
