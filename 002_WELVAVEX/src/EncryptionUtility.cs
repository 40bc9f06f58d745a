/*
 * Hashes byte arrays, serialized objects or files into trimmed Base64 strings, serializes objects
 * with BinaryFormatter to and from byte arrays and files, and wraps a few file operations. Each
 * CreateEncryptionHashBy* method gets a new HashAlgorithm from CreateEncryptProvider, turns its
 * input into a stream and passes it to GetHashKeyByStream, which rewinds, hashes, encodes and
 * disposes that stream. Object hashes go through ObjectToMemStream first, so they depend on the
 * BinaryFormatter byte layout. Hash text can be stored with WriteHashToFile, read back with
 * LoadHashKeyFromHashFile and compared with CheckCompareHash.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;


public class EncryptionUtility
{
    /// <summary>
    /// Selects the provider CreateEncryptProvider builds; each member maps to one case of its
    /// switch.
    /// </summary>
    public enum EncryptType
    {
        Type_CRC16,
        Type_CRC32,
        Type_MD5,
        Type_SHA1
    }

    /// <summary>
    /// 産生HashAlgorithm物件提供者
    /// </summary>
    /// <param name="enEncryptType"></param>
    /// <returns></returns>
    public static HashAlgorithm CreateEncryptProvider(EncryptType enEncryptType)
    {
        // Each call returns a new instance, so the caller owns it; a value outside the four cases
        // falls through to null, and all three CreateEncryptionHashBy* methods then return null.
        switch (enEncryptType)
        {
            case EncryptType.Type_CRC16:
                return new CRC16CryptoServiceProvider();
            case EncryptType.Type_CRC32:
                return new CRC32CryptoServiceProvider();
            case EncryptType.Type_MD5:
                return new MD5CryptoServiceProvider();
            case EncryptType.Type_SHA1:
                return new SHA1CryptoServiceProvider();
        }
        return null;
    }

    /// <summary>
    /// 以Byte陣列，透過提供者進行Hash魔術雞
    /// </summary>
    /// <param name="enEncryptType"></param>
    /// <param name="arrDataBuffer"></param>
    /// <returns></returns>
    public static string CreateEncryptionHashByBytes(EncryptType enEncryptType, Byte[] arrDataBuffer)
    {
        // The array is wrapped in a MemoryStream and only read; GetHashKeyByStream disposes that
        // wrapper when it is done.
        HashAlgorithm kHash = CreateEncryptProvider(enEncryptType);
        if (kHash == null)
            return null;

        return EncryptionUtility.GetHashKeyByStream(kHash, new MemoryStream(arrDataBuffer));
    }

    /// <summary>
    /// 以物件，透過提供者進行Hash魔術雞
    /// </summary>
    /// <param name="enEncryptType"></param>
    /// <param name="kObject"></param>
    /// <returns></returns>
    public static string CreateEncryptionHashByObject(EncryptType enEncryptType, object kObject)
    {
        HashAlgorithm kHash = CreateEncryptProvider(enEncryptType);
        if (kHash == null)
            return null;

        return GetHashKeyByObject(kHash, kObject);
    }

    /// <summary>
    /// 以檔名，透過提供者進行Hash魔術雞
    /// </summary>
    /// <param name="enEncryptType"></param>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static string CreateEncryptionHashByFile(EncryptType enEncryptType, string strFileName)
    {
        // GetHashKeyByFile opens the file with FileMode.Open, so a missing file raises
        // FileNotFoundException to the caller instead of producing null.
        HashAlgorithm kHash = CreateEncryptProvider(enEncryptType);
        if (kHash == null)
            return null;

        return GetHashKeyByFile(kHash, strFileName);
    }

    /// <summary>
    /// 透過物件，串流化後，進行Hash魔術雞
    /// </summary>
    /// <param name="kHashAlgorithm"></param>
    /// <param name="kObject"></param>
    /// <returns></returns>
    public static string GetHashKeyByObject(HashAlgorithm kHashAlgorithm, object kObject)
    {
        // ObjectToMemStream leaves the stream positioned at its end; GetHashKeyByStream rewinds
        // it, so the digest covers every serialized byte.
        MemoryStream kMemStream = EncryptionUtility.ObjectToMemStream(kObject);
        if (kMemStream == null)
            return null;

        return GetHashKeyByStream(kHashAlgorithm, kMemStream);
    }

    /// <summary>
    /// 透過檔案進行的hash魔術雞
    /// </summary>
    /// <param name="kHashAlgorithm"></param>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static string GetHashKeyByFile(HashAlgorithm kHashAlgorithm, string strFileName)
    {
        FileStream fileStream = File.Open(strFileName, FileMode.Open);
        if (fileStream == null)
            return null;

        return EncryptionUtility.GetHashKeyByStream(kHashAlgorithm, fileStream);
    }

    /// <summary>
    /// 讀取Hash Key檔案內容為字串
    /// </summary>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static string LoadHashKeyFromHashFile(string strFileName)
    {
        // Reads the whole file and decodes it as UTF-8; the text is returned unchanged, so a file
        // written by WriteHashToFile still ends with the line terminator WriteLine appended.
        FileStream fileStream = File.Open(strFileName, FileMode.Open);
        if (fileStream == null)
            return null;

        byte[] bytes = new byte[fileStream.Length];
        fileStream.Seek(0, SeekOrigin.Begin);
        fileStream.Read(bytes, 0, bytes.Length);
        fileStream.Close();
        fileStream = null;

        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// 透過串流進行Hash魔術雞
    /// </summary>
    /// <param name="kHashAlgorithm"></param>
    /// <param name="kStream"></param>
    /// <returns></returns>
    public static string GetHashKeyByStream(HashAlgorithm kHashAlgorithm, Stream kStream)
    {
        // Both resets put the stream at its start, so the digest covers all of its bytes even
        // straight after a write; the stream must therefore be seekable.
        kStream.Position = 0;
        kStream.Seek(0, SeekOrigin.Begin);

        Byte[] hashBytes = kHashAlgorithm.ComputeHash(kStream);
        string strHashKey = System.Convert.ToBase64String(hashBytes);//strHashKey 是魔術雞的結果

        kHashAlgorithm = null;
        // The stream is disposed here, so callers must not use it afterwards.
        kStream.Dispose();
        kStream.Close();
        kStream = null;

        hashBytes = null;

        // Base64 padding is stripped, so stored and compared hashes must all use this trimmed
        // form. Example: MD5 gives 16 bytes, which encode as 24 characters ending in "==" and come
        // back as 22; SHA1 gives 20 bytes, 28 characters with one "=", trimmed to 27.
        return strHashKey.TrimEnd('=');
    }

    /// <summary>
    /// 物件轉成記憶體串流
    /// </summary>
    /// <param name="kMemObject"></param>
    /// <returns></returns>
    public static MemoryStream ObjectToMemStream(object kMemObject)
    {
        // The stream is returned positioned after the serialized data, so readers must rewind it
        // first; Serialize throws for a type not marked serializable.
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream kStream = new MemoryStream();
        if (kStream == null)
            return null;

        formatter.Serialize(kStream, kMemObject);
        formatter = null;
        return kStream;
    }

    /// <summary>
    /// 將Object轉成記憶體串流資料
    /// </summary>
    /// <param name="kMemObject"></param>
    /// <returns></returns>
    public static byte[] ObjectToByteArray(object kMemObject)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        // Serialize to memory stream.
        MemoryStream kStream = new MemoryStream();
        if (kStream == null)
            return null;

        formatter.Serialize(kStream, kMemObject);
        formatter = null;

        kStream.Seek(0, SeekOrigin.Begin);
        // ToArray copies the whole buffer regardless of position, giving the full payload that
        // ByteArrayToObject and LoadObjectFromFile read back.
        return kStream.ToArray();
    }

    /// <summary>
    /// 將記憶體串流轉成Object物件
    /// </summary>
    /// <param name="arrBytes"></param>
    /// <returns></returns>
    public static object ByteArrayToObject(byte[] arrBytes)
    {
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        // The same binder is set in LoadObjectFromFile, so both readers resolve stored types the
        // same way; the bytes must be BinaryFormatter output such as ObjectToByteArray produces.
        binForm.Binder = new AllowAllAssemblyVersionsDeserializationBinder();

        return binForm.Deserialize(memStream);
    }

    public static T ByteArrayToObject<T>(byte[] arrBytes)
    {
        // The cast throws InvalidCastException when the stored object is not a T.
        return (T)ByteArrayToObject(arrBytes);
    }


    public static byte[] StringToByte(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    public  string ByteToString(byte[] strByte)
    {
        return Encoding.Default.GetString(strByte);
    }

    /// <summary>
    /// 文字是否相符?
    /// </summary>
    /// <param name="strSourceHash"></param>
    /// <param name="strDestHash"></param>
    /// <returns></returns>
    public static bool CheckCompareHash(string strSourceHash, string strDestHash)
    {
        // Ordinal case matters because Base64 tells upper from lower case, and String.Compare is
        // case-sensitive here; two nulls compare equal, and null against a non-null string gives
        // false.
        return String.Compare(strSourceHash, strDestHash) == 0 ? true : false;
    }

    /// <summary>
    /// 寫入Hash至檔案中
    /// </summary>
    /// <param name="strHashKey"></param>
    /// <param name="strFileName"></param>
    /// <returns></returns>
    public static bool WriteHashToFile(string strHashKey, string strFileName)
    {
        // Any exception on the way, such as a denied folder or file, is swallowed and reported
        // only as false.
        bool bResult = true;

        try
        {
            // Get the Directory.
            string strDirName = Path.GetDirectoryName(strFileName);
            if (!Directory.Exists(strDirName))
            {
                Directory.CreateDirectory(strDirName);
            }


            // This constructor overwrites an existing file and writes UTF-8; WriteLine adds a line
            // terminator after the hash.
            StreamWriter fileStream = new StreamWriter(strFileName);
            if (fileStream == null)
                return false;

            fileStream.WriteLine(strHashKey);
            fileStream.Dispose();
            fileStream.Close();
            fileStream = null;
        }
        catch (Exception)
        {
            bResult = false;
        }

        return bResult;
    }

    /// <summary>
    /// 寫入byte陣列到檔案中
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="strFilePath"></param>
    /// <returns></returns>
    public static bool WriteBytesToFile(byte[] bytes, string strFilePath)
    {
        bool bResult = true;

        try
        {
            // Get the Directory.
            string strDirName = Path.GetDirectoryName(strFilePath);
            if (!Directory.Exists(strDirName))
            {
                Directory.CreateDirectory(strDirName);
            }

            //如果檔案存在，刪除檔案
            if (File.Exists(strFilePath))
            {
                // With the old file deleted and FileMode.Create used, the result holds exactly the
                // given bytes.
                File.Delete(strFilePath);
            }

            FileStream fileStream = new FileStream(strFilePath, FileMode.Create);
            fileStream.Seek(0, SeekOrigin.Begin);
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Dispose();
            fileStream.Close();
            fileStream = null;
        }
        catch (Exception kException)
        {
            // Unlike WriteHashToFile, the failure is also logged as a warning with the exception
            // message.
            bResult = false;
            Debug.LogWarning("EncryptionUtility::WriteBytesToFile - Writebytes Error: " + kException.Message);
        }

        return bResult;
    }

    /// <summary>
    /// 寫入物件至檔案中
    /// </summary>
    /// <param name="kObject"></param>
    /// <param name="strFilePath"></param>
    public static void WriteObjectToFile(object kObject, string strFilePath)
    {
        byte[] arrBytes = EncryptionUtility.ObjectToByteArray(kObject);
        // An empty serialization writes nothing and leaves any existing file at the path
        // untouched.
        if((arrBytes != null) && (arrBytes.Length > 0))
            EncryptionUtility.WriteBytesToFile(arrBytes, strFilePath);
    }
    
    /// <summary>
    /// 由檔案取出物件轉成物件
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <returns></returns>
    public static T LoadObjectFromFile<T>(string strFilePath)
    {
        // A missing file yields default(T): null for reference types, a zero value for value
        // types.
        if (!File.Exists(strFilePath))
            return default(T);

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream fileStrean = File.Open(strFilePath, FileMode.Open);
        if (fileStrean == null)
        {
            formatter = null;
            return default(T);
        }

        // Deserialize from file stream.
        formatter.Binder = new AllowAllAssemblyVersionsDeserializationBinder();
        // The freshly opened stream starts at offset 0, so the whole file is read; the cast throws
        // if the stored object is not a T.
        T kMemObject = (T)formatter.Deserialize(fileStrean);
        formatter = null;

        fileStrean.Flush();
        fileStrean.Dispose();
        fileStrean.Close();

        return kMemObject;
    }

    /// <summary>
    /// 由記憶體取出Hash Key
    /// </summary>
    /// <param name="kMemStream"></param>
    /// <returns></returns>
    public static string LoadHashFromHashMemStream(MemoryStream kMemStream)
    {
        // Rewinds so ReadToEnd returns all text, then drops the last two characters; the content
        // must hold at least two, or Substring throws. Example: "abc\r\n" becomes "abc". Closing
        // the reader also closes kMemStream.
        kMemStream.Position = 0;

        StreamReader kStreamReader = new StreamReader(kMemStream);
        string strHashInfo = kStreamReader.ReadToEnd();

        kStreamReader.Close();
        kStreamReader = null;
        kMemStream = null;

        return strHashInfo.Substring(0, strHashInfo.Length-2);
    }
    
    /// <summary>
    /// 將Stream轉成Byte陣列
    /// </summary>
    /// <param name="kStream"></param>
    /// <returns></returns>
    public static byte[] StreamToByteArray(Stream kStream)
    {
        // A write-only stream raises ArgumentException.
        if (!kStream.CanRead)
        {
            throw new System.ArgumentException();
        }

        // We know that Seek should work in our desktop example,
        // but let's just make sure.
        if (kStream.CanSeek)
        {
            kStream.Seek(0, SeekOrigin.Begin);
        }

        byte[] streamBytes = new byte[kStream.Length];
        return streamBytes;
    }

    /// <summary>
    /// 取得檔案的大小(單位為 Byte)
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <returns></returns>
    public static long GetFileSize(string strFilePath)
    {
        if (File.Exists(strFilePath))
        {
            FileInfo fileInfo = new FileInfo(strFilePath);
            if (fileInfo != null)
                return fileInfo.Length;
        }

        // Returns 0 both for a missing file and for an empty one.
        return 0;
    }

    /// <summary>
    /// 複製檔案
    /// </summary>
    /// <param name="strFromPath"></param>
    /// <param name="strToPath"></param>
    public static void CopyFileTo(string strFromPath, string strToPath)
    {
        FileInfo fileInfo = new FileInfo(strFromPath);
        if (fileInfo != null)
        {
            //如果檔案存在，刪除檔案
            if (File.Exists(strToPath))
            {
                // CopyTo without an overwrite flag throws when the target exists, so it is removed
                // first.
                File.Delete(strToPath);
            }

            // The folder is found by deleting the file name text from the path, and Replace
            // removes every occurrence, so that name must not appear elsewhere in the path.
            // Example: "a/b/x.dat" gives "a/b/".
            string strDownloadPath = strToPath.Replace(Path.GetFileName(strToPath), string.Empty);

            //如果資料夾不存在，則建立新資料夾
            if (!Directory.Exists(strDownloadPath))
            {
                Directory.CreateDirectory(strDownloadPath);
            }
            // FileInfo does not check existence, so a missing source throws here from CopyTo.
            fileInfo.CopyTo(strToPath);
        }
    }

    /// <summary>
    /// 搬移檔案
    /// </summary>
    /// <param name="strFromPath"></param>
    /// <param name="strToPath"></param>
    public static void MoveFileTo(string strFromPath, string strToPath)
    {
        FileInfo fileInfo = new FileInfo(strFromPath);
        if (fileInfo != null)
        {
            //如果檔案存在，刪除檔案
            if (File.Exists(strToPath))
            {
                // MoveTo throws when the destination exists, so it is deleted first; unlike
                // CopyFileTo, the destination folder is not created.
                File.Delete(strToPath);
            }
            fileInfo.MoveTo(strToPath);
        }
    }

    /// <summary>
    /// 刪除檔案
    /// </summary>
    /// <param name="strFilePath"></param>
    public static void DeleteFile(string strFilePath)
    {
        //如果檔案存在，刪除檔案
        if (File.Exists(strFilePath))
        {
            File.Delete(strFilePath);
        }
    }
    
    /// <summary>
    /// 是否檔案存在
    /// </summary>
    /// <param name="strFilePath"></param>
    /// <returns></returns>
    public static bool ExistFile(string strFilePath)
    {
        return File.Exists(strFilePath);
    }
}
