/*
 * Unity component that on Start requests every data table from a URL built from NetworkMessenger
 * settings, logging load progress and the finish callback.
 */
using UnityEngine;

/// <summary>
/// Demo repo_from cache..
/// </summary>
public class DemoRepo_FromCache : MonoBehaviour {


	public	GameObject								kWasLoadFinishObject			= null;

	public	RowDataContainer.Repository				kRepository						= new RowDataContainer.Repository();

	#region	MonoBehaviours..

	void Awake()
	{
		if( kWasLoadFinishObject != null )
		{
			// Hidden here; in this script only the finish log runs afterwards, so the object stays
			// inactive.
			kWasLoadFinishObject.SetActive( false );
		}
	}


	// Use this for initialization
	void Start () {
		if( kRepository == null )
		{
			Debug.Log( "DemoDataTable::Start - kRepository is null or Initialize Failed.." );
			return;
		}

		// Passes OnFinished_Verification and OnLoadingProgress as callbacks; the true and null
		// arguments go straight to the repository.
		kRepository.LoadTableFromURL( "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "DevDirectory/DataTables", true, OnFinished_Verification, OnLoadingProgress, null );
	}

	#endregion

	#region	Delegates..

	public	void	OnLoadingProgress( string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress )
	{
		Debug.Log( "OnLoadingProgress - strLoadingTableName: " + strLoadingTableName + " / fLoadingProgress: " + fLoadingProgress + " / fTotalLoadingProgress: " + fTotalLoadingProgress );
	}

	public	void	OnFinished_Verification()
	{
		Debug.Log( "OnFinished_Verification !!" );
	}
	#endregion

}
