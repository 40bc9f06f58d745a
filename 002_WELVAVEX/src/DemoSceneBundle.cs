/*
 * Demonstrates loading a scene from bundles: set the CDN bundle path, load the content catalogue
 * without a progress callback, load every bundle, then load the scene named BundleScene_C
 * asynchronously. Each step is started from the previous step's finish callback.
 */
using UnityEngine;

public class DemoSceneBundle : MonoBehaviour
{
    void Start()
    {
        BundleManager kBundleManager = BundleManager.instance;
        if (kBundleManager == null)
        {
            return;
        }

        kBundleManager.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "DevDirectory/Bundles");
        // Unlike DemoBundleManager, this demo processes no collection package first, so the
        // catalogue load starts at once.
        kBundleManager.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished);
    }

    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        BundleManager.instance.LoadAllBundles(OnEvent_LoadFinished, OnEvent_LoadingProgress);
    }

    public void OnEvent_LoadingProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log("OnEvent_LoadingProgress - strLoadingBundle: " + strLoadingBundle + " / fLoadingProgress: " + fLoadingProgress + " / " + fTotalLoadingProgress);
    }

    public void OnEvent_LoadFinished()
    {
        Debug.Log("OnEvent_LoadFinished:: Loading was finished..");

        // Create Scene Instance.
        BundleManager.instance.LoadSceneAsync("BundleScene_C", OnEvent_LoadSceneFinished, OnEvent_LoadingSceneProgress);
    }

    public void OnEvent_LoadSceneFinished()
    {
        Debug.Log("OnEvent_LoadSceneFinished:: Loading was finished..");
    }

    public void OnEvent_LoadingSceneProgress(float fProgress)
    {
        Debug.Log("OnEvent_LoadingSceneProgress - fProgress: " + fProgress);
    }
}
