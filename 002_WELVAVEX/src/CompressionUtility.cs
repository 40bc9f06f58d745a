using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Unpacks zip packages (the bundle extension package) with SharpZipLib.
/// </summary>
public class CompressionUtility
{
	/// <summary>
	/// Reports the file just written and the share of entries done; the last call has 1.
	/// </summary>
	public delegate void OnEvent_ExtractProgress(string strExtractFile, float fExtractProgress);

	/// <summary>
	/// Extracts every file of the zip into strTargetDir, keeping the folders inside the zip. The
	/// work is done before the call returns, entry by entry, so the callbacks run on the caller's
	/// thread; an empty password means none.
	/// </summary>
	public static void ExtractFromFileAsync(string strZipFile, string strPassword, string strTargetDir, OnEvent_ExtractProgress kCallback_Progress)
	{
		using (ZipFile kZipFile = new ZipFile(strZipFile))
		{
			if (!string.IsNullOrEmpty(strPassword))
				kZipFile.Password = strPassword;

			long lEntryCount = kZipFile.Count;
			long lDoneCount = 0;
			string strLastFile = string.Empty;
			foreach (ZipEntry kEntry in kZipFile)
			{
				++lDoneCount;
				if (!kEntry.IsFile)
					continue;

				strLastFile = Path.Combine(strTargetDir, kEntry.Name);
				string strDir = Path.GetDirectoryName(strLastFile);
				if (!string.IsNullOrEmpty(strDir))
					Directory.CreateDirectory(strDir);
				using (Stream kInput = kZipFile.GetInputStream(kEntry))
				using (FileStream kOutput = File.Create(strLastFile))
					kInput.CopyTo(kOutput);

				if (kCallback_Progress != null && lDoneCount < lEntryCount)
					kCallback_Progress(strLastFile, (float)lDoneCount / lEntryCount);
			}

			if (kCallback_Progress != null)
				kCallback_Progress(strLastFile, 1f);
		}
	}
}
