/*
 * Serializable catalogue of movie clips keyed by file name without extension, with each entry
 * carrying its extension, hash and size. AddMovieData normalizes names on insert, and lookup,
 * existence checks and removal all expect that extension-less key. MovieManager saves and loads
 * this object with BinaryFormatter and diffs two catalogues by these keys and hashes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class MovieContents
{
	[System.Serializable]
	public class MovieData
	{
		public string strClipName;
		public string strClipExtension;
		public string strClipHash;
		public long lClipsize;
		
		/// <summary>
		/// BinaryFormatter does not write this field, so a loaded entry always has it false.
		/// </summary>
		[NonSerialized]
		public bool bFoldOutOnEditor = false;

		/// <summary>
		/// Leaves strClipExtension unset; AddMovieData fills it by splitting strClipName.
		/// </summary>
		public MovieData(string _strClipName, long _lClipsize, string _strClipHash)
		{
			strClipName = _strClipName;
			strClipHash = _strClipHash;
			lClipsize = _lClipsize;
		}

		public string GetMovieFileName()
		{
			return strClipName + strClipExtension;
		}
	}
	
	public Dictionary<string, MovieData> dicMovieClipRegistry = new Dictionary<string, MovieData>();
	
	// 등록
	public void AddMovieData(MovieData kMovieData)
	{
		// Skips null entries, empty names and duplicates by base name: once "intro.mp4" is stored
		// under the key "intro", adding "intro.mov" is ignored.
		if(kMovieData == null || string.IsNullOrEmpty(kMovieData.strClipName) == true || CheckExistMovie(Path.GetFileNameWithoutExtension(kMovieData.strClipName)) == true)
			return;

		kMovieData.strClipExtension = Path.GetExtension(kMovieData.strClipName);
		kMovieData.strClipName = Path.GetFileNameWithoutExtension(kMovieData.strClipName);
		
		dicMovieClipRegistry.Add(kMovieData.strClipName, kMovieData);
	}
	
	public void AddMovieData(string strClipName, long lClipsize, string strClipHash)
	{
		AddMovieData(new MovieData(strClipName, lClipsize, strClipHash));
	}
	
	public MovieData GetMovieData(string strClipName)
	{
		MovieData kRegisteredClip = null;
		if(dicMovieClipRegistry.TryGetValue(strClipName, out kRegisteredClip) == false)
			return null;
		
		return kRegisteredClip;
	}
	
	public MovieData[] GetMovieDatasToArray() 
	{
		List<MovieData> ltRegisteredClip = new List<MovieData>();
		
		// Clip설정값 읽기
		IDictionaryEnumerator kDictEnumerator = (IDictionaryEnumerator) dicMovieClipRegistry.GetEnumerator();
		while(kDictEnumerator.MoveNext())
		{
			ltRegisteredClip.Add(kDictEnumerator.Value as MovieData);
		}

		return ltRegisteredClip.ToArray();
	}
	
	public bool CheckExistMovie(string strClipName)
	{
		MovieData kRegisteredClip = null;
		if(dicMovieClipRegistry.TryGetValue(strClipName, out kRegisteredClip) == true)
			return true;
		
		return false;
	}
	
	public void RemoveMovieData(string strClipName)
	{
		if(CheckExistMovie(strClipName) == true)
			dicMovieClipRegistry.Remove(strClipName);
	}
	
	public void RemoveAll()
	{
		dicMovieClipRegistry.Clear();
	}
}
