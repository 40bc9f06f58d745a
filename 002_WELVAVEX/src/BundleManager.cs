using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class BundleManager : Singleton<BundleManager>
{
	/// <summary>
	/// Definition of the error message notification delegate
	/// </summary>
	/// <param name="strErrorMessage"> message </param>
	public delegate void OnEvent_ErrorMessage( string strErrorMessage );

	/// <summary>
	/// Definition of completion notification delegate for loading event request
	/// </summary>
	public delegate void OnEvent_LoadFinished();	

	/// <summary>
	/// Definition of progress notification delegates for loading events
	/// </summary>
	/// <param name="strLoadingBundle"> loading Bundle Name </param>
	/// <param name="fLoadingProgress"> loading Bundle Data Progress </param>
	/// <param name="fTotalLoadingProgress"> Loading Progress in Request </param>
	public delegate void OnEvent_LoadingProgress( string strLoadingBundle , float fLoadingProgress , float fTotalLoadingProgress );

	/// <summary>
	/// Definition of the verified result notification delegate of changed file
	/// </summary>
	/// <param name="kVerificationResult"></param>
	public delegate void OnEvent_VerificationResult( BundleContent.VerificationResult kVerificationResult );

	/// <summary>
	/// Management of loaded bundle information
	/// </summary>
	public class LoadedBundleInfo
	{
		/// <summary>
		/// Loaded Bundle Name
		/// </summary>
		public string strBundleName;

		/// <summary>
		/// Bundle Resources
		/// </summary>
		public AssetBundle kAssetBundle;

		/// <summary>
		/// Indicates that the resource is terminated
		/// </summary>
		public bool bUnloaded;

		/// <summary>
		/// Acquisition of a quick lookup object of a bundle asset
		/// </summary>
		/// <param name="strLoadBundleName"> Loaded Bundle Name </param>
		/// <param name="kLoadAssetBundle"> Bundle Resources </param>
		public LoadedBundleInfo( string strLoadBundleName , AssetBundle kLoadAssetBundle )
		{
			strBundleName = strLoadBundleName;
			kAssetBundle = kLoadAssetBundle;
		}
	}

	/// <summary>
	/// A class of objects that trigger events related to a particular purpose of loading
	/// </summary>
	public class LoadEventTrigger
	{
		/// <summary>
		/// Number of loaded bundles
		/// </summary>
		protected int iLoadedCount;

		/// <summary>
		/// Watchlist of loaded bundles
		/// </summary>
		public List< string > ltWatchingBundle;

		/// <summary>
		/// Event for bundle loading completion
		/// </summary>
		public OnEvent_LoadFinished kCallback_LoadFinished;

		/// <summary>
		/// Loading progress changed event
		/// </summary>
		public OnEvent_LoadingProgress kCallback_LoadingProgress;

		/// <summary>
		/// Acquisition of a Bundle Load Event Trigger Object
		/// </summary>
		/// <param name="arrWatchBundles">Quick Bundle Name</param>
		/// <param name="kCallback_Finished">Completion Event</param>
		/// <param name="kCallback_Progress"> Loading Accepted Event </param>
		public LoadEventTrigger( string[] arrWatchBundles , OnEvent_LoadFinished kCallback_Finished , OnEvent_LoadingProgress kCallback_Progress )
		{
			AddEventCallback( arrWatchBundles , kCallback_Finished , kCallback_Progress );
		}

		/// <summary>
		/// Additional event processing calls by load
		/// </summary>
		/// <param name="arrWatchBundles"> Loaded Bundle List </param>
		/// <param name="kCallback_Finished"> Load Complete Event </param>
		/// <param name="kCallback_Progress"> Loading Progress Change Event </param>
		public virtual void AddEventCallback( string[] arrWatchBundles , OnEvent_LoadFinished kCallback_Finished , OnEvent_LoadingProgress kCallback_Progress )
		{
			ltWatchingBundle = new List< string >( arrWatchBundles );
			kCallback_LoadFinished = kCallback_Finished;
			kCallback_LoadingProgress = kCallback_Progress;
		}

		/// <summary>
		/// Process the loading progress changed event of individual bundles
		/// </summary>
		/// <param name="strBundleName"> changed loading progress bundle Name </param>
		/// <param name="fProgress"> progress value of the bundle </param>
		public virtual void OperationProgress( string strBundleName , float fProgress )
		{
			if ( string.IsNullOrEmpty( ltWatchingBundle.Find( x => x == strBundleName ) ) == false && kCallback_LoadingProgress != null )
			{
				float fUnitProgressClampValue = 1f / (float)ltWatchingBundle.Count;

				kCallback_LoadingProgress( strBundleName , fProgress , ltWatchingBundle.Count <= 1 ? fProgress : Mathf.Clamp01( ( fUnitProgressClampValue * iLoadedCount ) + ( fUnitProgressClampValue * fProgress ) ) );
			}
		}

		/// <summary>
		/// Individual bundle loading complete event processing
		/// </summary>
		/// <param name="strBundleName"> changed loading complete bundle Name </param>
		public virtual bool OperationFinished( string strBundleName )
		{
			if ( string.IsNullOrEmpty( ltWatchingBundle.Find( x => x == strBundleName ) ) == true )
				return false;

			iLoadedCount++;

			if ( iLoadedCount < ltWatchingBundle.Count )
				return false;
			
			if ( kCallback_LoadFinished != null )
				kCallback_LoadFinished();

			return true;
		}
	}

	// ---------------------------------------------------------------
	//	Loaded Bundle Event Trigger

	/// <summary>
	/// Bundle loading related event trigger object collection
	/// </summary>
	public List< LoadEventTrigger > ltLoadingEventTriggers = new List< LoadEventTrigger > ();


	/// <summary>
	/// Bundle Loader Management Object
	/// </summary>
	BundleLoader _kBundleLoader;

	/// <summary>
	/// Get the current bundle loader object
	/// </summary>
	public BundleLoader kBundleLoader
	{
		get 
		{
			// Initialize the loader
			if( _kBundleLoader == null )
			{
				// Create bundle loader
				_kBundleLoader = gameObject.AddComponent< BundleLoader >();
				_kBundleLoader.kGlobalEvent_LoadFinished = OnEvent_FinishedBundleLoading;			// Bundle Load Complete Event Registration
				_kBundleLoader.kGlobalEvent_LoadProgress = OnEvent_LoadingBundleProgress;			// Bundle loading status event registration (also includes status events called from preloaded objects)
				_kBundleLoader.kGlobalEvent_ErrorNotification = OnEvent_ErrorMessageNotification;	// Registration of an error message notification event
			}

			return _kBundleLoader;
		}
	}

	/// <summary>
	/// Bundle Collection
	/// </summary>
	BundleContent _kBundleContent;

	/// <summary>
	/// Bundle Collection Loaded
	/// </summary>
	public bool bLoadedBundleContents
	{
		get { return _kBundleContent == null ? false : true; }
	}

	BundleCacheTree _kBundleCacheTree = new BundleCacheTree();

	OnEvent_LoadFinished kCallback_FinishedVerification;

	OnEvent_LoadingProgress kCallback_ProgressVerification;

	OnEvent_VerificationResult kCallback_FinishedVerificationResult;

	/// <summary>
	/// Registration of an error message notification event
	/// </summary>
	public OnEvent_ErrorMessage kCallback_ErrorNotification;

	string strBundleDataPath;

	string strLatestBundleContentPath;

	bool bNeedVerification;

	bool bProvideDownloadStatus;

	/// <summary>
	/// Loaded Bundle Cache
	/// </summary>
	Dictionary< string , LoadedBundleInfo > dicLoadedBundles = new Dictionary< string , LoadedBundleInfo >();



	public override void Initialize()
	{
		if ( Singleton <BundleManager>.instance != null )
			DontDestroyOnLoad( this );
	}



	public virtual void OnEvent_ErrorMessageNotification( string strErrorMessage )
	{
		if ( kCallback_ErrorNotification != null )
			kCallback_ErrorNotification( strErrorMessage );

		Debug.LogWarning( strErrorMessage );
	}

	public virtual void OnEvent_FinishedBundleLoading( BundleLoader.BundleLoadHandle kBundleLoadHandle )
	{
		if ( kBundleLoadHandle != null && kBundleLoadHandle.kAssetBundle != null )
		{
			string strLoaded_BundleName = Path.GetFileNameWithoutExtension( kBundleLoadHandle.kBundleURI.LocalPath );

			// Cache Loaded Bundle
			if ( dicLoadedBundles.ContainsKey( strLoaded_BundleName ) == false )
				dicLoadedBundles.Add( strLoaded_BundleName , new LoadedBundleInfo( strLoaded_BundleName , kBundleLoadHandle.kAssetBundle ) );

			// See if Bundle load event trigger has been registered and process it.
			foreach ( LoadEventTrigger kLoadEventTrigger in ltLoadingEventTriggers.ToArray() )
			{
				// In this case, the trigger has terminated the function, so it is released from the change list.
				if ( kLoadEventTrigger.OperationFinished( strLoaded_BundleName ) == true )
					ltLoadingEventTriggers.Remove( kLoadEventTrigger );
			}
		}
	}

	public virtual void OnEvent_LoadingBundleProgress( BundleLoader.BundleLoadHandle kBundleLoadHandle , float fLoadingProgress )
	{
		if ( kBundleLoadHandle != null )
		{
			string strLoaded_BundleName = Path.GetFileNameWithoutExtension( kBundleLoadHandle.kBundleURI.LocalPath );

			// See if Bundle load event trigger has been registered and process it.
			foreach ( LoadEventTrigger kLoadEventTrigger in ltLoadingEventTriggers.ToArray() )
				kLoadEventTrigger.OperationProgress( strLoaded_BundleName , fLoadingProgress );
		}
	}

	public virtual void OnEvent_PostLoadedOperation( string strBundleName , AssetBundle kLoadAssetBundle )
	{
		BundleData kBundleData = _kBundleContent.GetBundleData( strBundleName );

		if ( kBundleData != null && kBundleData.enBundleStyle == BundleData.BundleStyle.Style_AtlasBundle )
		{
			List< Object > ltLoadedTextures = new List< Object >( kLoadAssetBundle.LoadAll() );

			BundleAsset[] arrBundleAssets = kBundleData.GetBundleAssetsToArray();
			foreach ( BundleAsset kBundleAsset in arrBundleAssets )
			{
				Texture kTexture = ltLoadedTextures.Find( x => x.name == kBundleAsset.strAssetName ) as Texture;
				if ( kTexture == null )
					continue;

				string strLoadResourceName = BundleDefinition.ConvBundlePathToSystemPath( kBundleAsset.GetFullBundlePath( true ) );
				if ( strLoadResourceName.Contains( "Assets/Resources/" ) )
					strLoadResourceName = strLoadResourceName.Replace( "Assets/Resources/" , string.Empty );

				if ( strLoadResourceName.Contains( "Resources/" ) )
					strLoadResourceName = strLoadResourceName.Replace( "Resources/" , string.Empty );

				#region [Assign Material Texture by Load]
				
				Material kMaterial = Resources.Load( strLoadResourceName , typeof( Material ) ) as Material;
				if ( kMaterial != null )
				{
					kMaterial.mainTexture = kTexture;
				}
				
				#endregion [/Assign Material Texture by Load]
			}
		}
	}

	public virtual void OnEvent_LoadFinishedBundleContent( BundleContent kLoadedBundleContent )
	{
		_kBundleContent = kLoadedBundleContent;

		if ( _kBundleContent != null )
			_kBundleCacheTree.Initialize( _kBundleContent );

		if ( bNeedVerification == false )
		{
			OnEvent_LoadFinishedVerification();
		}
		else
		{
			BundleContentLoader.LoadBundleContent( strLatestBundleContentPath , OnEvent_LoadFinishedBundleContentCauseVerification , true , true );
		}
	}

	public virtual void OnEvent_LoadFinishedBundleContentCauseVerification( BundleContent kLoadedBundleContent )
	{
		BundleContent.VerificationResult kVerificationResult = BundleContent.CheckVerification( _kBundleContent , kLoadedBundleContent );

		if ( bProvideDownloadStatus == false )
		{
			if ( kVerificationResult != null )
			{
				List< string > ltChangesInCachedFiles = new List<string>();
				ltChangesInCachedFiles.AddRange( kVerificationResult.GetVerifiedUnitNamesToArray( BundleContent.VerificationResult.VerifiedType.Type_Removed ) );
				ltChangesInCachedFiles.AddRange( kVerificationResult.GetVerifiedUnitNamesToArray( BundleContent.VerificationResult.VerifiedType.Type_Changed ) );

				foreach ( string strChange in ltChangesInCachedFiles )
				{
					if ( string.IsNullOrEmpty( strChange ) == true )
						continue;

					BundleLoader.RemoveBundleFromCache( strChange + BundleDefinition.strBundleDataExtension );
				}

				_kBundleContent = kLoadedBundleContent;

				_kBundleCacheTree.Initialize( _kBundleContent );

				ltChangesInCachedFiles.Clear();
				ltChangesInCachedFiles.AddRange( kVerificationResult.GetVerifiedUnitNamesToArray( BundleContent.VerificationResult.VerifiedType.Type_Added ) );
				ltChangesInCachedFiles.AddRange( kVerificationResult.GetVerifiedUnitNamesToArray( BundleContent.VerificationResult.VerifiedType.Type_Changed ) );
				if ( ltChangesInCachedFiles.Count > 0 )
				{
					if ( string.IsNullOrEmpty( strBundleDataPath ) == false )
					{
						for ( int i = 0 ; i < ltChangesInCachedFiles.Count ; i++ )
						{
							string strChange = ltChangesInCachedFiles[ i ];
							if ( string.IsNullOrEmpty( strChange ) == true )
								continue;

							LoadBundleByName( strChange + BundleDefinition.strBundleDataExtension , null , null );
						}

						AddLoadEventTrigger( ltChangesInCachedFiles.ToArray() , OnEvent_LoadFinishedVerification , OnEvent_LoadProgressVerification );
					}
					else
					{
						Debug.LogError( "OnEvent_LoadFinishedBundleContentCauseVerification - Was Not Initialize BundleManager::strBundleDataPath" );
					}
				}
				else
				{
					OnEvent_LoadProgressVerification( "LoadProgressVerification" , 1f , 1f );
					OnEvent_LoadFinishedVerification();
				}
			}
			else
			{
				OnEvent_LoadProgressVerification( "LoadProgressVerification" , 1f , 1f );
				OnEvent_LoadFinishedVerification();
			}
		}
		else
		{
			if ( kCallback_FinishedVerificationResult != null )
			{
				kCallback_FinishedVerificationResult( kVerificationResult );

				bProvideDownloadStatus = false;
			}
		}
	}

	public virtual void OnEvent_LoadFinishedVerification()
	{
		BundleContentLoader.WriteCachedContents();

		if ( kCallback_FinishedVerification != null )
			kCallback_FinishedVerification();

		kCallback_FinishedVerification = null;
		kCallback_ProgressVerification = null;
	}

	public virtual void OnEvent_LoadProgressVerification( string strLoadingBundle , float fLoadingProgress , float fTotalLoadingProgress )
	{
		if ( kCallback_ProgressVerification != null )
			kCallback_ProgressVerification( strLoadingBundle , fLoadingProgress , fTotalLoadingProgress );

		UnloadBundles( true , false );
	}



	public virtual LoadedBundleInfo GetLoadedBundleFromCache( string strBundleName )
	{
		LoadedBundleInfo kLoadedBundle = null;
		if ( dicLoadedBundles.TryGetValue( strBundleName , out kLoadedBundle ) == false )
			return null;
		else
		{
			if ( TestValidateBundle( kLoadedBundle ) == false )
			{
				dicLoadedBundles.Remove( strBundleName );
				kLoadedBundle = null;
			}
		}

		return kLoadedBundle;
	}

	public virtual string[] GetLoadedBundleNamesToArray()
	{
		List< string > ltLoadedBundleNames = new List<string>();

		IDictionaryEnumerator kIDictionaryEnumerator = dicLoadedBundles.GetEnumerator();
		while ( kIDictionaryEnumerator.MoveNext() )
		{
			if ( TestValidateBundle( kIDictionaryEnumerator.Value as LoadedBundleInfo ) == false )
				ltLoadedBundleNames.Add( kIDictionaryEnumerator.Key as string );
		}

		foreach ( string strBundleName in ltLoadedBundleNames.ToArray() )
			dicLoadedBundles.Remove( strBundleName );

		ltLoadedBundleNames.Clear();

		kIDictionaryEnumerator = dicLoadedBundles.GetEnumerator();
		while( kIDictionaryEnumerator.MoveNext() )
			ltLoadedBundleNames.Add( kIDictionaryEnumerator.Key as string );
		
		return ltLoadedBundleNames.ToArray();
	}

	public virtual bool TestValidateBundle( LoadedBundleInfo kLoadedBundleInfo )
	{
		if ( kLoadedBundleInfo == null || kLoadedBundleInfo.kAssetBundle == null || string.IsNullOrEmpty( kLoadedBundleInfo.strBundleName ) == true )
			return false;

		return true;
	}

	public virtual bool CheckBundleFromCache( string strBundleName )
	{
		if ( GetLoadedBundleFromCache( strBundleName ) != null )
			return true;

		return false;
	}

	public virtual bool LoadBundleContent( string strBundleContentName , bool bWithVerification , bool bProvideStatus , OnEvent_LoadFinished kCallback_VerificationFinished , OnEvent_LoadingProgress kCallback_VerificationProgress )
	{
		if ( string.IsNullOrEmpty( strBundleDataPath ) == true || string.IsNullOrEmpty( strBundleContentName ) )
			return false;

		bNeedVerification = bWithVerification;
		bProvideDownloadStatus = bProvideStatus;
		kCallback_FinishedVerification = kCallback_VerificationFinished;
		kCallback_ProgressVerification = kCallback_VerificationProgress;

		strLatestBundleContentPath = strBundleDataPath + "/" + strBundleContentName;
		
		BundleContentLoader.kCallback_ErrorMessage = OnEvent_ErrorMessageNotification;
		BundleContentLoader.LoadBundleContent( strLatestBundleContentPath , OnEvent_LoadFinishedBundleContent , false , true );

		return true;
	}

	public virtual bool LoadBundleContent( string strBundleContentName , bool bWithVerification , OnEvent_LoadFinished kCallback_VerificationFinished , OnEvent_LoadingProgress kCallback_VerificationProgress = null )
	{
		return LoadBundleContent( strBundleContentName , bWithVerification , false , kCallback_VerificationFinished , kCallback_VerificationProgress );
	}

	public virtual bool LoadBundleContentsOnlyVerification( string strBundleContentName , OnEvent_VerificationResult kCallback_VerificationResult )
	{
		if ( string.IsNullOrEmpty( strBundleDataPath ) == true || string.IsNullOrEmpty( strBundleContentName ) )
			return false;

		bNeedVerification = true;
		bProvideDownloadStatus = true;
		kCallback_FinishedVerificationResult = kCallback_VerificationResult;

		strLatestBundleContentPath = strBundleDataPath + "/" + strBundleContentName;
		
		BundleContentLoader.kCallback_ErrorMessage = OnEvent_ErrorMessageNotification;
		BundleContentLoader.LoadBundleContent( strLatestBundleContentPath , OnEvent_LoadFinishedBundleContent , false , true );

		return true;
	}

	public virtual void SetBundlePath( string strContentPath )
	{
		strBundleDataPath = strContentPath;
	}

	private bool CheckGoogleCollectionVersion( BundleContent kCachedBundleContents )
	{
		Debug.Log( "CheckGoogleCollectionVersion ====================" );

		string strPackagePath = GetGoogleCollectionPackagePath();
		if ( string.IsNullOrEmpty( strPackagePath ) )
			return false;

		if ( Directory.Exists( strPackagePath ) == false )
			return false;

		List<int> ltVersionNums = new List<int>();
		List< string > ltInFilePaths = new List<string>( Directory.GetFiles( strPackagePath ) );

		foreach ( string strFilePath in ltInFilePaths.ToArray() )
		{
			string strFileName = Path.GetFileNameWithoutExtension( strFilePath );
			if ( strFileName.Contains( "." ) == false )
				continue;

			try
			{
				ltVersionNums.Add( Convert.ToInt32( strFileName.Split( '.' )[ 1 ] ) );
			}
			catch( Exception ex )
			{
				Debug.Log( "CheckGoogleCollectionVersion - Convert( int iIntVersion = Convert.ToInt32(strFileName.Split('.')[1]); ) was error.. ex: " + ex );
			}
		}

		Debug.Log( "CheckGoogleCollectionVersion - ltVersionNums.Count: " + ltVersionNums.Count + ( kCachedBundleContents == null ? "kBundleContents is null" : ( " / kBundleContents.iBundleCollectionVersion: " + kCachedBundleContents.iBundleCollectionVersion ) ) );

		ltVersionNums.Sort();
		if ( ltVersionNums.Count <= 0 || ( kCachedBundleContents != null && kCachedBundleContents.iBundleCollectionVersion >= ltVersionNums[ ltVersionNums.Count - 1 ] ) )
			return false;

		return true;
	}

	private bool CheckAppleCollectionVersion( BundleContent kCachedBundleContents )
	{
		Debug.Log( "CheckAppleCollectionVersion ====================" );

		TextAsset kBinResBundleContent = Resources.Load( BundleDefinition.strBundleCollectionPackagePathName + "/" + Path.GetFileNameWithoutExtension( BundleDefinition.strBundleContentName ) ) as TextAsset;
		if ( kBinResBundleContent != null )
		{
			BundleContent kResBundleContent = BundleContentLoader.LoadContentFromMemory( kBinResBundleContent.bytes );
			if ( kResBundleContent != null )
			{
				if ( kCachedBundleContents == null || kCachedBundleContents.iBundleCollectionVersion < kResBundleContent.iBundleCollectionVersion )
					return true;
			}
		}

		return false;
	}

	private string GetGoogleCollectionPackagePath()
	{
		string strExtensionPath = Application.persistentDataPath;

		if ( strExtensionPath.Contains( "/data/com" ) == true )
		{
			strExtensionPath = strExtensionPath.Replace( "/data/com" , "/obb/com" );
			strExtensionPath = strExtensionPath.Replace( "/files" , string.Empty );
		}
		else if ( strExtensionPath.Contains( "/data/user/" ) == true )
		{
			// /data/user/0/com.xxxx/files
			strExtensionPath = strExtensionPath.Substring( strExtensionPath.IndexOf( "/com." ) + 1 );
			strExtensionPath = "/sdcard/Android/obb/" + strExtensionPath.Replace( "/files" , string.Empty );
		}
		else
		{
			Debug.Log( "Unity - Warring - Path <== was not founded.. strExtensionPath: " + strExtensionPath );
		}
		
		Debug.Log( "Unity - GetGoogleCollectionPackagePath: " + strExtensionPath );
		return strExtensionPath;
	}

	private void UnPackGoogleExtentionPackage( OnEvent_LoadingProgress kCallback_Progress , OnEvent_LoadFinished kCallback_Finished )
	{
		Debug.Log( "UnPackGoogleExtentionPackage ====================" );

		string strPackagePath = GetGoogleCollectionPackagePath();
		Debug.Log( "UnPackGoogleExtentionPackage #1 - 1 ==================== strPackagePath: " + strPackagePath );
		if ( string.IsNullOrEmpty( strPackagePath ) == false && Directory.Exists( strPackagePath ) == true )
		{
			Debug.Log( "UnPackGoogleExtentionPackage #2 - 1 ==  / strPackagePath: " + strPackagePath );
			List<int> ltVersionNums = new List<int>();
			List<string> ltFileNames = new List<string>();
			List<string> ltInFilePaths = new List<string>( Directory.GetFiles( strPackagePath ) );
			Debug.Log( "UnPackGoogleExtentionPackage #2 - 2 ==  / ltInFilePathsCount: " + ltInFilePaths.Count );

			foreach ( string strFilePath in ltInFilePaths.ToArray() )
			{
				string strFileName = Path.GetFileNameWithoutExtension( strFilePath );
				if ( strFileName.Contains( "." ) == false )
					continue;

				Debug.Log( "UnPackGoogleExtentionPackage #2 - 3 ==  / strFilePath: " + strFilePath );

				try
				{
					ltVersionNums.Add( Convert.ToInt32( strFileName.Split( '.' )[ 1 ] ) );
					ltFileNames.Add( Path.GetFileName( strFilePath ) );
				}
				catch( Exception ex )
				{
					Debug.Log( "UnPackGoogleExtentionPackage - Convert( int iIntVersion = Convert.ToInt32(strFileName.Split('.')[1]); ) was error.. ex: " + ex );
				}
			}

			Debug.Log( "UnPackGoogleExtentionPackage #3 ==  / ltVersionNums: " + ltVersionNums.Count );
			ltVersionNums.Sort();

			if ( ltVersionNums.Count > 0 )
			{
				string strLatestPackage = ltFileNames.Find( x => x.Contains( "." + ltVersionNums[ ltVersionNums.Count - 1 ] + "." ) );
				Debug.Log( "UnPackGoogleExtentionPackage #4 ==  / LatestPackage: " + strLatestPackage );

				Debug.Log( "UnPackGoogleExtentionPackage #5 == Extract Source: " + Path.GetFileName( strLatestPackage ) );
				Debug.Log( "UnPackGoogleExtentionPackage #6 == LoadPath: " + strPackagePath + "/" + strLatestPackage + " / LocalPath: " + BundleLoader.GetBundleCachePath().LocalPath );
				CompressionUtility.ExtractFromFileAsync( strPackagePath + "/" + strLatestPackage , string.Empty , BundleLoader.GetBundleCachePath().LocalPath , new CompressionUtility.OnEvent_ExtractProgress( ( strExtractFile , fExtractProgress ) =>
				{
					if ( fExtractProgress < 1f && kCallback_Progress != null )
						kCallback_Progress( strExtractFile , 1f , fExtractProgress );
					else if ( fExtractProgress >= 1f && kCallback_Finished != null )
					{
						EncryptionUtility.MoveFileTo( BundleLoader.GetBundleCachePath().LocalPath + "/" + BundleDefinition.strBundleContentName , BundleContentLoader.GetBundleContentPath() + "/" + BundleDefinition.strBundleContentName );

						kCallback_Finished();
					}
                } ) );
			}
			else
			{
				// error
				if ( kCallback_Finished != null )
					kCallback_Finished();
			}
		}
		else
		{
			// error
			if ( kCallback_Finished != null )
				kCallback_Finished();
		}
	}

	private void UnPackAppleExtentionPackage( OnEvent_LoadingProgress kCallback_Progress , OnEvent_LoadFinished kCallback_Finished )
	{
		StartCoroutine( Coroutine_UnPackAppleBundles( kCallback_Progress , kCallback_Finished ) );
	}

	private IEnumerator Coroutine_UnPackAppleBundles( OnEvent_LoadingProgress kCallback_Progress , OnEvent_LoadFinished kCallback_Finished )
	{
		Debug.Log( "Coroutine_UnPackAppleBundles #1 ====================" );
		TextAsset kBinResBundleContent = Resources.Load( BundleDefinition.strBundleCollectionPackagePathName + "/" + Path.GetFileNameWithoutExtension( BundleDefinition.strBundleContentName ) ) as TextAsset;
		if ( kBinResBundleContent != null )
		{
			Debug.Log( "Coroutine_UnPackAppleBundles #2 ====================" );
			BundleContent kInResBundleContent = BundleContentLoader.LoadContentFromMemory( kBinResBundleContent.bytes );
			if ( kInResBundleContent != null )
			{
				int iProgressedCount = 0;
				List< BundleData > ltBundleDatas = new List< BundleData >( kInResBundleContent.GetBundleDatasToArray() );
				foreach ( BundleData kBundleData in ltBundleDatas )
				{
					TextAsset kBundleAssetData = Resources.Load( BundleDefinition.strBundleCollectionPackagePathName + "/" + kBundleData.strBundleName ) as TextAsset;
					if ( kBundleAssetData != null )
					{
						Debug.Log( "Coroutine_UnPackAppleBundles #3 ==================== BundleName: " + kBundleData.strBundleName );
						EncryptionUtility.WriteBytesToFile( kBundleAssetData.bytes , BundleLoader.GetBundleCachePath().LocalPath + "/" + kBundleData.strBundleName + ".unity3d" );
					}

					if ( kCallback_Progress != null )
						kCallback_Progress( kBundleData.strBundleName , 1f , (float)iProgressedCount++ / (float)ltBundleDatas.Count );

					kBundleAssetData = null;

					Resources.UnloadUnusedAssets();
					GC.Collect();

					yield return null;
				}

				EncryptionUtility.WriteBytesToFile( kBinResBundleContent.bytes , BundleContentLoader.GetBundleContentPath() + "/" + BundleDefinition.strBundleContentName );
			}
		}

		Debug.Log( "Coroutine_UnPackAppleBundles #4 ====================" );
		if ( kCallback_Finished != null )
			kCallback_Finished();

		Debug.Log( "Coroutine_UnPackAppleBundles #5 ====================" );
	}

	public virtual void ProcessCollectionPackage( string strBundleContentName , OnEvent_LoadingProgress kCallback_Progress , OnEvent_LoadFinished kCallback_Finished )
	{
		Uri kLocalPath = new Uri( BundleContentLoader.GetBundleContentPath() );

		BundleContent kCachedBundleContents = BundleContentLoader.LoadContentFromFile( Path.Combine( kLocalPath.LocalPath , Path.GetFileName( strBundleContentName ) ) );

		if ( Application.platform == RuntimePlatform.Android )
		{
			Debug.Log( "ProcessCollectionPackage - Google ====================" );
			if ( CheckGoogleCollectionVersion( kCachedBundleContents ) == true )
			{
				UnPackGoogleExtentionPackage( kCallback_Progress , kCallback_Finished );
			}
			else
			{
				if ( kCallback_Finished != null )
					kCallback_Finished();
			}
		}
		else if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			Debug.Log( "ProcessCollectionPackage - Apple ====================" );
			if ( CheckAppleCollectionVersion( kCachedBundleContents ) == true )
			{
				UnPackAppleExtentionPackage( kCallback_Progress , kCallback_Finished );				
			}
			else
			{
				if ( kCallback_Finished != null )
					kCallback_Finished();
			}
		}
		else
		{
			if ( kCallback_Finished != null )
				kCallback_Finished();
		}
	}

	public virtual void AddLoadEventTrigger( string[] arrBundleNames , OnEvent_LoadFinished kCallback_Finished , OnEvent_LoadingProgress kCallback_Progress )
	{
		if ( arrBundleNames.Length <= 0 || ( kCallback_Finished == null && kCallback_Progress == null ) )
			return;

		LoadEventTrigger kLoadEventTrigger = new LoadEventTrigger( arrBundleNames , kCallback_Finished , kCallback_Progress );

		if ( kLoadEventTrigger != null )
			ltLoadingEventTriggers.Add( kLoadEventTrigger );
	}



	public virtual void PreservationBundles( string[] arrBundleNames , bool bUnloadExceptBundles , OnEvent_LoadFinished kCallback_Finished = null , OnEvent_LoadingProgress kCallback_Progress = null )
	{
		kBundleLoader.Clear();

		List< string > ltPreservationBundles = new List< string >();

		foreach ( string strBundleName in arrBundleNames )
		{
			string strBundleFileName = Path.HasExtension( strBundleName ) == false ? strBundleName : Path.GetFileNameWithoutExtension( strBundleName );

			// 已注册资源包集合中获取对应资源包群组项
			BundleGroup kBundleGroup = _kBundleContent.GetBundleGroupByBundleName( strBundleFileName );
			if ( kBundleGroup == null )
				continue;

			// 获取需要保留的当前资源包的依赖包名称列表并存放
			string[] arrDependencyBundleNames = kBundleGroup.GetDependencyBundleNamesToArray( strBundleFileName );
			foreach ( string strDependencyBundleName in arrDependencyBundleNames )
			{
				if ( ltPreservationBundles.Find( x => x == strDependencyBundleName ) != null )
					continue;

				ltPreservationBundles.Add( strDependencyBundleName );
			}
		}
		
		List< string > ltLoadedBundles = new List< string >( GetLoadedBundleNamesToArray() );
		List< string > ltUnloadedBundles = new List< string >();
		foreach ( string strLoadedBundle in ltLoadedBundles.ToArray() )
		{
			// 已存在
			if ( ltPreservationBundles.Find( x => x == strLoadedBundle ) != null )
				ltPreservationBundles.Remove( strLoadedBundle );
			// 按照保留列表设置对非存在项目予以分类化
			else
				ltUnloadedBundles.Add( strLoadedBundle );
		}
		
		if ( bUnloadExceptBundles == true )
			UnloadBundlesToArray( ltUnloadedBundles.ToArray() , true , true );

		// 加载保留列表内之资源包以及处理监听资源包加载的行为
		if ( ltPreservationBundles.Count > 0 )
		{
			// 设置将要进行保留的资源包加载处理
			foreach ( string strBundleName in ltPreservationBundles.ToArray() )
				LoadBundleByName( strBundleName );

			// 监听保留资源包的加载行为
			AddLoadEventTrigger( ltPreservationBundles.ToArray() , kCallback_Finished , kCallback_Progress );
		}
		else
		{
			// end
			if ( kCallback_Progress != null )
				kCallback_Progress( "LoadFinished.." , 1f , 1f );
			
			if ( kCallback_Finished != null )
				kCallback_Finished();
		}
	}



	public virtual string[] LoadBundleByName( string strBundleName , OnEvent_LoadFinished kCallback_Finished = null , OnEvent_LoadingProgress kCallback_Progress = null )
	{
		List< string > ltWaitWatchingBundles = new List< string >();
		List< string > ltLoadRequestingBundles = new List< string >();

		// 已注册资源包集合中获取对应资源包群组项
		string strBundleFileName = Path.HasExtension( strBundleName ) == false ? strBundleName : Path.GetFileNameWithoutExtension( strBundleName );
		BundleGroup kBundleGroup = _kBundleContent.GetBundleGroupByBundleName( strBundleFileName );
		if ( kBundleGroup != null )
		{
			// 获取需要加载的当前资源包的依赖包名称列表并按照依赖链顺序进行加载
			string[] arrDependencyBundleNames = kBundleGroup.GetDependencyBundleNamesToArray( strBundleFileName );
			foreach ( string strDependencyBundleName in arrDependencyBundleNames )
			{
				// 캐쉬에 존재한다면 생략
				if ( GetLoadedBundleFromCache( strDependencyBundleName ) != null )
					continue;

				string strBundleURI = strBundleDataPath + "/" + strDependencyBundleName + BundleDefinition.strBundleDataExtension;

				// Check bundle is being loaded
				if ( kBundleLoader.CheckIsLoadingBundle( new Uri( strBundleURI ).LocalPath ) == true )
				{
					ltWaitWatchingBundles.Add( strDependencyBundleName );
				}
				else
				{
					// 请求加载未加载之bundle
					// Start Load Bundle Resources
					ltLoadRequestingBundles.Add( strDependencyBundleName );
					kBundleLoader.LoadBundleByURLAsync( strBundleURI );
				}
			}

			// 监听资源包的加载行为
			if ( ltLoadRequestingBundles.Count <= 0 && ltWaitWatchingBundles.Count <= 0 )
			{
				if ( kCallback_Progress != null )
					kCallback_Progress( strBundleName , 1f , 1f );

				if ( kCallback_Finished != null )
					kCallback_Finished();
			}
			else
			{
				AddLoadEventTrigger( ltLoadRequestingBundles.Concat( ltWaitWatchingBundles ).ToArray() , kCallback_Finished , kCallback_Progress );
			}
		}
		else
		{
			// error
			return null;
		}

		return ltLoadRequestingBundles.ToArray();
	}

	public virtual string[] LoadBundleGroupByName( string strGroupName , OnEvent_LoadFinished kCallback_Finished = null , OnEvent_LoadingProgress kCallback_Progress = null )
	{
		List< string > ltLoadedBundles = new List<string>();

		BundleGroup kBundleGroup = _kBundleContent.GetBundleGroup( strGroupName );
		if ( kBundleGroup != null )
		{
			BundleData[] arrBundleDatas = kBundleGroup.GetBundleDatasToArray();

			if ( arrBundleDatas.Length > 0 )
			{
				// Dependency bundle group
				if ( kBundleGroup.enDependencyStyle == BundleGroup.GroupStyle.Style_SerialBundles )
				{
					foreach ( BundleData kBundleData in arrBundleDatas )
					{
						if ( LoadBundleByName( kBundleData.strBundleName ).Length > 0 )
							ltLoadedBundles.Add( kBundleData.strBundleName );
					}
				}
				// Independence bundle group
				else
				{
					string[] arrLoadedBundleNames = LoadBundleByName( arrBundleDatas[ arrBundleDatas.Length - 1 ].strBundleName );
					if ( arrLoadedBundleNames.Length > 0 )
						ltLoadedBundles.InsertRange( ltLoadedBundles.Count <= 0 ? 0 : ltLoadedBundles.Count - 1 , arrLoadedBundleNames );
				}

				if ( ltLoadedBundles.Count <= 0 )
				{
					if ( kCallback_Progress != null )
						kCallback_Progress( arrBundleDatas[ arrBundleDatas.Length - 1 ].strBundleName , 1f , 1f );

					if ( kCallback_Finished != null )
						kCallback_Finished();
				}
				else
				{
					AddLoadEventTrigger( ltLoadedBundles.ToArray() , kCallback_Finished , kCallback_Progress );
				}
			}
		}

		return ltLoadedBundles.ToArray();
	}

	public virtual bool LoadAllBundles( OnEvent_LoadFinished kCallback_Finished = null , OnEvent_LoadingProgress kCallback_Progress = null )
	{
		if ( _kBundleContent == null )
			return false;

		List< string > ltLoadedBundles = new List< string >();

		BundleGroup[] arrBundleGroups = _kBundleContent.GetBundleGroupsToArray();
		foreach ( BundleGroup kBundleGroup in arrBundleGroups )
		{
			string[] arrLoadedBundleNames = LoadBundleGroupByName( kBundleGroup.strGroupName );
			if ( arrLoadedBundleNames.Length > 0 )
				ltLoadedBundles.InsertRange( ltLoadedBundles.Count <= 0 ? 0 : ltLoadedBundles.Count - 1 , arrLoadedBundleNames );
		}

		if ( ltLoadedBundles.Count <= 0 )
		{
			if ( kCallback_Progress != null )
				kCallback_Progress( "LoadAllBundles" , 1f , 1f );

			if ( kCallback_Finished != null )
				kCallback_Finished();
		}
		else
		{
			AddLoadEventTrigger( ltLoadedBundles.ToArray() , kCallback_Finished , kCallback_Progress );
		}

		return ltLoadedBundles.Count <= 0 ? false : true;
	}




	public virtual void LoadFromAllLoadedAtlasBundles()
	{
		IDictionaryEnumerator kIDictionaryEnumerator = dicLoadedBundles.GetEnumerator();
		while ( kIDictionaryEnumerator.MoveNext() )
		{
			LoadedBundleInfo kLoadedBundleInfo = kIDictionaryEnumerator.Value as LoadedBundleInfo;
			if ( kLoadedBundleInfo == null )
				continue;

			if ( kLoadedBundleInfo.kAssetBundle == null || kLoadedBundleInfo.bUnloaded == true )
				continue;

			LoadFromLoadedAtlasBundle( kIDictionaryEnumerator.Key as string , kLoadedBundleInfo.kAssetBundle );
		}
	}

	public virtual void LoadFromLoadedAtlasBundle( string strBundleName , AssetBundle kLoadAssetBundle )
	{
		BundleData kBundleData = _kBundleContent.GetBundleData( strBundleName );

		if ( kBundleData == null || kBundleData.enBundleStyle != BundleData.BundleStyle.Style_AtlasBundle )
			return;

		List< Object > ltLoadedTextures = new List< Object >( kLoadAssetBundle.LoadAll() );

		BundleAsset[] arrBundleAssets = kBundleData.GetBundleAssetsToArray();
		foreach ( BundleAsset kBundleAsset in arrBundleAssets )
		{
			Texture kTexture = ltLoadedTextures.Find( x => x.name == kBundleAsset.strAssetName ) as Texture;
			if ( kTexture == null )
				continue;

			string strLoadResourceName = BundleDefinition.ConvBundlePathToSystemPath( kBundleAsset.GetFullBundlePath( true ) );
			if ( strLoadResourceName.Contains( "Assets/Resources/" ) )
				strLoadResourceName = strLoadResourceName.Replace( "Assets/Resources/" , string.Empty );

			if ( strLoadResourceName.Contains( "Resources/" ) )
				strLoadResourceName = strLoadResourceName.Replace( "Resources/" , string.Empty );

			#region [Assign Material Texture by Load]
			
			Material kMaterial = Resources.Load( strLoadResourceName , typeof( Material ) ) as Material;
			if ( kMaterial != null )
			{
				kMaterial.mainTexture = kTexture;
			}
			
			#endregion [/Assign Material Texture by Load]

			#region [Assign Material Texture by Load - Sprite]

			GameObject kAtlasObject = Resources.Load( strLoadResourceName , typeof( GameObject ) ) as GameObject;
			if ( kAtlasObject != null )
			{
				UIAtlas kUIAtlas = kAtlasObject.GetComponent< UIAtlas >();
				if ( kUIAtlas != null )
					kUIAtlas.spriteMaterial = kMaterial;
			}

			#endregion [/Assign Material Texture by Load - Sprite]
		}
	}



	public virtual Object LoadAssetByPathWithType( string strAssetPath , Type kAssetType )
	{
		if ( _kBundleContent == null )
		{
			Debug.LogWarning( "LoadAssetByPathWithType - _kBundleContent was not loaded.." );
			return null;
		}

		List< string > ltAssetSubPathes = new List< string >( strAssetPath.Contains( "/" ) == false ? new string[] { strAssetPath } : strAssetPath.Split( '/' ) );

		BundleCacheTree.CacheTreeItem kTargetCacheItem = _kBundleCacheTree.GetSubTreeItemByParams( ltAssetSubPathes.ToArray() );
		if ( kTargetCacheItem == null )
			return null;

		LoadedBundleInfo kLoadedBundleInfo = GetLoadedBundleFromCache( kTargetCacheItem.strPossessBundle );
		if ( kLoadedBundleInfo == null )
			return null;

		return kLoadedBundleInfo.kAssetBundle.Load( BundleDefinition.ConvSystemPathToBundlePath( strAssetPath ) );
	}

	public virtual bool LoadSceneAsync( string strSceneName , Action kCallback_Finished = null , Action< float > kCallback_Progress = null )
	{
		if ( _kBundleContent == null )
		{
			Debug.LogWarning( "LoadSceneAsset - _kBundleContent was not loaded.." );
			return false;
		}

		BundleData kBundleData = _kBundleContent.FindSceneBundleBySceneName( strSceneName );
		if ( kBundleData == null )
			return false;

		return LoadSceneAssetAsync( kBundleData.strBundleName , strSceneName , false , kCallback_Finished , kCallback_Progress );
	}

	public virtual bool LoadSceneAdditiveAsync( string strSceneName , Action kCallback_Finished = null , Action< float > kCallback_Progress = null )
	{
		if ( _kBundleContent == null )
		{
			Debug.LogWarning( "LoadSceneAssetAdditive - _kBundleContent was not loaded.." );
			return false;
		}

		BundleData kBundleData = _kBundleContent.FindSceneBundleBySceneName( strSceneName );
		if ( kBundleData == null )
			return false;

		return LoadSceneAssetAsync( kBundleData.strBundleName , strSceneName , true , kCallback_Finished , kCallback_Progress );
	}

	protected bool LoadSceneAssetAsync( string strBundleName , string strSceneName , bool bAdditive , Action kCallback_Finished , Action< float > kCallback_Progress )
	{
		if ( _kBundleContent == null )
		{
			Debug.LogWarning( "LoadSceneAssetByName - _kBundleContent was not loaded.." );
			return false;
		}

		LoadedBundleInfo kLoadedBundleInfo = GetLoadedBundleFromCache( strBundleName );
		if ( kLoadedBundleInfo == null )
		{
			Debug.LogWarning( "LoadSceneAssetByName - strBundleName:  - Bundle was not loaded to cache.." );
			return false;
		}

		StartCoroutine( Coroutine_LoadSceneAsset( strSceneName , bAdditive , kCallback_Finished , kCallback_Progress ) );

		return true;
	}

	private IEnumerator Coroutine_LoadSceneAsset( string strSceneName , bool bAdditive , Action kCallback_Finished , Action< float > kCallback_Progress )
	{
		// Standby for scene load without using loading
		AsyncOperation kASyncOperation = bAdditive == false ? Application.LoadLevelAsync( strSceneName ) : Application.LoadLevelAdditiveAsync( strSceneName );

		float fLoadedProgress = -1;
		while ( kASyncOperation.isDone == false )
		{
			fLoadedProgress = kASyncOperation.progress;

			// Loading Progress event call
			if ( kCallback_Progress != null )
				kCallback_Progress( fLoadedProgress );

			yield return null;
		}

		// Call progress event one more period of finished status
		if ( fLoadedProgress < 1f )
		{
			if ( kCallback_Progress != null )
				kCallback_Progress( 1f );
		}

		// Loading end event call
		if ( kCallback_Finished != null )
			kCallback_Finished();
	}



	/// <summary>
	/// Material reference in gameobject reload ( It fixed Missing Shader when the gameObject binded by prefab )
	/// </summary>
	/// <param name="kRenderObject"> reload target object </param>
	public static void ReFlushMaterialShaders( GameObject kRenderObject )
	{
		Renderer[] arrRenderers = kRenderObject.GetComponentsInChildren< Renderer >();
		foreach ( Renderer kRenderer in arrRenderers )
		{
			if ( kRenderer == null )
				continue;

			// 재링크
			Material[] arrMaterials = kRenderer.sharedMaterials;
			foreach ( Material kMaterial in arrMaterials )
			{
				if ( kMaterial == null || kMaterial.shader == null )
					continue;

				#if UNITY_EDITOR
				Debug.LogWarning( "BundleManager:ReFlushMaterialShaders - [ " + kMaterial.name + " / " + kMaterial.shader.name + " ] was reloaded to resources, the expected number of iters is one, but it may not reach the expected result due to the compatibility of the previously given data.." );
				#endif
				kMaterial.shader = Shader.Find( kMaterial.shader.name );
			}
		}
	}

	/// <summary>
	/// Batch reload the material reference of gameobject
	/// </summary>
	/// <param name="arrRenderObjects"> Reload Gameobjects Array </param>
	public static void ReFlushMaterialShaders( GameObject[] arrRenderObjects )
	{
		foreach ( GameObject kRenderObject in arrRenderObjects )
			ReFlushMaterialShaders( kRenderObject );
	}

	/// <summary>
	/// Reload the material reference of active Gameobjects in the current scene ( It fixed Missing Shader when the gameObject binded by prefab )
	/// </summary>
	public static void ReFlushMaterialShadersOnScene()
	{
		GameObject[] arrRenderObjects = FindObjectsOfType< GameObject >();
		foreach ( GameObject kRenderObject in arrRenderObjects )
			ReFlushMaterialShaders( kRenderObject );
	}



	/// <summary>
	/// Batch Unload of Resource Bundles
	/// </summary>
	/// <param name="arrUnloadBundleNames"> Unload Bundle Name Collection </param>
	/// <param name="bUnloadAllLoadedObjects"> All Memory Unload Mode Request </param>
	/// <param name="bResetLoader"> Whether it attempts to reset the internal loading process of the bundle loader </param>
	public virtual void UnloadBundlesToArray( string[] arrUnloadBundleNames , bool bUnloadAllLoadedObjects , bool bResetLoader = true )
	{
		if ( kBundleLoader != null )
		{
			if ( bResetLoader == true )
				kBundleLoader.Clear();
		}

		foreach ( string strBundleName in arrUnloadBundleNames )
		{
			// for empty string input register
			if ( string.IsNullOrEmpty( strBundleName ) == true )
				continue;

			// Search Bundle Cache
			LoadedBundleInfo kBundleInfo = null;
			if ( dicLoadedBundles.TryGetValue( strBundleName , out kBundleInfo ) == false )
				continue;

			// 이미 리소스 없는 경우 remove
			if ( kBundleInfo.kAssetBundle == null )
			{
				dicLoadedBundles.Remove( strBundleName );
				continue;
			}

			// Bundle Resource End Call
			kBundleInfo.kAssetBundle.Unload( bUnloadAllLoadedObjects );
			kBundleInfo.bUnloaded = true;

			if ( bUnloadAllLoadedObjects == true )
				dicLoadedBundles.Remove( strBundleName );
		}

		// clean up memory
		UnloadUnusedAssets();
	}

	/// <summary>
	/// Unloads bundles currently loaded on the memory
	/// </summary>
	/// <param name="bUnloadAllLoadedObjects"> All Memory Unload Mode Request </param>
	/// <param name="bResetLoader"> Whether it attempts to reset the internal loading process of the bundle loader </param>
	public virtual void UnloadBundles( bool bUnloadAllLoadedObjects , bool bResetLoader = true )
	{
		if ( kBundleLoader != null )
		{
			if ( bResetLoader == true )
				kBundleLoader.Clear();
		}

		foreach ( LoadedBundleInfo kLoadedBundleInfo in dicLoadedBundles.Values )
		{
			if ( kLoadedBundleInfo == null || kLoadedBundleInfo.kAssetBundle == null )
				continue;

			kLoadedBundleInfo.kAssetBundle.Unload( bUnloadAllLoadedObjects );
			kLoadedBundleInfo.bUnloaded = true;
		}

		dicLoadedBundles.Values.ToList().RemoveAll( x => x.kAssetBundle == null );

		if ( bUnloadAllLoadedObjects )
			dicLoadedBundles.Clear();

		// clean up memory
		UnloadUnusedAssets();
	}

	/// <summary>
	/// Browsing unused objects in memory to free up free resource space
	/// </summary>
	public virtual void UnloadUnusedAssets()
	{
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}
