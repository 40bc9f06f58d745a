using System;
using UnityEngine;

/// <summary>
/// Base of the game's manager components. instance finds the scene's component, or creates a
/// GameObject carrying it, and runs Initialize once; _instance is already set while Initialize
/// runs, so Initialize may read instance. A subclass that sets bNeverCreate is not created again
/// once it is gone (for example during quit).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	protected static T _instance = null;
	protected static bool bNeverCreate = false;
	// Concrete class created in place of T, set by RegisterClasses (TextInterpretor.LDStringParser).
	private static Type kRegisteredClass = null;

	private bool bInitialized = false;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				T kFound = UnityEngine.Object.FindObjectOfType(kRegisteredClass != null ? kRegisteredClass : typeof(T)) as T;
				if (kFound == null)
				{
					if (bNeverCreate)
						return null;
					Type kClass = kRegisteredClass != null ? kRegisteredClass : typeof(T);
					kFound = new GameObject(kClass.Name).AddComponent(kClass) as T;
				}
				// AddComponent may already have run Awake, which adopts and initialises the object.
				if (_instance == null)
					kFound.Adopt();
			}
			return _instance;
		}
	}

	public static bool HasReferences()
	{
		return _instance != null;
	}

	/// <summary>
	/// Makes instance create kClass, a subclass of T, instead of T.
	/// </summary>
	public static void RegisterClasses(Type kClass)
	{
		if (kClass != null && typeof(T).IsAssignableFrom(kClass))
			kRegisteredClass = kClass;
	}

	protected virtual void Awake()
	{
		if (_instance == null)
			Adopt();
	}

	private void Adopt()
	{
		_instance = (T)this;
		if (bInitialized)
			return;
		bInitialized = true;
		Initialize();
	}

	public virtual void Initialize()
	{
	}

	public virtual void OnApplicationQuit()
	{
		_instance = null;
	}
}
