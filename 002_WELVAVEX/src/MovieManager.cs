/*
 * Keeps the on-device movie catalogue and compares it with another catalogue. Static helpers
 * resolve directories under Application.persistentDataPath, write a MovieContents with
 * BinaryFormatter, and read it back through a binder limited to catalogue and generic collection
 * types. CheckVerification loads the saved catalogue at persistentDataPath/MovieContents.bytes and
 * sorts clips into added, removed and changed lists. Nested classes and delegates describe load
 * and download-check requests with their callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
///  설//명: 다운로드, 파일 관리 
/// 파일이름: MovieManager.cs
/// </summary>
public class MovieManager : Singleton<MovieManager>
{
	public static string strMovieContentName = "MovieContents";
	public static string strMovieContentExtension = ".bytes";
	
	public override void Initialize()
	{
		if(MovieManager.instance != null)
			DontDestroyOnLoad(this);
	}

	public static bool CheckExistContentFromCacheDir(string strContentName)
	{
		// strContentName is combined with the Movies cache directory, so it is a file name
		// relative to that folder.
		return File.Exists( Path.Combine(GetContentsCachePath(), strContentName) );
	}
	
	public static string GetMovieContentsPath()
	{
		return Application.persistentDataPath;
	}

	public static string GetContentsCachePath()
	{
		return Application.persistentDataPath + "/Movies";
	}

	/// <summary>
	/// Writes to strSavePath/strFileName, creating the directory and replacing any existing file,
	/// so the result holds only this serialization; returns true once written.
	/// </summary>
	public static bool MakeMovieContents(MovieContents kSerializeContents, string strSavePath, string strFileName)
	{
		if( Directory.Exists(strSavePath) == false ) 
			Directory.CreateDirectory(strSavePath);
		
		BinaryFormatter binFormatter = new BinaryFormatter();
		
		if( File.Exists(strSavePath + "/" + strFileName) == true )
			File.Delete(strSavePath + "/" + strFileName); 
		
		FileStream wFile = File.Create(strSavePath + "/" + strFileName);
		
		if(wFile == null)
		{
			binFormatter = null;
			
			return false;
		}
		
		wFile.Seek(0, System.IO.SeekOrigin.Begin);
		
		binFormatter.Serialize(wFile, kSerializeContents);
		binFormatter = null;
		
		wFile.Dispose();
		wFile.Close();
		
		return true;
	}
	
	public static MovieContents LoadMovieContentsFromFile(string strMovieContentPath)
	{
		if(File.Exists(strMovieContentPath) == false)
			return null;
		
		BinaryFormatter binFormatter = new BinaryFormatter();
		// The binder limits which types Deserialize may create; a rejected type raises
		// SerializationException, which this method lets propagate to its caller.
		binFormatter.Binder = new MovieContentsBinder();
		FileStream rFile = File.Open(strMovieContentPath, FileMode.Open);
		
		if(rFile == null)
		{
			binFormatter = null;
			
			return null;
		}
		
		MovieContents kMovieContents = (MovieContents)binFormatter.Deserialize(rFile);
		
		binFormatter = null;
		
		rFile.Dispose();
		rFile.Close();

		return kMovieContents;
	}

	// 컨텐츠 파일에서는 MovieContents 관련 타입과 제네릭 컬렉션만 허용
	private sealed class MovieContentsBinder : SerializationBinder
	{
		/// <summary>
		/// Resolves the type from both names and accepts it only when it lives in the assembly of
		/// MovieContents (covering MovieContents and MovieData) or in the core library's
		/// System.Collections.Generic namespace, which the registry Dictionary needs; names that do
		/// not resolve also throw.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type kType = Type.GetType(typeName + ", " + assemblyName);
			if(kType != null && (kType.Assembly == typeof(MovieContents).Assembly || (kType.Assembly == typeof(object).Assembly && kType.Namespace == "System.Collections.Generic")))
				return kType;
			
			throw new SerializationException("Unexpected type in movie contents: " + typeName);
		}
	}
	
	/// <summary>
	/// Checks the verification.
	/// </summary>
	/// <returns>The verification.</returns>
	/// <param name="kWillCheckContents">Will check contents.</param>
	public VerificationResult CheckVerification(MovieContents kWillCheckContents)
	{
		// A missing catalogue file is treated as an empty one, so every clip in kWillCheckContents
		// comes back as added; kWillCheckContents itself must not be null.
		MovieContents kMovieContentsInCache = LoadMovieContentsFromFile(GetMovieContentsPath() + "/" + strMovieContentName + strMovieContentExtension);
	
		if(kMovieContentsInCache == null)
		{
			kMovieContentsInCache = new MovieContents();
		}

		VerificationResult kValidationResult = new VerificationResult();
		List<MovieContents.MovieData> ltRegisteredClip = new List<MovieContents.MovieData>(kMovieContentsInCache.GetMovieDatasToArray());
		// Example: a saved catalogue {a:h1, b:h2} checked against a new one {b:h3, c:h4} gives
		// removed [a], changed [b with its saved hash h2] and added [c]; clips are matched by
		// extension-less name.
		foreach(MovieContents.MovieData kMovieInCache in ltRegisteredClip)
		{
			MovieContents.MovieData kRegisteredMovieData = kWillCheckContents.GetMovieData(kMovieInCache.strClipName);
			
			if(kRegisteredMovieData == null)
			{
				kValidationResult.ltRemovedDatas.Add(kMovieInCache);
			}
			else
			{
				// The changed list receives the saved entry, not the new one, so its hash is the
				// old value.
				if(kRegisteredMovieData.strClipHash != kMovieInCache.strClipHash)
					kValidationResult.ltChangedDatas.Add(kMovieInCache);
			}
		}
		
		List<MovieContents.MovieData> ltRegisteredMovieClip = new List<MovieContents.MovieData>(kWillCheckContents.GetMovieDatasToArray());
		foreach(MovieContents.MovieData kRegisteredMovieData in ltRegisteredMovieClip)
		{
			MovieContents.MovieData kMovieInCache = kMovieContentsInCache.GetMovieData(kRegisteredMovieData.strClipName);
			if(kMovieInCache == null)
				kValidationResult.ltAddedDatas.Add(kRegisteredMovieData);
		}

		return kValidationResult;
	}

	/// <summary>
	/// Request for a content load carrying the finished and progress callbacks; Clear drops only
	/// the finished callback.
	/// </summary>
	public class ContentPackage
	{
		public string strContentPath = string.Empty;
		public OnEvent_LoadFinished kCallback_Finished;
		public OnEvent_LoadProgress kCallback_Progress;
		
		public ContentPackage(string _strContentPath, OnEvent_LoadFinished _kCallback_Finished, OnEvent_LoadProgress _kCallback_Progress)
		{
			strContentPath = _strContentPath;
			kCallback_Finished = _kCallback_Finished;
			kCallback_Progress = _kCallback_Progress;
		}
		
		public void Clear()
		{
			kCallback_Finished = null;
		}
	}
	
	/// <summary>
	/// Result of a download check for strContentPath; bNeedUpdate and lContentsSize start at false
	/// and 0, and Clear drops only the callback.
	/// </summary>
	public class ValidDownloadResult
	{
		public string strContentPath = string.Empty;
		public OnEvent_NeedDownLoadResult kCallback_Result;
		public bool bNeedUpdate = false;
		public long lContentsSize = 0;
		
		public ValidDownloadResult(string _strContentPath, OnEvent_NeedDownLoadResult _kCallback_Result)
		{
			strContentPath = _strContentPath;
			kCallback_Result = _kCallback_Result;
		}

		public void Clear()
		{
			kCallback_Result = null;
		}
	}

	public delegate void OnEvent_ErrorMessage(string strErrorMessage);
	public OnEvent_ErrorMessage kCallback_ErrorMessage;
	
	public delegate void OnEvent_NeedDownLoadResult(ValidDownloadResult kValidateResult);

	public delegate void OnEvent_LoadFinished(ContentPackage kLoadedContens);

	public delegate void OnEvent_LoadProgress(string strContentName, float fProgress);

	/// <summary>
	/// Output of CheckVerification; WasChanged reports whether any of its three lists is non-empty.
	/// </summary>
	public class VerificationResult
	{
		public List<MovieContents.MovieData> ltAddedDatas = new List<MovieContents.MovieData>();
		public List<MovieContents.MovieData> ltRemovedDatas = new List<MovieContents.MovieData>();
		public List<MovieContents.MovieData> ltChangedDatas = new List<MovieContents.MovieData>();
		
		public bool WasChanged()
		{
			if(ltAddedDatas.Count > 0 || ltRemovedDatas.Count > 0 || ltChangedDatas.Count > 0)
				return true;
			
			return false;
		}
	}
	
	public List<ContentPackage> ltWillLoadContents = new List<ContentPackage>();
	public List<ValidDownloadResult> ltValidDownloadResults = new List<ValidDownloadResult>();
}
