/*
 * Loads game assets either from asset bundles through the BundleManager singleton or, when
 * GameManager's bBundleLoad flag is off, through the inherited LoadPrefap. Caught exceptions are
 * written to the crash log instead of being rethrown. A character load derives a base bundle name
 * and an Effects_ bundle name from the resource path and records them in a list sorted by recency.
 * It then passes an instantiated object to a callback once both bundles are cached. Atlas textures
 * are cached by path in a shared dictionary and assigned to the material at the same path, pooled
 * prefab loads ask the game's pool manager first, and Clear resets the shared static state that
 * later calls recreate on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class LDResourceManager : ResourceManager
{
 	/// <summary>
 	/// Records one character bundle group: its key name, the Time.time of its last request and
 	/// every bundle name to unload along with it.
 	/// </summary>
 	public class CharacterBundleInfo
	{
		public string BundleName;
		public float LastAccessTime;
		/// <summary>
		/// Holds the base and Effects_ bundle names passed in by LoadCharacterData, and
		/// UnloadUnusedCharacterBundle unloads each of them when this entry is evicted.
		/// </summary>
		public List<string> BundleNameList = new List<string>();

		public CharacterBundleInfo(){
		}

		public CharacterBundleInfo(string kBundleName, float fLastAccessTime, string[] BundleArray)
		{
			this.BundleName = kBundleName;
			this.LastAccessTime = fLastAccessTime;
			this.BundleNameList.AddRange(BundleArray);
		}

		public void UpdateAccessTime(float fLastAccessTime)
		{
			this.LastAccessTime = fLastAccessTime;
		}

	}

	/// <summary>
	/// Callback for LoadCharacterData that receives the new instance, which some branches pass as
	/// null, together with the ClassResource path.
	/// </summary>
	public delegate void _OnLoadCharacterData(GameObject go, string name);
    public delegate void _OnLoadData(UnityEngine.Object o);
	/// <summary>
	/// AddBundle keeps this list sorted newest first; it is null until the first AddBundle call and
	/// again after Clear.
	/// </summary>
	public static List<CharacterBundleInfo> characterBundleList;
	/// <summary>
	/// Maps an atlas path to its loaded texture; an entry holds null when the load produced no
	/// Texture.
	/// </summary>
	public static Dictionary<string, Texture> AtlasTextureDic;
    public static string strMovieBundleName = "MovieBundle";
	/// <summary>
	/// Number of most recently requested character bundle groups that UnloadUnusedCharacterBundle
	/// leaves loaded.
	/// </summary>
	public static int LobbyMaxBundleCount = 7;
	/// <summary>
	/// Orders by descending LastAccessTime so that index 0 is the most recent: a at 12.5 and b at
	/// 3.0 returns -1, which puts a first.
	/// </summary>
	public static int SortLastesetBundle(
		CharacterBundleInfo a,
		CharacterBundleInfo b)
	{
		if (a.LastAccessTime > b.LastAccessTime)
			return -1;
		else if (a.LastAccessTime < b.LastAccessTime)
			return 1;
		return 0;
	}

	/// <summary>
	/// Registers a bundle group, or, if the name is already listed, only refreshes its access time
	/// and ignores BundleList. It then re-sorts the list so that eviction by index keeps the newest
	/// entries.
	/// </summary>
	public static void AddBundle(string BundleName, List<string> BundleList){

		if (characterBundleList == null) {
			characterBundleList = new List<CharacterBundleInfo>();
		}
		bool IsSame = false;

		for (int i = 0; i < characterBundleList.Count; i++) {
			if(characterBundleList[i].BundleName == BundleName) // exist same bundle name
			{
				IsSame = true;
				characterBundleList[i].LastAccessTime = Time.time; // change last access time
				break;
			}
		}
		if(!IsSame)
		{
			CharacterBundleInfo kCharacterBundleInfo = new CharacterBundleInfo(BundleName, Time.time, BundleList.ToArray());
			characterBundleList.Add(kCharacterBundleInfo);
		}
		characterBundleList.Sort(SortLastesetBundle); // sort
	}

	/// <summary>
	/// Evicts every entry beyond the first LobbyMaxBundleCount of the newest-first list: with 10
	/// entries and a limit of 7, indices 9, 8 and 7 are removed and their bundle names collected.
	/// </summary>
	public static void UnloadUnusedCharacterBundle()
	{
		if (characterBundleList == null) {
			return;
        }
		List<string> DeleteList = new List<string>();
		// Walks backward so that RemoveAt does not shift the indices still to be visited.
		for (int i = characterBundleList.Count-1; i >= LobbyMaxBundleCount; i--) {
			for(int j = 0; j < characterBundleList[i].BundleNameList.Count; j++)
			{
                DeleteList.Add(characterBundleList[i].BundleNameList[j]);
			}
			characterBundleList.RemoveAt(i);
		}

        if (DeleteList.Count > 0 )
        {
			// The pool is emptied before the bundles are unloaded, and only when at least one
			// bundle name was collected.
			Singleton<GameManager>.instance.LDResourcePoolManager.ClearPool();
            Singleton<BundleManager>.instance.UnloadBundlesToArray(DeleteList.ToArray(), true, false);
        }

	}

    /// <summary>
    /// Passes LoadEnd an instantiated character prefab and its ClassResource path after making sure
    /// both the character bundle and its effects bundle are loaded. In bundle mode the bundles are
    /// registered and loaded even when LoadEnd is null.
    /// </summary>
    public static void LoadCharacterData(LDCharacterProperty characterData, _OnLoadCharacterData LoadEnd)
    {
		try
		{
			if (Singleton<GameManager>.instance.bBundleLoad)
			{
				// bundle 에서 불러오기
				string BundleName = string.Empty;
				// Drops the last path segment and joins the rest with underscores:
				// "Character/Hero/Knight" gives "Character_Hero", and the effects bundle becomes
				// "Effects_Character_Hero".
				string[] sArray = characterData.ClassResource.Split(new string[] {"/"}, System.StringSplitOptions.RemoveEmptyEntries);
				for( int i = 0; i < sArray.Length-1; i++)
				{
					if( i > 0 )
						BundleName += "_";
					BundleName += sArray[i];
				}

				string EffectBundleName = BundleName;
				EffectBundleName = "Effects_" + EffectBundleName;

				List<string> s_list = new List<string>();
				s_list.Add(BundleName);
				s_list.Add(EffectBundleName);
				// The group is recorded, and its access time refreshed, before any loading starts,
				// whatever the load's outcome.
				AddBundle(BundleName, s_list);
				// Three cases: if both bundles are cached the asset loads at once; if only the
				// base bundle is cached the effects bundle is loaded; otherwise the base bundle is
				// loaded and the effects check repeats inside its callback.
				if (Singleton<BundleManager>.instance.CheckBundleFromCache(BundleName))
				{
					if (Singleton<BundleManager>.instance.CheckBundleFromCache(EffectBundleName))
					{
						if (LoadEnd != null)
						{
							LoadEnd(GameObject.Instantiate(Singleton<BundleManager>.instance.LoadAssetByPathWithType(
								"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject) as GameObject, characterData.ClassResource);
						}
					}
					else
					{
						// When LoadBundleByName returns null, the asset is loaded and passed to
						// LoadEnd right away here.
						if (Singleton<BundleManager>.instance.LoadBundleByName(EffectBundleName, delegate()
										{
							if (LoadEnd != null)
							{
								LoadEnd(GameObject.Instantiate(Singleton<BundleManager>.instance.LoadAssetByPathWithType(
									"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject) as GameObject, characterData.ClassResource);
							}
						}) == null)
						{
							if (LoadEnd != null)
							{
								LoadEnd(GameObject.Instantiate(Singleton<BundleManager>.instance.LoadAssetByPathWithType(
									"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject) as GameObject, characterData.ClassResource);
							}
						}
					}
				}
				else
				{
					Singleton<BundleManager>.instance.LoadBundleByName(BundleName, delegate() {
						if (Singleton<BundleManager>.instance.CheckBundleFromCache(EffectBundleName))
						{
							if (LoadEnd != null)
							{
								GameObject o = Singleton<BundleManager>.instance.LoadAssetByPathWithType(
									"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject;
								// Inside the callbacks a missing asset reaches LoadEnd as null
								// instead of being instantiated.
								if (o)
								{
									LoadEnd(GameObject.Instantiate(o) as GameObject, characterData.ClassResource);
                                }
								else
									LoadEnd(null, characterData.ClassResource);
                            }
						}
						else
						{
							if (Singleton<BundleManager>.instance.LoadBundleByName(EffectBundleName, delegate() {

								if (LoadEnd != null)
								{
									GameObject o = Singleton<BundleManager>.instance.LoadAssetByPathWithType(
										"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject;
                                    if (o)
									{
										LoadEnd(GameObject.Instantiate(o) as GameObject, characterData.ClassResource);
									}
									else
										LoadEnd(null, characterData.ClassResource);

								}
						}) == null)
							{
								if (LoadEnd != null)
								{
									GameObject o = Singleton<BundleManager>.instance.LoadAssetByPathWithType(
										"Resources/" + characterData.ClassResource, typeof(GameObject)) as GameObject;
									if (o)
									{
										LoadEnd(GameObject.Instantiate(o) as GameObject, characterData.ClassResource);

									}
									else
										LoadEnd(null, characterData.ClassResource);
								}
							}
						}

					});
				}
			}
			else
			{
				// Without bundle loading, the prefab comes straight from the inherited LoadPrefap.
				if (LoadEnd != null)
					LoadEnd(ResourceManager.LoadPrefap(characterData.ClassResource), characterData.ClassResource);
			}
		}
		catch(Exception ex)
		{
			// Exceptions are logged with the date, time and resource path rather than rethrown.
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                 DateTime.Now.ToShortTimeString(),"-",
			                 "LoadCharacterData error : message = ",
			                 ex.Message," , StackTrace = ",ex.StackTrace,", data = ",characterData.ClassResource);
			Util.AddCrashLog(errorString);
		}
    }
	/// <summary>
	/// Ensures AtlasBundle is loaded, then passes LoadEnd whatever LoadAssetByPathWithType returns
	/// for "Resources/" plus path with the given type.
	/// </summary>
	public static void LoadBundleObjectASync(string path, System.Type ktype, _OnLoadData LoadEnd)
	{
		try
		{
			if (Singleton<BundleManager>.instance.CheckBundleFromCache("AtlasBundle"))
			{
				if (LoadEnd != null)
				{
					LoadEnd(Singleton<BundleManager>.instance.LoadAssetByPathWithType(
						"Resources/" + path, ktype));
				}
			}
			else
			{
				Singleton<BundleManager>.instance.LoadBundleByName("AtlasBundle", delegate() {
					if (LoadEnd != null)
					{
						LoadEnd(Singleton<BundleManager>.instance.LoadAssetByPathWithType(
							"Resources/" + path, ktype));
					}
				});
			}
			
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundleObject error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path," type : " + ktype.ToString());
			Util.AddCrashLog(errorString);
		}

	}
    /// <summary>
    /// Caches a texture in AtlasTextureDic under path, assigns it as mainTexture of the Material
    /// loaded from Resources at the same path, then calls EndAction. If EndAction is null, nothing
    /// is loaded, cached or assigned.
    /// </summary>
    public static void LoadAtlasTextureASync(string path, System.Type ktype, Action EndAction)
    {
		
        try
        {
			// Created before the branch so that the deferred callback below can use it too.
			if(AtlasTextureDic == null)
			{
				AtlasTextureDic = new Dictionary<string, Texture>();
			}
			if (Singleton<BundleManager>.instance.CheckBundleFromCache("AtlasBundle"))
            {
                if (EndAction != null)
                {
                    // A non-null cached texture skips the bundle lookup, but the material is still
                    // reassigned on every call.
                    if( AtlasTextureDic.ContainsKey(path) && AtlasTextureDic[path]!=null)
                    {
						Material m = Resources.Load(path, typeof(Material)) as Material;
						if(m!=null) m.mainTexture = AtlasTextureDic[path];
                        EndAction();
                    }
                    else
                    {
						UnityEngine.Object o = Singleton<BundleManager>.instance.LoadAssetByPathWithType(
                            "Resources/" + path, ktype);
						
						// A fresh load replaces any existing entry, so a null entry is refreshed.
						// The material then gets the newly stored texture.
						AtlasTextureDic[path] = o as Texture;
						Material m = Resources.Load(path, typeof(Material)) as Material;
						if(m!=null) m.mainTexture = AtlasTextureDic[path];
                        EndAction();
                    }
                }
            }
            else
            {
                Singleton<BundleManager>.instance.LoadBundleByName("AtlasBundle", delegate ()
                {
                    if (EndAction != null)
                    {
                        if (AtlasTextureDic.ContainsKey(path) && AtlasTextureDic[path] != null)
                        {
                            Material m = Resources.Load(path, typeof(Material)) as Material;
							if(m!=null) m.mainTexture = AtlasTextureDic[path];
							EndAction();
                        }
                        else
                        {
                            UnityEngine.Object o = Singleton<BundleManager>.instance.LoadAssetByPathWithType(
                                "Resources/" + path, ktype);
							// Same refresh as in the cached-bundle branch above: a fresh load
							// overwrites any entry for the path.
							AtlasTextureDic[path] = o as Texture;

							Material m = Resources.Load(path, typeof(Material)) as Material;
							if(m!=null) m.mainTexture = AtlasTextureDic[path];
							EndAction();
                        }
                    }
                });
            }

        }
        catch (Exception ex)
        {
            string errorString = Variable.GetString(DateTime.Now.ToShortDateString(), ".",
                                                    DateTime.Now.ToShortTimeString(), "-",
                                                    "LoadBundleObject error : message = ",
                                                    ex.Message, " , StackTrace = ", ex.StackTrace, ", data = ", path, " type : " + ktype.ToString());
            Util.AddCrashLog(errorString);
        }

    }
	/// <summary>
	/// Synchronous load straight from bundles that checks neither bBundleLoad nor whether a bundle
	/// is cached, and returns null after logging any exception.
	/// </summary>
	public static UnityEngine.Object LoadBundleObject(string path, System.Type ktype)
	{
		try
		{
			UnityEngine.Object o = null;
			
			o = Singleton<BundleManager>.instance.LoadAssetByPathWithType("Resources/" + path, ktype);

			return o;
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundleObject error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path," type : " + ktype.ToString());
			Util.AddCrashLog(errorString);
		}

		return null;
	}
	/// <summary>
	/// Prefers the bundle asset and instantiates it at (0, 2000, 0) with no rotation. When bundles
	/// are off or the asset is missing, it returns whatever LoadPrefap gives for the path.
	/// </summary>
	public static GameObject LoadBundlePrefab(string path)
	{
		try
		{
			GameObject go = null;
			if (Singleton<GameManager>.instance.bBundleLoad)
			{
				go = Singleton<BundleManager>.instance.LoadAssetByPathWithType("Resources/" + path, typeof(GameObject)) as GameObject;
			}
			
			if (go == null)
			{
				go = ResourceManager.LoadPrefap(path);
			}
			else
			{
				go = GameObject.Instantiate(go, new Vector3(0, 2000, 0), Quaternion.identity) as GameObject;
			}
			
			return go;
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundlePrefab error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path);
			Util.AddCrashLog(errorString);
		}

		return null;
	}
	/// <summary>
	/// Same fallback order as the overload above, but both the bundle copy and the LoadPrefap call
	/// use the given position and rotation.
	/// </summary>
	public static GameObject LoadBundlePrefab(string path, Vector3 position, Quaternion rotation)
	{
		try
		{
			GameObject go = null;
			if (Singleton<GameManager>.instance.bBundleLoad)
			{
				go = Singleton<BundleManager>.instance.LoadAssetByPathWithType("Resources/" + path, typeof(GameObject)) as GameObject;
			}
		
			if (go == null)
			{
				go = ResourceManager.LoadPrefap(path, position, rotation);
			}
			else
			{
				go = GameObject.Instantiate(go, position, rotation) as GameObject;
			}

			return go;
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundlePrefab error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path);
			Util.AddCrashLog(errorString);
		}
		
		return null;
	}
	/// <summary>
	/// Reuses a pooled instance when one exists. On a miss it registers path as a pool key, so that
	/// ReturnPoolObject can later accept instances named after its last segment, and then loads a
	/// new instance.
	/// </summary>
	public static GameObject LoadBundlePrefabUsingPool(string path)
	{
		try
		{
			GameObject go = Singleton<GameManager>.instance.LDResourcePoolManager.GetPoolGameObject(path);
			if (go == null)
			{
				Singleton<GameManager>.instance.LDResourcePoolManager.AddPoolKey(path);
				go = LoadBundlePrefab(path);
			}
			
			return go;
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundlePrefabUsingPool error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path);
			Util.AddCrashLog(errorString);
		}
		return null;
	}
	/// <summary>
	/// Unlike the overload above, a reused instance is moved to the given position and rotation.
	/// </summary>
	public static GameObject LoadBundlePrefabUsingPool(string path, Vector3 position, Quaternion rotation)
	{
		try
		{
			GameObject go = Singleton<GameManager>.instance.LDResourcePoolManager.GetPoolGameObject(path);
			if (go == null)
			{
				Singleton<GameManager>.instance.LDResourcePoolManager.AddPoolKey(path);
				go = LoadBundlePrefab(path, position, rotation);
			}
			else
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			
			return go;
		}
		catch(Exception ex)
		{
			string errorString = Variable.GetString(DateTime.Now.ToShortDateString(),".",
			                                        DateTime.Now.ToShortTimeString(),"-",
			                                        "LoadBundlePrefabUsingPool error : message = ",
			                                        ex.Message," , StackTrace = ",ex.StackTrace,", data = ",path);
			Util.AddCrashLog(errorString);
		}
		return null;
	}
	/// <summary>
	/// Empties the bundle list, removes each cached non-null atlas texture from its material and
	/// drops both collections, which later AddBundle and LoadAtlasTextureASync calls recreate. No
	/// bundles are unloaded here.
	/// </summary>
	public static void Clear()
	{
		if (characterBundleList != null)
		{
			characterBundleList.Clear();
		}
        characterBundleList = null;

		if(AtlasTextureDic!=null)
		{
			foreach(string path in AtlasTextureDic.Keys)
			{
				if( AtlasTextureDic[path] != null)
				{
					Material m = Resources.Load(path, typeof(Material)) as Material;
					if(m!=null) m.mainTexture = null;
				}
			}
			AtlasTextureDic.Clear();
		}

		AtlasTextureDic = null;
	}
	/// <summary>
	/// Returns the cached texture for the name, or null when nothing is cached under it, including
	/// when the stored entry itself is null.
	/// </summary>
	public static Texture GetAtlas(string AtlasName)
	{
		if(AtlasTextureDic!=null && AtlasTextureDic.ContainsKey(AtlasName))
		{
			return AtlasTextureDic[AtlasName];
		}
		return null;
	}
}
