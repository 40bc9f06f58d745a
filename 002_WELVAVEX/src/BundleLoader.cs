using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Fetches bundle files by URL into the bundle cache folder (a cached file is read instead of
/// downloaded) and reports progress, completion and errors to the per-call callbacks and to the
/// global ones. A finished handle carries the AssetBundle read from the bytes.
/// </summary>
public class BundleLoader : MonoBehaviour
{
	public class BundleLoadHandle
	{
		public Uri kBundleURI;
		public AssetBundle kAssetBundle;
	}

	public delegate void OnEvent_LoadFinished(BundleLoadHandle kBundleLoadHandle);
	public delegate void OnEvent_LoadProgress(BundleLoadHandle kBundleLoadHandle, float fLoadingProgress);
	public delegate void OnEvent_ErrorNotification(string strErrorMessage);

	public OnEvent_LoadFinished kGlobalEvent_LoadFinished;
	public OnEvent_LoadProgress kGlobalEvent_LoadProgress;
	public OnEvent_ErrorNotification kGlobalEvent_ErrorNotification;

	private List<BundleLoadHandle> ltLoadingHandles = new List<BundleLoadHandle>();

	public static Uri GetBundleCachePath()
	{
		string strCachePath = Path.Combine(Application.persistentDataPath, "Bundles");
		Directory.CreateDirectory(strCachePath);
		return new Uri(strCachePath);
	}

	public static bool CheckExistBundleFromCacheDir(string strBundleName)
	{
		return File.Exists(Path.Combine(GetBundleCachePath().LocalPath, strBundleName + BundleDefinition.strBundleDataExtension));
	}

	public static void RemoveBundleFromCache(string strBundleFileName)
	{
		string strFilePath = Path.Combine(GetBundleCachePath().LocalPath, strBundleFileName);
		if (File.Exists(strFilePath))
			File.Delete(strFilePath);
	}

	public bool CheckIsLoadingBundle(string strBundleLocalPath)
	{
		return ltLoadingHandles.Exists(x => x.kBundleURI.LocalPath == strBundleLocalPath);
	}

	public void LoadBundleByURLAsync(string strBundleURI, OnEvent_LoadFinished kCallback_Finished = null, OnEvent_LoadProgress kCallback_Progress = null)
	{
		BundleLoadHandle kHandle = new BundleLoadHandle();
		kHandle.kBundleURI = new Uri(strBundleURI);
		ltLoadingHandles.Add(kHandle);
		StartCoroutine(Coroutine_LoadBundle(kHandle, kCallback_Finished, kCallback_Progress));
	}

	/// <summary>
	/// Stops every load in progress.
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();
		ltLoadingHandles.Clear();
	}

	private IEnumerator Coroutine_LoadBundle(BundleLoadHandle kHandle, OnEvent_LoadFinished kCallback_Finished, OnEvent_LoadProgress kCallback_Progress)
	{
		string strCacheFile = Path.Combine(GetBundleCachePath().LocalPath, Path.GetFileName(kHandle.kBundleURI.LocalPath));
		bool bCached = File.Exists(strCacheFile);
		string strError = null;

		using (WWW www = new WWW(bCached ? "file://" + strCacheFile : kHandle.kBundleURI.ToString()))
		{
			while (!www.isDone)
			{
				NotifyProgress(kHandle, www.progress, kCallback_Progress);
				yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
				strError = "LoadBundleByURLAsync - " + kHandle.kBundleURI + " error : " + www.error;
			else
			{
				if (!bCached)
					EncryptionUtility.WriteBytesToFile(www.bytes, strCacheFile);
				kHandle.kAssetBundle = www.assetBundle;
			}
			www.Dispose();
		}

		ltLoadingHandles.Remove(kHandle);
		if (strError != null)
		{
			if (kGlobalEvent_ErrorNotification != null)
				kGlobalEvent_ErrorNotification(strError);
			yield break;
		}

		NotifyProgress(kHandle, 1f, kCallback_Progress);
		if (kCallback_Finished != null)
			kCallback_Finished(kHandle);
		if (kGlobalEvent_LoadFinished != null)
			kGlobalEvent_LoadFinished(kHandle);
	}

	private void NotifyProgress(BundleLoadHandle kHandle, float fProgress, OnEvent_LoadProgress kCallback_Progress)
	{
		if (kCallback_Progress != null)
			kCallback_Progress(kHandle, fProgress);
		if (kGlobalEvent_LoadProgress != null)
			kGlobalEvent_LoadProgress(kHandle, fProgress);
	}
}
