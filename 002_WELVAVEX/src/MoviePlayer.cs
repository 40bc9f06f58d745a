/*
 * Abstract base for movie players that holds the movie path, the autoplay flag and the finished
 * callback, and resolves the cache folder through MovieManager.
 */
using UnityEngine;

public abstract class MoviePlayer : MonoBehaviour
{
	public string strMoviePath = string.Empty;
	public bool bPlayAutomatically = true;

	public delegate void OnEvent_LoadFinished(MoviePlayer kInstigator);
	public OnEvent_LoadFinished kCallback_Finished;
	
	// Use this for initialization
	protected virtual void Awake()
	{
	}
	
	// Use this for initialization
	protected virtual void Start()
	{
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
	}
	
	/// <summary>
	/// Subclasses that override OnDestroy must call this base method so the finished callback is
	/// released.
	/// </summary>
	protected virtual void OnDestroy()
	{
		kCallback_Finished = null;
	}
	
	public virtual void PlayMovie()
	{
	}
	
	public virtual void StopMovie()
	{
	}
	
	public virtual void AdjustScreenRect()
	{
	}
	
	public virtual string GetContentCachePath()
	{
		return MovieManager.GetContentsCachePath();
	}
}
