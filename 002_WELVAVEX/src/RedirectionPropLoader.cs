/*
 * Keeps a registry of client versions grouped by server, and reads that registry back from bytes.
 * ForwardContent holds ConnectionProperty entries per ValidServerType and compares versions only
 * by their second dot-separated segment, ignoring case. RedirectionPropLoader writes a
 * ForwardContent through EncryptionUtility. To load one, a coroutine fetches bytes with WWW, first
 * from the local path of the given URI and otherwise from the URI itself. It deserializes them
 * with BinaryFormatter under a binder that accepts only the registry's own types and generic
 * collections of them, then hands the result to the caller's callback.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Instances are written with binary serialization, so renaming, retyping or removing fields
/// affects reading content written before the change.
/// </summary>
[Serializable()]
public class ConnectionProperty
{
	public enum ValidServerType : int
	{
		WELMEZA_QA_SERVER,
		WELMEZA_REV_SERVER,
		WELMEZA_LIVE_SERVER,
	}

	public ValidServerType enServer = ValidServerType.WELMEZA_QA_SERVER;
	public string strVersion = string.Empty;
	public bool bForwardIOS = false;
	public bool bForwardAOS = false;

	public ConnectionProperty(ValidServerType _enServer, string _strVersion, bool _bForwardIOS, bool _bForwardAOS)
	{
		this.enServer = _enServer;
		this.strVersion = _strVersion;
		this.bForwardIOS = _bForwardIOS;
		this.bForwardAOS = _bForwardAOS;
	}
}

[Serializable()]
public class ForwardContent
{
	/// <summary>
	/// Each server type maps to its own list. A server with no added versions has no key at all,
	/// which GetVersionsByServerToArray reports as null.
	/// </summary>
	System.Collections.Generic.Dictionary<ConnectionProperty.ValidServerType,
		System.Collections.Generic.List<ConnectionProperty>> dicForwardRegistry
			= new System.Collections.Generic.Dictionary<ConnectionProperty.ValidServerType,
			System.Collections.Generic.List<ConnectionProperty>>();

	/// <summary>
	/// 접속해야하는 서버 별 버전을 추가합니다.
	/// </summary>
	public void AddVersionByServer(ConnectionProperty.ValidServerType enServerType,
		string strVersion, bool bPlatformIOS, bool bPlatformAOS)
	{
		// A version is skipped when empty, or when any server already holds a version with the
		// same second segment. For example, "1.4.0" is refused once "1.4.2" is registered under
		// any server.
		if (string.IsNullOrEmpty(strVersion) || CheckExistanceVersion(strVersion))
		{ return; }

		System.Collections.Generic.List<ConnectionProperty> lstConnectionPropertyByServer = null;

		if (!dicForwardRegistry.TryGetValue(enServerType, out lstConnectionPropertyByServer))
		{
			lstConnectionPropertyByServer = new System.Collections.Generic.List<ConnectionProperty>();
			dicForwardRegistry.Add(enServerType, lstConnectionPropertyByServer);
		}

		lstConnectionPropertyByServer.Add(new ConnectionProperty(enServerType, strVersion, bPlatformIOS, bPlatformAOS));
	}

	/// <summary>
	/// 해당 서버에서 ConnectionProperty를 삭제합니다. .. 보통 쓰지 마시오
	/// </summary>
	public bool RemoveConnectionPropertyFromServer(ConnectionProperty.ValidServerType enServerType, string strVersion)
	{
		// Works on a copy of the server's list, or on an empty list when the server has no entry.
		// The copy must replace the dictionary entry after removal for the change to take effect.
		// Only the first match by second segment is removed.
		System.Collections.Generic.List<ConnectionProperty> lstConnectionPropertyByServer =
			new System.Collections.Generic.List<ConnectionProperty>(GetVersionsByServerToArray(enServerType) ?? new ConnectionProperty[0]);

		if (lstConnectionPropertyByServer.Count <= 0) { return false; }

		int nFindedIndex = lstConnectionPropertyByServer.FindIndex(
			 (x) => GetMinorVersion(x.strVersion).ToLower() == GetMinorVersion(strVersion).ToLower());

		if (nFindedIndex < 0) { return false; }

		lstConnectionPropertyByServer.RemoveAt(nFindedIndex);

		// 리스트 지웠으니 갱신 .. 꼭 해줘야 됨 .
		dicForwardRegistry.Remove(enServerType);
		dicForwardRegistry.Add(enServerType, lstConnectionPropertyByServer);

		return true;
	}

	/// <summary>
	/// 버전을 입력하시면 Minor버전만 빼고 체크합니다.
	/// </summary>
	public string GetMinorVersion(string strVersion)
	{
		// "1.4.2" yields "4". A string without '.' makes the [1] index throw
		// IndexOutOfRangeException, and null throws on Split.
		return strVersion.Split('.')[1];
	}

	public ConnectionProperty[] GetVersionsByServerToArray(ConnectionProperty.ValidServerType enServerType)
	{
		System.Collections.Generic.List<ConnectionProperty> lstConnectionPropertyByServer;

		if (!dicForwardRegistry.TryGetValue(enServerType, out lstConnectionPropertyByServer))
		{
			return null;
		}

		// Returns a new array, so changing it does not alter the registry.
		return lstConnectionPropertyByServer.ToArray();
	}

	public ConnectionProperty GetConnectionPropertyByVersion(string strVersion)
	{
		// Walks every server in dictionary order and returns the first entry whose second segment
		// matches, so the result can come from any server group.
		System.Collections.IDictionaryEnumerator itrFindDictionary = dicForwardRegistry.GetEnumerator();

		while (itrFindDictionary.MoveNext())
		{
			System.Collections.Generic.List<ConnectionProperty> lstConnectionPropertyByServer =
				itrFindDictionary.Value as System.Collections.Generic.List<ConnectionProperty>;

			if (lstConnectionPropertyByServer == null ||
				lstConnectionPropertyByServer.Count <= 0)
			{ continue; }

			ConnectionProperty[] arrFinded = lstConnectionPropertyByServer.ToArray();

			foreach (ConnectionProperty eachProperty in arrFinded)
			{
				if (GetMinorVersion(strVersion).ToLower() == GetMinorVersion(eachProperty.strVersion).ToLower())
				{
					// Minor 버전까지만 비교
					return eachProperty;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 버전을 입력하시면 해당 버전이 존재하는지 아닌지 합니다.
	/// </summary>
	public bool CheckExistanceVersion(string strVersion)
	{
		return (GetConnectionPropertyByVersion(strVersion) == null) ? false : true;
	}

	/// <summary>
	/// Branch and non-branch server types map to the same group. Any other value falls back to the
	/// QA group.
	/// </summary>
	public static ConnectionProperty.ValidServerType ConvServerTypeToValidateType(SERVER_TYPE enServerType)
	{
		switch (enServerType)
		{
			case SERVER_TYPE.WELMEZA_QA_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER:
				{
					return ConnectionProperty.ValidServerType.WELMEZA_QA_SERVER;
				}
			case SERVER_TYPE.WELMEZA_REV_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER:
				{
					return ConnectionProperty.ValidServerType.WELMEZA_REV_SERVER;
				}
			case SERVER_TYPE.WELMEZA_LIVE_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER:
				{
					return ConnectionProperty.ValidServerType.WELMEZA_LIVE_SERVER;
				}
		}

		return ConnectionProperty.ValidServerType.WELMEZA_QA_SERVER;
	}

	/// <summary>
	/// Every path returns a branch server type. Converting a non-branch SERVER_TYPE to the group
	/// and back therefore yields its branch counterpart, not the original value.
	/// </summary>
	public static SERVER_TYPE ConvValidateTypeToServerType(ConnectionProperty.ValidServerType enServerType)
	{
		switch (enServerType)
		{
			case ConnectionProperty.ValidServerType.WELMEZA_QA_SERVER:
				{
					return SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER;
				}
			case ConnectionProperty.ValidServerType.WELMEZA_REV_SERVER:
				{
					return SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER;
				}
			case ConnectionProperty.ValidServerType.WELMEZA_LIVE_SERVER:
				{
					return SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER;
				}
		}

		return SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER;
	}
}


public class RedirectionPropLoader : Singleton<RedirectionPropLoader>
{
	/// <summary>
	/// Invoked only when bytes were read and deserialized into a non-null ForwardContent.
	/// </summary>
	public delegate void OnEvent_LoadFinished(ForwardContent kLoadedContent);

	public static string strForwardContentExportPathInEditor = "Redirection";
	public static string strForwardContentName = "ForwardContents.fcf";

	public override void Initialize()
	{
	}

	public static ForwardContent CreateForwardContent()
	{
		return new ForwardContent();
	}

	/// <summary>
	/// 위치로 Forward Content를 입력합니다.
	/// </summary>
	public virtual bool WriteForwardContent(ForwardContent kForwardContent, string strWritePath)
	{
		// Returns false only for null content. The target directory is created first when it does
		// not exist yet.
		if (kForwardContent == null) { return false; }

		if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(strWritePath)))
		{
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strWritePath));
		}

		EncryptionUtility.WriteObjectToFile(kForwardContent, strWritePath);

		return true;
	}

	/// <summary>
	/// Exceptions from Deserialize propagate to the caller, including the binder's
	/// SerializationException for unlisted types. The cast throws InvalidCastException when the
	/// root object is not a ForwardContent.
	/// </summary>
	public static ForwardContent LoadContentFromMemory(byte[] arrDataBuffer)
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new ForwardContentBinder();
		MemoryStream kMemoryStream = new MemoryStream(arrDataBuffer);

		if (kMemoryStream == null)
		{
			bf = null;
			return null;
		}

		ForwardContent kReturnContent = (ForwardContent)bf.Deserialize(kMemoryStream);
		bf = null;

		kMemoryStream.Close();

		return kReturnContent;
	}

	sealed class ForwardContentBinder : SerializationBinder
	{
		/// <summary>
		/// Binds ForwardContent, ConnectionProperty and ValidServerType by full name. Other names
		/// bind only when they come from mscorlib under System.Collections.Generic; such a name is
		/// resolved with Type.GetType and must pass IsAllowedType. Every other name throws, which
		/// stops Deserialize.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(ForwardContent).FullName) { return typeof(ForwardContent); }
			if (typeName == typeof(ConnectionProperty).FullName) { return typeof(ConnectionProperty); }
			if (typeName == typeof(ConnectionProperty.ValidServerType).FullName) { return typeof(ConnectionProperty.ValidServerType); }

			if (assemblyName != null && typeName != null &&
				assemblyName.StartsWith("mscorlib") &&
				typeName.StartsWith("System.Collections.Generic."))
			{
				Type kCollectionType = Type.GetType(typeName + ", " + assemblyName, false);

				if (IsAllowedType(kCollectionType)) { return kCollectionType; }
			}

			throw new SerializationException("Unexpected type in forward content: " + typeName);
		}

		/// <summary>
		/// Recurses into array element types and generic arguments, so
		/// Dictionary&lt;ValidServerType, List&lt;ConnectionProperty&gt;&gt; passes. Core-library
		/// types outside System.Collections.Generic, such as string or int, return false.
		/// </summary>
		private static bool IsAllowedType(Type kType)
		{
			if (kType == null) { return false; }
			if (kType.IsArray) { return IsAllowedType(kType.GetElementType()); }
			if (kType == typeof(ForwardContent) || kType == typeof(ConnectionProperty) ||
				kType == typeof(ConnectionProperty.ValidServerType)) { return true; }
			if (kType.Assembly != typeof(object).Assembly || kType.Namespace != "System.Collections.Generic") { return false; }

			if (kType.IsGenericType)
			{
				foreach (Type kArgument in kType.GetGenericArguments())
				{
					if (!IsAllowedType(kArgument)) { return false; }
				}
			}

			return true;
		}
	}

	public void LoadForwardContentAsync(string strBundleURL, OnEvent_LoadFinished kCallbackFinished)
	{
		// new Uri throws UriFormatException for a malformed string before the coroutine starts.
		StartCoroutine(Coroutine_LoadForwardContentAsync(new Uri(strBundleURL), kCallbackFinished));
	}

	IEnumerator Coroutine_LoadForwardContentAsync(Uri kContentURL, OnEvent_LoadFinished kCallbackFinished)
	{
		// Waits until Unity's cache system reports ready before any request is made.
		while (!Caching.ready)
		{
			yield return null;
		}

		bool bLoadedFromCache = false;

		// Local로부터 시도
		if (File.Exists(kContentURL.LocalPath))
		{
			using (WWW www = new WWW("file:///" + kContentURL.LocalPath))
			{
				while (!www.isDone) { yield return www; }

				if ((www != null) && (www.error != null))
				{
					UnityEngine.Debug.LogWarning("file:///" + kContentURL.LocalPath + " error : " + www.error);
				}

				if (www != null && www.bytes.Length > 0)
				{
					// Any non-empty local read counts as found before it is deserialized. The
					// remote request is then skipped even if no callback follows.
					bLoadedFromCache = true;

					ForwardContent kLoadedForwardContent = LoadContentFromMemory(www.bytes);

					if (kLoadedForwardContent != null && kCallbackFinished != null)
					{
						kCallbackFinished(kLoadedForwardContent);
					}
				}

				www.Dispose();
			}
		}

		// Remote로부터 시도
		if (!bLoadedFromCache)
		{
			// The full URI is requested. On a WWW error the message goes to Util.ShowWWWError, and
			// the callback is not invoked.
			using (WWW www = new WWW(kContentURL.ToString()))
			{
				while (!www.isDone) { yield return www; }

				if ((www != null) && (www.error != null))
				{
					Util.ShowWWWError(www.error, 3);
				}
				else if (www != null && www.bytes.Length > 0)
				{
					ForwardContent kLoadedForwardContent = LoadContentFromMemory(www.bytes);

					if (kLoadedForwardContent != null && kCallbackFinished != null)
					{
						kCallbackFinished(kLoadedForwardContent);
					}
				}

				www.Dispose();
			}
		}
	}
}
