/*
 * Unity component that on Start loads all tables from the Resources/Propertys folder under
 * Application.dataPath and then marks loading as finished.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Demo repo_from path..
/// </summary>
public class DemoRepo_FromPath : MonoBehaviour {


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

	// Use this for initialization
	void Start () {
		if( kRepository == null )
		{
			Debug.Log( "DemoDataTable::Start - kRepository is null or Initialize Failed.." );
			return;
		}

		string strDataPath	= Application.dataPath + "/Resources/Propertys";

		if( Directory.Exists( strDataPath ) == true )
		{
			kRepository.LoadAllTablesFromPath( strDataPath );
			// Called right after LoadAllTablesFromPath returns, with no callback from the
			// repository.
			OnFinished_Verification();
		}
		else
		{
			// When the folder is missing, nothing is loaded and kWasLoadFinishObject stays hidden.
			Debug.Log( "DemoRepo_FromPath::strDataPath Directory is not exist!!" );
		}		
	}

	public	void	OnFinished_Verification()
	{
		Debug.Log( "OnFinished_Verification !!" );
		if( kWasLoadFinishObject != null )
		{
			kWasLoadFinishObject.SetActive( true );
		}
	}
	#endregion

}
