using UnityEngine;

using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

using RowDataContainer;

public class LDRepository
{
    public delegate void _OnLoadProgress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress);
    
    private Action EndAction;

    public _OnLoadProgress OnLoadProgress;

    public Repository kRepository = new Repository();

	public bool isLoadDone = false;

    public LDRepository()
    {
    }

    public void Init()
    {
        /* 1. Check a instance is exist */
        if (null == kRepository)
        {
            Debug.Log("DemoDataTable::Start - kRepository is null..");
            return;
        }
    }

    public void OnFinished_Verification()
    {
        Debug.Log("OnFinished_Verification !!");

        if (null != EndAction)
            EndAction();

        EndAction = null;

        OnLoadProgress = null;
    }

    public void OnLoadingProgress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress)
    {
        Debug.Log("OnLoadingProgress - strLoadingTableName: " + strLoadingTableName + " / fLoadingProgress: " + fLoadingProgress + " / fTotalLoadingProgress: " + fTotalLoadingProgress);
        
        if (null != OnLoadProgress)
            OnLoadProgress(strLoadingTableName, fLoadingProgress, fTotalLoadingProgress);
    }

	public void OnNotification_Error(string strError)
	{
		Util.AddCrashLog("OnRepositoryError : " + strError);
		Singleton<GameManager>.instance.PopupManager.ShowMessageByNoneMessageCode(string.Empty, (strError.Contains("Not enough empty space")) ? TableManager.GetExternalLocalizeString("Need_Space_Alert_String_01", Util.GetLanguage()) : TableManager.GetExternalLocalizeString("Table_Load_Error_String_01", Util.GetLanguage()), TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()),
            delegate()
            {
                Application.Quit();
            }
		);
	}

    public void LoadData(Action NewEndAction, _OnLoadProgress NewOnLoadProgress = null)
    {
		EndAction = NewEndAction;
		OnLoadProgress = NewOnLoadProgress;

        if(false == EncryptionUtility.ExistFile(DataContentLoader.GetDataContentPath() + "/" + RowConfiguration.strDataContentName))
            kRepository.RemoveContentsFromCache();
        
		kRepository.LoadTableFromURL("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/GameTable/" + Singleton<GameManager>.instance.CurMarketType + "/" + Util.GetLanguageString(),
			true,
			new Repository.OnFinish_Verification(OnFinished_Verification), 
			new Repository.OnLoading_Progress(OnLoadingProgress), new Repository.OnNotification_Error(OnNotification_Error));
		
		isLoadDone = true;
    }

	public bool CheckValidation()
	{
		if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1 || Application.platform == RuntimePlatform.IPhonePlayer)
			return true;

		return kRepository.CheckRegisteredValidTables();
	}
	
	public void RemoveContentsFromCache()
	{
		if (null != kRepository)
		{
			kRepository.RemoveContentsFromCache();
		}
	}

    public void Clear()
    {
        kRepository = null;
    }
}
