/*
 * Unity component that starts the same URL table load as the cache demo, but only when the
 * on-screen Excute button is clicked. It shows kWasLoadFinishObject once the repository reports
 * completion.
 */
using UnityEngine;

/// <summary>
/// Demo repo_from cache..
/// </summary>
public class DemoRepo_FromCache_Fixed : MonoBehaviour {

	public	GameObject								kWasLoadFinishObject			= null;

	public	RowDataContainer.Repository				kRepository						= new RowDataContainer.Repository();

	#region	MonoBehaviours..

	void Awake()
	{
		if( kWasLoadFinishObject != null )
		{
			kWasLoadFinishObject.SetActive( false );
		}
	}

	public	void	OnGUI()
	{
		// GUI.Button returns true once per click, so each click starts another load request.
		if( GUI.Button( new Rect( 20, 60, 220, 140 ), "Excute" ) == true )
		{
			kRepository.LoadTableFromURL( "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "DevDirectory/DataTables", true, OnFinished_Verification, OnLoadingProgress, null );
		}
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
		// Reactivates the object hidden in Awake.
		if( kWasLoadFinishObject != null )
		{
			kWasLoadFinishObject.SetActive( true );
		}
	}
	#endregion

}
