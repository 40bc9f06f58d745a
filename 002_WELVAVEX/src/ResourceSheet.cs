using UnityEngine;

/// <summary>
/// A prefab's list of resource groups by key (affection textures, direction animation clips).
/// </summary>
public class ResourceSheet : MonoBehaviour
{
	[System.Serializable]
	public class ResourceData
	{
		public string strKey;
		public Object[] arrResourceObjects = new Object[0];

		public int GetResourceObjectCount()
		{
			return arrResourceObjects.Length;
		}

		/// <summary>
		/// The resource at iIndex when it is a T, else null.
		/// </summary>
		public T GetResourceObjectByType<T>(int iIndex) where T : Object
		{
			if (iIndex < 0 || iIndex >= arrResourceObjects.Length)
				return null;

			return arrResourceObjects[iIndex] as T;
		}

		public T[] GetResourceObjectsByTypeToArray<T>() where T : Object
		{
			System.Collections.Generic.List<T> listResult = new System.Collections.Generic.List<T>();
			foreach (Object kObject in arrResourceObjects)
			{
				if (kObject is T)
					listResult.Add((T)kObject);
			}
			return listResult.ToArray();
		}
	}

	public ResourceData[] arrResourceData = new ResourceData[0];

	/// <summary>
	/// The first group with the key, or null.
	/// </summary>
	public ResourceData GetResourceData(string strKey)
	{
		foreach (ResourceData kData in arrResourceData)
		{
			if (kData.strKey == strKey)
				return kData;
		}
		return null;
	}
}
