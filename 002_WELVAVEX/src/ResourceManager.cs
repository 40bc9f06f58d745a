/*
 * Static helpers wrap Unity's Resources loading, Object.Instantiate and Object.Destroy so that a
 * failed load or instantiation is logged and returns null instead of throwing. The string-path
 * overloads of LoadPrefap and LoadAsset load through ResourcesLoad first, while the Object
 * overloads instantiate an asset the caller already holds. Callers must check every result for
 * null.
 */
using UnityEngine;

public class ResourceManager {
	public ResourceManager() {}
	
	#region =========================== Load & Destroy ===========================
	/// <summary>
	/// Resources.Load(path)
	/// </summary>
	public static Object ResourcesLoad(string path) {
		Object go;
		// Resources.Load returns null rather than throwing when nothing exists at the path, so a
		// missing asset usually comes back as null without reaching this catch.
		try {
			go = Resources.Load(path);
		} catch {
			Util.AddCrashLog("ResourcesLoad(string path) Prefab file not found : " + path);
			Debug.LogError("Prefab file not found : " + path);
			go = null;
		}
		return go;
	}
	
	/// <summary>
	/// Resources.Load() and Instantiate
	/// </summary>
	public static GameObject LoadPrefap(string path) {
		GameObject go;
		try {
			// A null load makes Instantiate throw, and the catch turns that into a null result; a
			// loaded asset that is not a GameObject makes the as cast yield null.
			go = Object.Instantiate(ResourcesLoad(path)) as GameObject;
		} catch {
			Util.AddCrashLog("LoadPrefap(string path) Prefab file not found : " + path);
			Debug.LogError("Prefab file not found : " + path);
			go = null;
		}
		return go;
	}

    public static GameObject LoadPrefap(Object original)
    {
        GameObject go;
        try
        {
            // Unlike the path overloads, a failure here is written only to the console and not to
            // the crash log.
            go = Object.Instantiate(original) as GameObject;
        }
        catch
        {
            Debug.LogError("Prefab file not found : " + original);
            go = null;
        }
        return go;
    }

    /// <summary>
    /// Resources.Load() and Instantiate
    /// </summary>
    public static GameObject LoadPrefap(string path, Vector3 position, Quaternion rotation) {
        GameObject go;
		try {
			// The new instance is placed at the given world position and rotation.
			go = Object.Instantiate(ResourcesLoad(path), position, rotation) as GameObject;
		} catch {
			Util.AddCrashLog("LoadPrefap(string, Vector3, Quaternion) Prefab file not found : " + path);
			Debug.LogError("Prefab file not found : " + path);
			go = null;
		}
		return go;
	}

    public static GameObject LoadPrefap(Object original, Vector3 position, Quaternion rotation)
    {
        GameObject go;
        try
        {
            go = Object.Instantiate(original, position, rotation) as GameObject;
        }
        catch
        {
            Util.AddCrashLog("LoadPrefap(UnityEngine.Object, Vector3, Quaternion) Prefab file not found : " + original);
            Debug.LogError("Prefab file not found : " + original);
            go = null;
        }
        return go;
    }

    public static Object LoadAsset(string path)
    {
        Object obj;
        try
        {
            // Returns the loaded asset itself without instantiating it, so it serves any asset
            // type, not only prefabs.
            obj = ResourcesLoad(path);
        }
        catch
        {
            Util.AddCrashLog("LoadAsset(string) Asset file not found : " + path);
            Debug.LogError("Asset file not found :  " + path);
            obj = null;
        }
        return obj;
    }

    /// <summary>
    /// Texture Cache
    /// </summary>
    public static void TextureCache(GameObject go) {
	    if (go != null) {
			Renderer[] rd = go.GetComponentsInChildren<Renderer>(true);
			foreach (Renderer renderer in rd) {
				if (renderer.sharedMaterials == null || renderer.sharedMaterials.Length <= 0)
					continue;
				foreach (Material material in renderer.sharedMaterials) {
					if (material == null)
						continue;

					Texture tex = material.mainTexture;
					if (tex == null) {
					}
				}
			}
	    }
    }
	#endregion

	#region =========================== Destroy ===========================
	/// <summary>
	/// With the default DestroyTime of 0, Unity destroys the object at the end of the current
	/// frame; a positive value delays that by that many seconds.
	/// </summary>
	public static void Destroy(Object obj, float DestroyTime = 0) {
		Object.Destroy(obj, DestroyTime);
    }

	public static void DestroyImmediate(Object obj)
	{
		// Destroys within the call, so later code in the same frame already sees the object as
		// gone.
		Object.DestroyImmediate(obj);
    }
    #endregion
}
