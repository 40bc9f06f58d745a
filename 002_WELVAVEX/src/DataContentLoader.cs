using UnityEngine;
using System.Collections;

//  Table을 일일이 컴파일하지 않는다..
//  Table은 Contents 로 패킹해서 서버로 스트리밍한다.
//  보여지는 리소스가 아닌, 테이블과 같은 데이터성 리소스는 일정 단위로 묶어서 서비스해야 한다..
//  DataContentLoader 는 씬 최초 진입시 DataContent 요구 통신을 하고,
//  DataContent 를 받으면 DataContent::ImportTables 를 통해 Contents 로부터 Table 을 임포트하도록 한다..
//  Contents 에 포함된 각 테이블은 암호화를 하여 전송하되, 로컬 단말 기기에는 암호화된 상태로 보관 후, 로드시 램상에서 암호를 풀어서 로드하는 방식을 추구한다..
//  로드한 Table 은 DataTableManager에 등록하고, Table을 사용하는 개체는 DataTableManager를 통해 테이블을 소비한다.
//  DataTableManager 는 DataContentLoader 로부터 DataContent 를 전달 받으면, DataTableIndexTables 에 포함된 TBaseContent를 로드하여 테이블을 업데이트 하도록 한다..
public class DataContentLoader
{
    /// <summary>
    /// Raised once per successful load, with the deserialized content; a failed or empty load never
    /// raises it, so callers must not wait on it without a timeout.
    /// </summary>
    public delegate void OnEvent_LoadFinished(DataContent kLoadedDataContent);
    public delegate void OnEvent_ErrorMessage(string strMessage);

    public static OnEvent_ErrorMessage kCallback_ErrorMessage = null;

    /// <summary>
    /// Holds the downloaded bytes when the caller asked not to write the cache; WriteCachedContents
    /// flushes it to disk and then releases it.
    /// </summary>
    public static byte[] arrCachedContents = null;

    public static string GetDataContentPath()
    {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Copies rather than keeps the reference so the buffer outlives the request object it came
    /// from, which is disposed right after loading.
    /// </summary>
    public static void CloneToContentsCacheBuffer(byte[] arrCopySource)
    {
        if (arrCopySource != null)
        {
            arrCachedContents = new byte[arrCopySource.Length];

            if (arrCachedContents != null)
                System.Array.Copy(arrCopySource, arrCachedContents, arrCopySource.Length);
        }
    }

    //  직접입력하는 기능은 빌드시 소스형태의 데이터값들이 컴파일된 바이너리 속에 담겨나가므로 에디터 환경에서만 임시적으로 사용할 수 있는 방식이다.
    //  만약 정식 빌드에 포함될 소스들은 꼭 본 함수를 사용하여 컴파일된 DataContent 파일을 읽어들이도록 해줘야 한다는 것이다..
    public static DataContent LoadContentFromFile(string strDataContentPath)
    {
        //  최초 Data Contents 를 로드하고자 할때, Local Service 에 캐시된 Data Contents가 없으면, Table 들을 로드할 수 없다..
        if (System.IO.File.Exists(strDataContentPath) == false)
            return null;

        return EncryptionUtility.LoadObjectFromFile<DataContent>(strDataContentPath);
    }

    /// <summary>
    /// Null or zero-length input returns null instead of handing an empty buffer to the
    /// deserializer, and so do bytes that fail to deserialize.
    /// </summary>
    public static DataContent LoadContentFromMemory(byte[] arrDataBuffer)
    {
        if (arrDataBuffer == null || arrDataBuffer.Length <= 0)
            return null;

        try
        {
            return EncryptionUtility.ByteArrayToObject<DataContent>(arrDataBuffer);
        }
        catch (System.Exception kException)
        {
            Debug.LogWarning(kException.ToString());
            return null;
        }
    }

    public static void LoadDataContent(string strDataContentPath, OnEvent_LoadFinished kTrigger_LoadFinished,
        bool bIgnoreCache = false,
        bool bDoNotSaveToCache = false)
    {
        // The path is wrapped in a Uri here, so a plain relative path that is not a valid absolute
        // URI throws before the coroutine starts.
        SequentialCoroutine.DoCoroutine(Coroutine_LoadDataContent(new System.Uri(strDataContentPath), kTrigger_LoadFinished, bIgnoreCache, bDoNotSaveToCache));
    }

    public static void WriteCachedContents()
    {
        if (arrCachedContents != null)
        {
            // Writes under the fixed content name, not the file name of the source URL that the
            // load path used, so the two only match when the URL ends in that same name.
            EncryptionUtility.WriteBytesToFile(arrCachedContents, System.IO.Path.Combine(new System.Uri(GetDataContentPath()).LocalPath, RowConfiguration.strDataContentName));
            // Cleared after writing so a second call does not rewrite the same bytes.
            arrCachedContents = null;
        }
    }

    private static IEnumerator Coroutine_LoadDataContent(System.Uri kContentURL, OnEvent_LoadFinished kTrigger_LoadFinished,
        bool bIgnoreCache,
        bool bDoNotSaveToCache)
    {
        // Waits for Unity's cache system to report ready before touching the persistent data path.
        while (Caching.ready == false)
            yield return null;

        System.Uri kCachedPath = new System.Uri(GetDataContentPath());

        // The cache file keeps the file name of the remote URL, so content at two URLs with the
        // same file name share one cache entry.
        string strFilePath = System.IO.Path.Combine(kCachedPath.LocalPath, System.IO.Path.GetFileName(kContentURL.LocalPath));
        
        //  GetDataContentPath
        //  로컬 서비스 경로에서 데이터 컨텐츠 파일을 먼저 로드하도록 해준다..
        bool bLoadedFromCache = false;
        bool bOccurExceptions = false;
        // bIgnoreCache skips the local copy entirely and forces a download, which then overwrites
        // the cached file unless bDoNotSaveToCache is set.
        if (System.IO.File.Exists(strFilePath) && bIgnoreCache == false)
        {
            using (WWW www = new WWW("file:///" + strFilePath))
            {
                while (www.isDone == false)
                {
                    if(www != null && www.error != null)
                    {
                        Debug.LogWarning("file:///" + strFilePath + " error : " + www.error);

                        if (kCallback_ErrorMessage != null)
                            kCallback_ErrorMessage("file:///" + strFilePath + " error : " + (www == null ? "www is null" : www.error));

                        // Any error while reading the cached file also blocks the download below,
                        // so a corrupt cache is reported but not replaced in this call.
                        bOccurExceptions = true;
                    }
            
                    yield return null;
                }
                
                if(www != null && www.error != null)
                {
                    Debug.LogWarning("file:///" + strFilePath + " error : " + www.error);

                    if (kCallback_ErrorMessage != null)
                        kCallback_ErrorMessage("file:///" + strFilePath + " error : " + (www == null ? "www is null" : www.error));

                    bOccurExceptions = true;
                }

                if(www != null && www.bytes.Length > 0)
                {
                    // Set only when the cached bytes deserialize, so unreadable cached bytes
                    // fall through to the download and get replaced.
                    DataContent kDataContent = LoadContentFromMemory(www.bytes);

                    if (kDataContent != null)
                        bLoadedFromCache = true;

                    if(kDataContent != null && kTrigger_LoadFinished != null)
                        kTrigger_LoadFinished(kDataContent);
                }

                www.Dispose();
            }
        }

        // Downloads only when the cache was absent, skipped, empty or unreadable, without errors.
        if (bOccurExceptions == false && bLoadedFromCache == false)
        {
            using (WWW www = new WWW(kContentURL.ToString()))
            {
                while (www.isDone == false)
                {
                    if(www != null && www.error != null)
                    {
                        Debug.LogWarning("file:///" + strFilePath + " error : " + www.error);

                        if (kCallback_ErrorMessage != null)
                            kCallback_ErrorMessage("file:///" + strFilePath + " error : " + (www == null ? "www is null" : www.error));
                    }

                    yield return www;
                }
            
                if(www != null && www.error != null)
                {
                    Debug.LogWarning("file:///" + strFilePath + " error : " + www.error);

                    if (kCallback_ErrorMessage != null)
                        kCallback_ErrorMessage("file:///" + strFilePath + " error : " + (www == null ? "www is null" : www.error));
                }

                // The download result goes either to disk or to the in-memory buffer, never both;
                // the content is then parsed from the same bytes either way.
                if(www != null && www.error == null && www.bytes.Length > 0)
                {
                    if(bDoNotSaveToCache == false)
                    {
                        if (System.IO.Directory.Exists(kCachedPath.LocalPath) == false)
                            System.IO.Directory.CreateDirectory(kCachedPath.LocalPath);
                    
                        EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);
                    }
                    else
                    {
                        CloneToContentsCacheBuffer(www.bytes);
                    }

                    DataContent kDataContent = LoadContentFromMemory(www.bytes);

                    if(kDataContent != null && kTrigger_LoadFinished != null)
                        kTrigger_LoadFinished(kDataContent);
                }

                www.Dispose();
            }
        }
    }
}
