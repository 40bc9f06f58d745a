/*
 * Loads the serialized BundleContent catalogue, preferring a copy in
 * Application.persistentDataPath and falling back to the given URL. LoadBundleContent starts a
 * coroutine through SequentialCoroutine that waits for Unity's Caching to be ready and then tries
 * the cached file. It downloads only if the cache was not used and reading it raised no WWW error.
 * A download is either written straight into the cache or, when the caller asks not to save,
 * copied into arrCachedContents until WriteCachedContents writes it out. The finish callback fires
 * only when a catalogue is actually deserialized; failures go to kCallback_ErrorMessage or the
 * log.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class BundleContentLoader
{
	public delegate void OnEvent_ErrorMessage(string strMessage);
	public delegate void OnEvent_LoadFinished(BundleContent kLoadedBundleContent);  

	/// <summary>
	/// Static and shared by every load; set it to receive the text of WWW errors.
	/// </summary>
	public static OnEvent_ErrorMessage kCallback_ErrorMessage = null;

	static BundleContentLoader()
    {
    }

	public static string GetBundleContentPath()
	{
		return Application.persistentDataPath;
	}

    /// <summary>
    /// Holds a downloaded catalogue when bDoNotSaveToCache was set; WriteCachedContents writes it
    /// out and clears it.
    /// </summary>
    public static byte[] arrCachedContents = null;
	public static void CloneToContentsCacheBuffer(byte[] arrCopySource)
    {
        if (arrCopySource == null)
        {
            return;
        }
        // Copied into a fresh array, so the buffer does not share the caller's array.
        arrCachedContents = new byte[arrCopySource.Length];
        if (arrCachedContents != null)
        {
            System.Array.Copy(arrCopySource, arrCachedContents, arrCopySource.Length);
        }
	}
    
	public static BundleContent LoadContentFromFile(string strBundleContentPath)
	{
		if (!File.Exists(strBundleContentPath))
		{
			return null;
		}
		return EncryptionUtility.LoadObjectFromFile<BundleContent>(strBundleContentPath);
	}

	public static BundleContent LoadContentFromMemory(byte[] arrDataBuffer)
	{
		if (arrDataBuffer == null || arrDataBuffer.Length <= 0)
		{
			return null;
		}
		return EncryptionUtility.ByteArrayToObject<BundleContent>(arrDataBuffer);
	}

	public static void LoadBundleContent(string strBundleContentPath, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache = false, bool bDoNotSaveToCache = false)
	{
		// new System.Uri needs an absolute URI or file path; a relative string throws before any
		// coroutine starts.
		SequentialCoroutine.DoCoroutine(Coroutine_LoadBundleContent(new System.Uri(strBundleContentPath), kTrigger_LoadFinished, bIgnoreCache, bDoNotSaveToCache));
    }

	public static void WriteCachedContents()
    {
        if (arrCachedContents == null)
        {
            return;
        }

        System.Uri kCachedPath = new System.Uri(GetBundleContentPath());
        // Writes under BundleDefinition.strBundleContentName, not the downloaded URL's file name,
        // and clears the buffer so a second call writes nothing.
        EncryptionUtility.WriteBytesToFile(arrCachedContents, Path.Combine(kCachedPath.LocalPath, BundleDefinition.strBundleContentName));
        arrCachedContents = null;
    }

	private static IEnumerator Coroutine_LoadBundleContent(System.Uri kContentURL, OnEvent_LoadFinished kTrigger_LoadFinished, bool bIgnoreCache, bool bDoNotSaveToCache)
	{
		while (!Caching.ready)
		{
			yield return null;
		}

		System.Uri kCachedPath = new System.Uri(GetBundleContentPath());
		// The cache file takes the URL's file name; for example, a URL ending in
		// /Bundles/content.bin is cached as persistentDataPath/content.bin.
		string strFilePath = Path.Combine(kCachedPath.LocalPath, Path.GetFileName(kContentURL.LocalPath));
		bool bLoadedFromCache = false;
        bool bOccurExceptions = false;
		if (File.Exists(strFilePath) && !bIgnoreCache)
		{
			using (WWW www = new WWW(("file:///" + strFilePath)))
			{
				// Wait for donload to complete.
				while (!www.isDone)
				{
                    if (www != null && www.error != null)
                    {
                        Debug.LogWarning(("file:///" + strFilePath + " error : " + www.error));
						if( kCallback_ErrorMessage != null )
						{
							kCallback_ErrorMessage("file:///" + strFilePath + " error : " + ((www == null) ? "www is null" : www.error) );
						}

                        // A WWW error on the cached file sets this flag, which also skips the
                        // download below, so that load ends with no finish callback.
                        bOccurExceptions = true;
                    }

					yield return null;
				}

                if (www != null && www.error != null)
                {
                    Debug.LogWarning(("file:///" + strFilePath + " error : " + www.error));
					if( kCallback_ErrorMessage != null )
					{
						kCallback_ErrorMessage("file:///" + strFilePath + " error : " + ((www == null) ? "www is null" : www.error) );
					}

                    bOccurExceptions = true;
                }

                // Load assetBundle.
				if (www != null && www.bytes.Length > 0)
				{
                    // A cache that cannot be read back counts as absent, so the content is
                    // downloaded again.
                    BundleContent kBundleContent = null;
                    try
                    {
                        kBundleContent = LoadContentFromMemory(www.bytes);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogWarning(("file:///" + strFilePath + " error : " + e.Message));
                    }
					bLoadedFromCache = (kBundleContent != null);
					if (kBundleContent != null && kTrigger_LoadFinished != null)
					{
						kTrigger_LoadFinished(kBundleContent);
					}
				}
                www.Dispose();
			}
		}

		// Downloads only when the cache was absent, ignored or unreadable, and reading it raised
		// no WWW error.
		if (!bOccurExceptions && !bLoadedFromCache)
		{
			using (WWW www = new WWW(kContentURL.ToString()))
			{
				// Wait for donload to complete.
				while (!www.isDone)
				{
                    if (www != null && www.error != null)
                    {
                        Debug.LogWarning(("file:///" + strFilePath + " error : " + www.error));
						if( kCallback_ErrorMessage != null )
						{
							kCallback_ErrorMessage("file:///" + strFilePath + " error : " + ((www == null) ? "www is null" : www.error) );
						}
                    }

					yield return www;
				}

                if (www != null && www.error != null)
                {
                    Debug.LogWarning(("file:///" + strFilePath + " error : " + www.error));
					if( kCallback_ErrorMessage != null )
					{
						kCallback_ErrorMessage("file:///" + strFilePath + " error : " + ((www == null) ? "www is null" : www.error) );
					}
                }

                // Load assetBundle.
				if (www != null 
					&& www.error == null 
					&& www.bytes.Length > 0)
				{
					// With saving on, the next call finds this file in the cache branch; with it
					// off, the bytes wait in memory for WriteCachedContents.
					if (!bDoNotSaveToCache)
					{
						if (!Directory.Exists(kCachedPath.LocalPath))
						{
							Directory.CreateDirectory(kCachedPath.LocalPath);
						}
						EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);
					}
					else
					{
						CloneToContentsCacheBuffer(www.bytes);
					}
                    BundleContent kBundleContent = LoadContentFromMemory(www.bytes);
					if (kBundleContent != null && kTrigger_LoadFinished != null)
					{
						kTrigger_LoadFinished(kBundleContent);
					}
				}
				www.Dispose();
			}
		}
	}
}
