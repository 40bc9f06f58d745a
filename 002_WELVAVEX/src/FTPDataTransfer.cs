using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;

public class FTPDataTransfer
{
    public delegate void Callback_OnFinished(string strFileName);                                       //回傳檔案名稱，事件回傳(無回傳值)
    /// <summary>
    /// Receives a file name and a progress fraction; the downloads pass the remote name,
    /// UploadToServer the local path.
    /// </summary>
    public delegate void Callback_OnProgress(string strFileName, float fProgress);                      //回傳進度的類型，事件回傳(無回傳值)

    private string strAddressPrefix = "ftp://";                                                 //FTP協定
    /// <summary>
    /// Joined with the port after a colon into every request URI; the port is kept as a string and
    /// inserted verbatim.
    /// </summary>
    private string strHostAddress = string.Empty;                                               //連線主機的IP
    private string strPortNumber = string.Empty;                                                //連線主機的Port

    private string strUserName;                                                                 //連線主機的帳號
    private string strPassword;                                                                 //連線主機的密碼

    /// <summary>
    /// Size of each read in the transfer loops, so a progress callback fires once per read of up to
    /// this many bytes.
    /// </summary>
    private int iStreamBufferSize = 2048;                                                       //接受串流的檔案大小

    /// <summary>
    /// 初始化
    /// </summary>
    public bool Initialize(string _strHostAddress, string _strPortNumber, string _strUserName, string _strPassword)
    {
        // Only stores the values; nothing connects here, so a bad host or login first shows up as
        // a logged error on the next request, and the method always returns true.
        strHostAddress              = _strHostAddress;
        strPortNumber               = _strPortNumber;
        strUserName                 = _strUserName;
        strPassword                 = _strPassword;

        return true;
    }

    /// <summary>
    /// 從伺服器上下載Assetbundle檔案
    /// </summary>
    /// <param name="strRemoteFile">下載的檔案</param>
    /// <param name="strLocalFile">下載後存放位置</param>
    public void DownloadFromServer(string strRemoteFile, string strLocalFile, Callback_OnProgress kCallbackProgress = null)
    {
        try
        {
            // A size of 0, or the -1 GetFileSize returns on failure, ends the call before any
            // local file is created, so empty remote files are never downloaded.
            long iFileSize = GetFileSize(strRemoteFile);  // 要下載的檔案大小
            if (iFileSize <= 0)
                return;

            //建立遠端的檔案
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strRemoteFile);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials      = new NetworkCredential(strUserName, strPassword);

            // Binary mode keeps bytes unchanged, passive mode has the client open the data
            // connection, and KeepAlive lets the control connection be reused by later requests.
            kFtpWebRequest.UseBinary        = true;
            kFtpWebRequest.UsePassive       = true;
            kFtpWebRequest.KeepAlive        = true;
            kFtpWebRequest.Method           = WebRequestMethods.Ftp.DownloadFile;


            // GetResponse sends the command and throws WebException when the server rejects it,
            // for example for a missing file; the outer catch logs that.
            FtpWebResponse kFtpWebResponse  = (FtpWebResponse)kFtpWebRequest.GetResponse();
            Stream ftpStream                = kFtpWebResponse.GetResponseStream();
            // FileMode.Create overwrites any existing local file before the first chunk arrives.
            FileStream fileStream           = new FileStream(strLocalFile, FileMode.Create);

            // 接受下載檔案的串流
            byte[] kDataBuffer              = new byte[iStreamBufferSize];

            //接受檔案串流的資料大小
            int iDataSize                   = ftpStream.Read(kDataBuffer, 0, iStreamBufferSize);

            //下載檔案的容量-大小
            int iFileTransferByte           = 0;

            // If reading or writing fails mid-transfer, the partial local file is deleted; the
            // closing steps after the catch still run.
            try
            {
                //當接受檔案的大小大於0
                while (iDataSize > 0)
                {
                    //寫入本地檔案
                    fileStream.Write(kDataBuffer, 0, iDataSize);

                    //重複讀取下一個檔案串流大小
                    iDataSize = ftpStream.Read(kDataBuffer, 0, iStreamBufferSize);

                    //讀取出檔案串流的大小
                    iFileTransferByte += iDataSize;

                    // The fraction is the counted bytes over the size reported by GetFileSize.
                    if (kCallbackProgress != null)
                        kCallbackProgress(strRemoteFile, (float)iFileTransferByte / (float)iFileSize);
                }
            }
            catch (Exception kException)
            {
                Debug.Log(kException.ToString());
                fileStream.Close();
                File.Delete(strLocalFile);
            }

            fileStream.Close();
            ftpStream.Close();
            kFtpWebResponse.Close();
            kFtpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }
    }

    /// <summary>
    /// 從伺服器上下載Assetbundle檔案
    /// </summary>
    /// <param name="strRemoteFile">下載的檔案</param>
    public byte[] DownloadFromServerToMemory(string strRemoteFile, Callback_OnProgress kCallbackProgress = null)
    {
        try
        {
            // Same size check as DownloadFromServer: zero or a failed size query returns null
            // without opening a transfer.
            long iFileSize = GetFileSize(strRemoteFile);  // 要下載的檔案大小
            if (iFileSize <= 0)
                return null;

            //建立遠端的檔案
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strRemoteFile);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            kFtpWebRequest.Method = WebRequestMethods.Ftp.DownloadFile;


            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            Stream ftpStream = kFtpWebResponse.GetResponseStream();

            //建立記憶體串流
            byte[] hashInfo;
            // The whole file is held in memory, so memory use grows with the remote file size.
            MemoryStream memoryStream = new MemoryStream();

            // 接受下載檔案的串流
            byte[] kDataBuffer = new byte[iStreamBufferSize];

            //接受檔案串流的資料大小
            int iDataSize = ftpStream.Read(kDataBuffer, 0, iStreamBufferSize);

            //下載檔案的容量-大小
            int iFileTransferByte = 0;

            try
            {
                //當接受檔案的大小大於0
                while (iDataSize > 0)
                {
                    //寫入記憶體串流
                    memoryStream.Write(kDataBuffer, 0, iDataSize);

                    //重複讀取下一個檔案串流大小
                    iDataSize = ftpStream.Read(kDataBuffer, 0, iStreamBufferSize);

                    //讀取出檔案串流的大小
                    iFileTransferByte += iDataSize;

                    if (kCallbackProgress != null)
                        kCallbackProgress(strRemoteFile, (float)iFileTransferByte / (float)iFileSize);
                }

                // ToArray copies the accumulated bytes, so the array stays valid after the stream
                // is closed below.
                hashInfo = memoryStream.ToArray();
            }
            catch (Exception kException)
            {
                Debug.Log(kException.ToString());
                // A failure during the copy returns null rather than partial bytes.
                return null;
            }
             
            memoryStream.Close();
            ftpStream.Close();
            kFtpWebResponse.Close();
            kFtpWebRequest = null;

            return hashInfo;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
            return null;
        }
    }

    /// <summary>
    /// 上傳Assetbundle檔案至伺服器上
    /// </summary>
    /// <param name="strRemoteFile">上傳的位置與檔名</param>
    /// <param name="strLocalFile">被上傳的檔案路徑</param>
    public void UploadToServer(string strRemoteFile, string strLocalFile, Callback_OnProgress kCallbackProgress = null)
    {
        try
        {
            //建立遠端的檔案
            FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strRemoteFile);

            //透過FTP連線，使用者和密碼認證
            ftpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            ftpWebRequest.UseBinary = true;
            ftpWebRequest.UsePassive = true;
            ftpWebRequest.KeepAlive = true;
            // UploadFile sends the data through the request stream, so no response stream is read
            // and no size check is made first.
            ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;

            Stream ftpStream;

            //取得目地檔案(AssetBundle檔案)，寫入檔案串流
            ftpStream = ftpWebRequest.GetRequestStream();

            //把本底的檔案寫入串流中
            FileStream fileStream = new FileStream(strLocalFile, FileMode.Open);
            // FileMode.Open requires the local file to exist; otherwise the exception reaches the
            // outer catch and is logged.
            byte[] dataBuffer = new byte[iStreamBufferSize];

            //讀取第一個檔案串流的大小
            int iDataSize = fileStream.Read(dataBuffer, 0, iStreamBufferSize);

            // 上傳檔案的容量-大小
            int iFileTransferByte = 0;

            try
            {
                //當接受檔案的大小不為0
                while (iDataSize != 0)
                {
                    //寫入到FTP目地檔案中
                    ftpStream.Write(dataBuffer, 0, iDataSize);

                    //重複讀取下一個檔案串流大小
                    iDataSize = fileStream.Read(dataBuffer, 0, iStreamBufferSize);

                    //讀取出檔案串流的大小
                    iFileTransferByte += iDataSize;

                    //更新顯示在進度條上
                    if (kCallbackProgress != null)
                        kCallbackProgress(strLocalFile, (float)iFileTransferByte / (float)fileStream.Length);
                }
            }
            catch (Exception kException)
            {
                // On a failure mid-upload the request is aborted and the partial remote file is
                // removed through DeleteFromServer, which opens a request of its own.
                Debug.Log(kException.ToString());
                fileStream.Close();
                ftpWebRequest.Abort();
                DeleteFromServer(strRemoteFile);
            }

            //讀取檔案結束
            fileStream.Close();

            //FTP結束
            ftpStream.Close();

            // The fraction reported above is measured against the local file's length, not a
            // server value.
            ftpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }
    }

    /// <summary>
    /// 從伺服器中刪除檔案-檔案與資料夾(檔案或資料夾必須為空的)
    /// </summary>
    /// <param name="strFileName"></param>
    public void DeleteFromServer(string strFileName)
    {
        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strFileName);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            // DeleteFile issues a file delete; any error, such as a missing file, is logged and
            // the method returns normally.
            kFtpWebRequest.Method = WebRequestMethods.Ftp.DeleteFile;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            kFtpWebResponse.Close();
            kFtpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }
    }

    /// <summary>
    /// 更改伺服器上的檔案名稱
    /// </summary>
    /// <param name="strCurrentFileName"></param>
    /// <param name="strNewFileName"></param>
    public void ChangeFileName(string strCurrentFileName, string strNewFileName)
    {
        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strCurrentFileName);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            kFtpWebRequest.Method = WebRequestMethods.Ftp.Rename;
            // The URI carries the current name and RenameTo the new one; a rejected rename is only
            // logged.
            kFtpWebRequest.RenameTo = strNewFileName;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            kFtpWebResponse.Close();
            kFtpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }
    }

    /// <summary>
    /// 是否存在伺服器檔案
    /// </summary>
    /// <param name="strRemoteFile"></param>
    /// <returns></returns>
    public bool IsExistFileFromServer(string strRemoteFile)
    {
        // The listing is requested for strRemoteFile itself; a null or empty result, which
        // includes the null GetDirectoryList returns on error, means false.
        string[] strDirList = GetDirectoryList(strRemoteFile);
        if (strDirList == null || strDirList.Length <= 0)
            return false;

        List<string> kFileList = new List<string>(strDirList);
 
        // Both sides are lowercased, so "A.DAT" matches "a.dat"; the empty entry left by the
        // listing's split never matches a non-empty name.
        string strResult = kFileList.Find(x => x.ToLower() == Path.GetFileName(strRemoteFile).ToLower());
        return strResult != null ? true : false;
    }

    /// <summary>
    /// 取得伺服器檔案的大小
    /// </summary>
    /// <param name="strRemoteFile"></param>
    /// <returns></returns>
    public long GetFileSize (string strRemoteFile)
    {
        try
        {
            long lFileSize = -1;
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strRemoteFile);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            kFtpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            // ContentLength carries the size the server reports; -1 is returned on any failure,
            // which both downloads treat as nothing to fetch.
            lFileSize = kFtpWebResponse.ContentLength;

            kFtpWebResponse.Close();
            kFtpWebRequest = null;

            return lFileSize;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }

        return -1;
    }

    /// <summary>
    /// 建立伺服器中的檔案資料夾的目錄名稱
    /// </summary>
    /// <param name="strDirectoryName"></param>
    public void CreateDirectory(string strDirectoryName)
    {
        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strDirectoryName);
            
            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            // MakeDirectory creates the folder named by the URI; any error reply is logged and
            // ignored.
            kFtpWebRequest.Method = WebRequestMethods.Ftp.MakeDirectory;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            kFtpWebResponse.Close();
            kFtpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }
    }

    /// <summary>
    /// 取得檔案最後修改的時間
    /// </summary>
    /// <param name="strFileName"></param>
    public string GetFileLastModified(string strFileName)
    {
        // Stays empty when the request fails, so an empty string means no date was obtained.
        string kDate = string.Empty;

        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strFileName);
            
            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            kFtpWebRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            // MMMM gives the full month name in the current culture, dd the zero-padded day and
            // yyyy the four-digit year.
            if (kFtpWebResponse != null)
                kDate = kFtpWebResponse.LastModified.ToString("MMMM dd, yyyy");

            kFtpWebResponse.Close();
            kFtpWebRequest = null;
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }

        return kDate;
    }

    /// <summary>
    /// 透過Ftp取得該目錄的目錄列表 
    /// </summary>
    /// <param name="strDirectory"></param>
    public string[] GetDirectoryList(string strDirectory)
    {
        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + strDirectory);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            kFtpWebRequest.Method = WebRequestMethods.Ftp.ListDirectory;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            Stream ftpStream = kFtpWebResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(ftpStream);

            string kDirList = null;

            try
            {
                // Peek returns -1 at the end of the stream; an error partway keeps the lines
                // already read.
                while (streamReader.Peek() != -1)
                {
                    // Each line gets a trailing '|', so the split below yields one extra empty
                    // entry. Example: lines "a" and "b" build "a|b|", which splits into "a", "b"
                    // and "". A name holding '|' would be split apart.
                    kDirList += streamReader.ReadLine() + "|";
                }
            }
            catch (Exception kException)
            {
                Debug.Log(kException.ToString());
            }

            streamReader.Close();
            ftpStream.Close();
            kFtpWebResponse.Close();

            kFtpWebRequest = null;

            // An empty listing leaves kDirList null, so null stands for both an empty folder and a
            // failure.
            if (kDirList != null)
                return kDirList.Split("|".ToCharArray());
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }

        return null;
    }


    /// <summary>
    /// 透過Ftp取得該目錄的目錄詳細內容
    /// </summary>
    /// <param name="directory"></param>
    public string[] GetDirectoryListDetailed(string directory)
    {
        try
        {
            FtpWebRequest kFtpWebRequest = (FtpWebRequest)WebRequest.Create(strAddressPrefix + strHostAddress + ":" + strPortNumber + "/" + directory);

            //透過FTP連線，使用者和密碼認證
            kFtpWebRequest.Credentials = new NetworkCredential(strUserName, strPassword);

            kFtpWebRequest.UseBinary = true;
            kFtpWebRequest.UsePassive = true;
            kFtpWebRequest.KeepAlive = true;
            // Same flow as GetDirectoryList, but ListDirectoryDetails returns one descriptive line
            // per entry in the server's own format rather than bare names.
            kFtpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

            FtpWebResponse kFtpWebResponse = (FtpWebResponse)kFtpWebRequest.GetResponse();
            Stream ftpStream = kFtpWebResponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(ftpStream);

            string kDirList = null;

            try
            {
                while (streamReader.Peek() != -1)
                {
                    // Joined with '|' as in GetDirectoryList, so the split result also ends with
                    // an empty entry.
                    kDirList += streamReader.ReadLine() + "|";
                }
            }
            catch (Exception kException)
            {
                Debug.Log(kException.ToString());
            }

            streamReader.Close();
            ftpStream.Close();
            kFtpWebResponse.Close();

            kFtpWebRequest = null;

            if (kDirList != null)
                return kDirList.Split("|".ToCharArray());
        }
        catch (Exception kException)
        {
            Debug.Log(kException.ToString());
        }

        return null;
    }
}
