/*
 * Holds the sound, push, graphics and vibration settings and persists them in PlayerPrefs or
 * through NetdataManager's player prefs. When no graphics level is stored, it is picked from
 * device memory through DefaultGraphicLevel's memory-limit table, and ApplyLevelQualityOptions
 * turns the level into fog, texture and effect settings. Push changes are sent to the server
 * first; the stored flags, notifications and popup follow from the reply handled in
 * ReceivePushData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVAVEX;

public class DefaultGraphicLevel
{
	/// <summary>
	/// Maps a graphics level to a memory limit in MB, one entry per level.
	/// </summary>
	protected Dictionary<int, int> dicMemoryLimitStep = new Dictionary<int, int>();

	public DefaultGraphicLevel()
	{
	}

	virtual public void Initialize()
	{
	}

	/// <summary>
	/// Removing the key first lets a repeated level replace its limit instead of throwing on a
	/// duplicate key.
	/// </summary>
	virtual public void AddMemoryLimitStep(int iLevel, int iAmountSize)
	{
		if (dicMemoryLimitStep.ContainsKey(iLevel) == true)
			dicMemoryLimitStep.Remove(iLevel);

		dicMemoryLimitStep.Add(iLevel, iAmountSize);
	}

	/// <summary>
	/// Walks the entries in enumeration order and stops at the first limit above the given memory,
	/// returning that level. If no limit is above it, the last level seen is returned, and an empty
	/// table gives 0. With the Android table, 1500 MB yields 1, 800 yields 0 and 4000 yields 2.
	/// </summary>
	virtual public int ValidateOwnerLevel(int iAmountLocalMemory)
	{
		int iOwnerLevel = 0;
		foreach (KeyValuePair<int, int> entry in dicMemoryLimitStep)
		{
			iOwnerLevel = Convert.ToInt32(entry.Key);
			int iMemoryLimit = Convert.ToInt32(entry.Value);

			if (iMemoryLimit > iAmountLocalMemory)
				break;
		}

		return iOwnerLevel;
	}
}

public class DefaultGraphicLevel_Android : DefaultGraphicLevel
{
	public DefaultGraphicLevel_Android() : base()
	{
	}

	override public void Initialize()
	{
		// Limits in MB, compared against SystemInfo.systemMemorySize.
		AddMemoryLimitStep(0, 1024);
		AddMemoryLimitStep(1, 2048);
		AddMemoryLimitStep(2, 3072);
	}
}

#region OptionManager

/// <summary>
/// OptionManager 멤버
/// </summary>		
public class OptionManager {
    
    public enum GraphicLevel
    {
        Level_Low = 0,
        Level_Mid = 1,
        Level_High = 2
    }


    // Sound & Displey ---------------------------------
    public GraphicLevel enGraphicLevel = GraphicLevel.Level_Mid;
    public bool bBGMStatus = true;
    public bool bEFXSoundStatus = true;
	public bool bPushStatus = true;
	public bool bNightPushStatus = true;

    public string strPrefsPrefix = "OptionManager_";

    public bool bUseUI = false;

    /// <summary>
    /// OptionManager 생성자
    /// </summary>
    public OptionManager() 
    {
        
    }
    
    public void LoadEnvironmentSetting()
    {
        // The current field value is the fallback when nothing is stored.
        bBGMStatus = (PlayerPrefs.GetInt(strPrefsPrefix + "bBGMStatus", bBGMStatus ? 1 : 0) == 1 ? true : false);
        bEFXSoundStatus = (PlayerPrefs.GetInt(strPrefsPrefix + "bEFXSoundStatus", bEFXSoundStatus ? 1 : 0) == 1 ? true : false);

        // -1 means no level is stored, so the device default is computed and SetGraphicLevel then
        // stores it.
        int iGraphicLevel = PlayerPrefs.GetInt(strPrefsPrefix + "enGraphicLevel", -1);
        if (iGraphicLevel == -1)
            iGraphicLevel = ComputeDeviceDefaultGraphicLevel();
        SetGraphicLevel(iGraphicLevel);
    }

	public void RefreshUserOption()
	{
		LoadUserOption();

		// Notifications are removed and registered again after the push flags are reloaded.
		LDNotiManager.RemoveAllNoti();
		LDNotiManager.RegistAllNoti();
	}

	public void LoadUserOption()
	{
		// 푸시를 사용하는지 아닌지... 메일
		bPushStatus = (Singleton<GameManager>.instance.NetdataManager.GetPlayerPref(strPrefsPrefix + "bPushStatus", bPushStatus ? 1 : 0) == 1 ? true : false);
		// 심야 시간에 푸시를 사용하는지 아닌지...
		bNightPushStatus = (Singleton<GameManager>.instance.NetdataManager.GetPlayerPref(strPrefsPrefix + "bNightPushStatus", bNightPushStatus ? 1 : 0) == 1 ? true : false);
	}

    static public int ComputeDeviceDefaultGraphicLevel()
    {
        DefaultGraphicLevel accesserDefaultGraphicLevel = null;
		// The Android table is used on every platform here.
		accesserDefaultGraphicLevel = new DefaultGraphicLevel_Android();

		accesserDefaultGraphicLevel.Initialize();
		int iGraphicLevel = accesserDefaultGraphicLevel.ValidateOwnerLevel(SystemInfo.systemMemorySize);

        return iGraphicLevel;
    }

	public void SetBGMOnOFF(bool frag)
	{
		bBGMStatus = frag;

		PlayerPrefs.SetInt(strPrefsPrefix + "bBGMStatus", bBGMStatus ? 1 : 0);

		Singleton<SoundManager>.instance.SetMuteBGMSound(!bBGMStatus);		
	}

	public void SetEffectSoundOnOFF(bool frag)
	{
		bEFXSoundStatus = frag;

		PlayerPrefs.SetInt(strPrefsPrefix + "bEFXSoundStatus", bEFXSoundStatus ? 1 : 0);

		Singleton<SoundManager>.instance.SetMuteInstantSound(!bEFXSoundStatus);		
	}
	
	/// <summary>
	/// A request is sent only on the WELMEZA platform. The stored flags change only when the reply
	/// arrives, through SetPushOnOFFResult.
	/// </summary>
	public void SetPushOnOFF(bool bPush, bool bNightPush, bool bUseUIValue = false)
	{
		bUseUI = bUseUIValue;
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			WELVAVEX.EFPushRecvSet.Req sendPacket = new WELVAVEX.EFPushRecvSet.Req();
			// Action 1 means push on; night push off is sent as ignore code 1, which
			// ReceivePushData reads back.
			sendPacket.action = bPush == true ? 1 : 0;
			if (bNightPush == false)
				sendPacket.ignores.Add(1);

			sendPacket.SetCallBack(ReceivePushData);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendPacket);
		}
	}

	public void SetPushOnOFFResult(bool bPush, bool bNightPush)
	{
		// No change: nothing is stored, notifications are left as they are and no popup is shown.
		if ((bPushStatus == bPush) && (bNightPushStatus == bNightPush))
		{
			return;
		}

		bPushStatus = bPush;
		bNightPushStatus = bNightPush;
		
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref(strPrefsPrefix + "bPushStatus", bPushStatus ? 1 : 0);
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref(strPrefsPrefix + "bNightPushStatus", bNightPushStatus ? 1 : 0);


		if (bPush)
		{
			LDNotiManager.RegistAllNoti();
		}
		else
		{
			LDNotiManager.RemoveAllNoti();
		}

        if (bUseUI)
        {
            // The second value shows ON only when both push and night push are on.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Push_Change_On", new object[] { bPushStatus ? "ON" : "OFF", (bPushStatus && bNightPushStatus) ? "ON" : "OFF", Util.ParseDateTimeYMD(System.DateTime.Now) });
        }
	}

	public void ReceivePushData(string data)
	{
		WELVAVEX.EFPushRecvSet.Ack netData = data.Decode<WELVAVEX.EFPushRecvSet.Ack>();

		bool bNightPush = true;

		// Night push counts as off only when the first ignore code is 1.
		if (netData.ignores.Count > 0 )
		{
			if (netData.ignores[0] == 1)
			{
				bNightPush = false;
			}
		}
		SetPushOnOFFResult(netData.action == 1, bNightPush);
	}

	public void SetGraphicLevel(int iGraphicLevel)
	{
		this.enGraphicLevel = (GraphicLevel)iGraphicLevel;
		PlayerPrefs.SetInt(strPrefsPrefix + "enGraphicLevel", iGraphicLevel);
	}

	public void SetFPS(bool bSet) {
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref ("SetFPS", bSet ? 1 : 0);
	}

	public bool GetFPS() {
		return Singleton<GameManager>.instance.NetdataManager.GetPlayerPref ("SetFPS") == 1;
	}

	public static void ApplyLevelQualityOptions(bool bForceEnableFog = false)
	{
		// Fog is on for Mid and High, or when forced; the enum order Low < Mid < High makes this
		// comparison work.
		RenderSettings.fog = ((bForceEnableFog == true || OptionManager.GraphicLevel.Level_Mid <= Singleton<GameManager>.instance.OptionManager.enGraphicLevel) ? (true) : (false));
		// Resets to full texture resolution first, so moving up from Low undoes the reduced limit.
		QualitySettings.masterTextureLimit = 0;

		if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel == OptionManager.GraphicLevel.Level_Low)
		{
			// Low skips the top mip level, halving texture resolution, and disables the level_eff
			// object and any IPS_Vignette found.
			QualitySettings.masterTextureLimit = 1;

			// 그래픽 옵션 하에서 뷰포트 효과 적용 객체 처리

			GameObject eff_level = GameObject.Find("level_eff");
			if(eff_level != null) {
				eff_level.SetActive(false);
			}

			IPS_Vignette vigInst = GameObject.FindObjectOfType(typeof(IPS_Vignette)) as IPS_Vignette;
			if(vigInst != null) {
				vigInst.enabled = false;
			}
		}
	}

	// 게임 종료시 진동 여부
	public void SetGameEndVibrate(bool bOnOff) {
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref ("SetGameEndVibrate", bOnOff ? 1 : 0);
	}

	public bool GetGameEndVibrate() {
		// Defaults to 1, so vibration stays on until the player turns it off.
		return Singleton<GameManager>.instance.NetdataManager.GetPlayerPref ("SetGameEndVibrate", 1) == 1;
	}

	public void GameEndVibrate () {
		if (GetGameEndVibrate())
			Handheld.Vibrate ();
	}
}

#endregion
