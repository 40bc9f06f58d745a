// Stand-in for NGUI's NGUITools: adding prefab copies under a parent, removing children, finding
// components up the hierarchy. RemoveAllChild is a project addition to the toolkit.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at the parent's origin, unrotated, at scale one, on the
	// parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Destroys every child of go; they leave the hierarchy at once, so a count made straight
	// after no longer sees them.
	public static void RemoveAllChild(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Transform t = go.transform;
		for (int i = t.childCount - 1; i >= 0; i--)
		{
			Destroy(t.GetChild(i).gameObject);
		}
	}

	// A GameObject is taken out of its parent first, so it leaves the hierarchy at once; the
	// object itself goes at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}

	// Sounds are not played.
	public static void PlaySound(AudioClip clip)
	{
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	// Widgets find their panel when asked, so there is nothing to refresh.
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}
