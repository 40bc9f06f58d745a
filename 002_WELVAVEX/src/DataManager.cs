/*
 * Reads and writes files under a per-platform data folder, optionally inside a theme subfolder.
 * GetDataPath picks the folder, and the other methods build on it to save text or bytes, check for
 * files, load them, list them or delete the folder's top-level files.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 데이터 디렉토리 처리
/// </summary>
public class DataManager
{
	public static string GetDataPath(string ThemeName = "")
	{
		// A non-empty theme becomes a subfolder, so "Skin" yields the base path plus "Skin/"; an
		// empty theme leaves only the base path.
		if (ThemeName.Length > 0)
		{
			ThemeName += "/";
		}

		string path = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			path = Application.persistentDataPath + "/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Drops the last five characters of dataPath, then its last segment, and appends
			// Documents: "/a/b/App.app/Data" becomes "/a/b/Documents/".
			string dataPath = Application.dataPath.Substring( 0, Application.dataPath.Length - 5 );
			dataPath = dataPath.Substring( 0, dataPath.LastIndexOf( '/' ) );
			path = dataPath + "/Documents/";
		}
		else
		{
			path = Application.persistentDataPath + "/";
		}
		return path + ThemeName;
	}

	/// <summary>
	/// 데이터 디렉토리의 파일을 모두 삭제
	/// </summary>
	public static void DeleteRepository()
	{
		string dataPath = GetDataPath(string.Empty);
		if (Directory.Exists(dataPath))
		{
			Debug.LogWarning("Exists");
			DirectoryInfo di = new DirectoryInfo(dataPath);
			// GetFiles is not recursive, so theme subfolders and the files inside them are kept.
			foreach (FileInfo fi in di.GetFiles())
			{
				Debug.LogWarning("Delete File : " + fi.FullName);
				fi.Delete();
			}
		}
		else
		{
			Debug.LogWarning("Not Exists : " + dataPath);
		}
	}

	public static void SetData(string FileName, string Data, string ThemeName = "")
	{
		string dataPath = GetDataPath(ThemeName);
		// Every "Assets" in the path turns into "Data/", and a path without it is unchanged. The
		// readers and ExistData apply the same rewrite, so they find what SetData wrote.
		dataPath = dataPath.Replace("Assets", "Data/");

		Directory.CreateDirectory(dataPath);
		// The writer overwrites any existing file, and WriteLine appends a newline that GetData
		// strips off again.
		using (StreamWriter sr = new StreamWriter(dataPath + FileName))
		{
			sr.WriteLine(Data);
			sr.Close();
			sr.Dispose();
		}
	}

	public static string SetData(string FileName, byte[] Datas, string ThemeName = "")
	{
		string dataPath = GetDataPath(ThemeName);
		dataPath = dataPath.Replace("Assets", "Data/");

		Directory.CreateDirectory(dataPath);

		Debug.Log("SetData : " + dataPath + FileName);
		using (FileStream fs = File.Create(dataPath + FileName))
		{
			// File.Create truncates an existing file; the whole array is written, and the full
			// path is returned.
			fs.Seek(0, SeekOrigin.Begin);
			fs.Write(Datas, 0, Datas.Length);
			fs.Close();
			fs.Dispose();
		}
		return dataPath + FileName;
	}

	public static bool ExistData(string FileName, string ThemeName = "")
	{
		string dataPath = GetDataPath(ThemeName);
		dataPath = dataPath.Replace("Assets", "Data/");

		if (File.Exists(dataPath + FileName))
		{
			return true;
		}
		return false;
	}

	public static string GetData(string FileName, string ThemeName = "")
	{
		string Data = string.Empty;
		string dataPath = GetDataPath(ThemeName);
		dataPath = dataPath.Replace("Assets", "Data/");

		// Creates the folder as a side effect; a missing file yields an empty string.
		Directory.CreateDirectory(dataPath);
		if (File.Exists(dataPath + FileName))
		{
			using (StreamReader sr = new StreamReader(dataPath + FileName))
			{
				string line = sr.ReadToEnd();
				// Removes only the one trailing newline that SetData's WriteLine added.
				if (line.EndsWith(System.Environment.NewLine, System.StringComparison.Ordinal))
				{
					line = line.Substring(0, line.Length - System.Environment.NewLine.Length);
				}

				Data += line;

				sr.Close();
				sr.Dispose();
			}
		}
		return Data;
	}


	public static byte[] GetDataBytes(string FileName, string ThemeName = "")
	{
		string dataPath = GetDataPath(ThemeName);
		dataPath = dataPath.Replace("Assets", "Data/");
		byte[] Datas;

		Directory.CreateDirectory(dataPath);
		// Reads at most 10 MiB: once readCount reaches zero, Read returns 0 and the loop stops, so
		// a larger file returns only its first 10 MiB.
		const int MAX_FILE_SIZE = 1024 * 1024 * 10;

		Datas = new byte[MAX_FILE_SIZE];

		int bytesRead = 0;
		int readCount = Datas.Length;
		if (File.Exists(dataPath + FileName))
		{
			using (FileStream fs = File.OpenRead(dataPath + FileName))
			{
				while (true)
				{
					int part = 0;
					part = fs.Read(Datas, bytesRead, readCount);
					if (part <= 0)
						break;

					// blockSize를 다채우지 않았다면 처리.
					bytesRead += part;
					readCount -= part;
				}
				fs.Close();
				fs.Dispose();
			}
		}
		List<byte> Temp = new List<byte>();
		Temp.AddRange(Datas);
		// Trims the buffer to the bytes actually read, so a 3000-byte file keeps 3000 bytes and a
		// missing file gives an empty array.
		Temp.RemoveRange(bytesRead, Temp.Count - bytesRead);

		return Temp.ToArray();
	}

	public static string[] GetFilesInDirectory(string ThemeName = "")
	{
		if (ThemeName.Length > 0)
		{
			ThemeName += "/";
		}

		string dataPath = GetDataPath(ThemeName);

		return Directory.GetFiles(dataPath);
	}
}
