using System;
using System.Collections.Generic;
using UnityEngine;
using WELVAVEX;

/// <summary>
/// The player's data as the server last sent it. Created by NetDataManager.Init, dropped by Clear.
/// </summary>
public class NetData
{
	public string strSessionKey = string.Empty;
	public int iService;
	public long lServerGroupVersion;
	public long lEventVersion;
	public long lDataVersion;

	// Server clock: the time last received, the real time it arrived at, and the server group's
	// offset in milliseconds.
	public DateTime kServerTime;
	public float fServerTimeSetAt;
	public double dAddedSeconds;
	public int iTimeOffset;
	public DateTime kResetDate;
	public int iWeekID;

	public ServerGroup kServerGroup = new ServerGroup();
	public int iServerGroupIndex = -1;
	public Dictionary<string, string> dicClientData = new Dictionary<string, string>();
	public Dictionary<string, long> dicNotify = new Dictionary<string, long>();
	public List<AckBase.FNty> ltFriendBossNoti = new List<AckBase.FNty>();
	public int iGameEndState;

	public Account kAccount;
	public Dictionary<string, Character> dicCharacter = new Dictionary<string, Character>();
	public HashSet<int> setCostume = new HashSet<int>();
	public EFFriendsList.Ack friendsList = new EFFriendsList.Ack();
	public Clan kClan;

	// Currencies by "currency:value", and the refilling ones with their last refill time.
	public Dictionary<string, long> dicCurrency = new Dictionary<string, long>();
	public Dictionary<int, Account.TimeGenAsset> dicTimeGenAsset = new Dictionary<int, Account.TimeGenAsset>();
	public Dictionary<long, Item> dicItem = new Dictionary<long, Item>();
	public Dictionary<long, Jewel> dicJewel = new Dictionary<long, Jewel>();
	public Dictionary<long, Spirit> dicSpirit = new Dictionary<long, Spirit>();
	public int iLimitJewel;
	public int iLimitSpiritSize;
	public int iLimitReview;
	public bool bNewJewel;
	public Item kRecieveLackItem;

	public Dictionary<int, Achievement> dicAchievement = new Dictionary<int, Achievement>();
	public Dictionary<int, DailyQuest> dicDailyQuest = new Dictionary<int, DailyQuest>();
	public int[] arrLastTeamCharGroup = new int[0];

	// Shop: purchase limits by Account_Limit index, goods lists by category, store prices by goods
	// index.
	public Dictionary<int, Account.Limit.Count> dicAccLimit = new Dictionary<int, Account.Limit.Count>();
	public Dictionary<int, Account.Limit.Count> dicCategoryLimit = new Dictionary<int, Account.Limit.Count>();
	public Dictionary<int, EFShopGetGoods.Ack> shopGetGoodsDic = new Dictionary<int, EFShopGetGoods.Ack>();
	public EFShopGetVipBoxGoods.Ack vipBoxGoodsAck;
	public Dictionary<int, NetDataManager.InAppItem> dicInAppItem = new Dictionary<int, NetDataManager.InAppItem>();
	public Dictionary<int, int> dicLuckyBoxMileage = new Dictionary<int, int>();
	public DateTime kGoldBoxOpenTime;
	public int iJewelTreeMileage;

	public long WeeklyGachaBoxIndex;
	public DateTime WeeklyGachaStartDate;
	public DateTime WeeklyGachaEndDate;
	public List<EFShopGetGoods.Ack.Goods> WeeklyGachaList = new List<EFShopGetGoods.Ack.Goods>();
	public int WeeklyGachaGauge;
	public int WeeklyGachaShiftCount;

	public Dictionary<long, Dungeon> dicDungeon = new Dictionary<long, Dungeon>();
	public Dictionary<long, Tower> dicTower = new Dictionary<long, Tower>();
	public Dictionary<int, Account.Immortal> dicImmortal = new Dictionary<int, Account.Immortal>();
	public Dictionary<long, NetDataManager.WeeklyDungeon> dicWeeklyDungeon = new Dictionary<long, NetDataManager.WeeklyDungeon>();
	public Dictionary<int, Account.Training> dicTraining = new Dictionary<int, Account.Training>();
	public EFClanDungeonList.Ack kClanStage;
	public EFFriendBossList.Boss kSelectedFriendDungeon;

	public NetDataManager.PvP kPvP = new NetDataManager.PvP();
	public NetDataManager.PvP kMultiPvP = new NetDataManager.PvP();
	public Account.Team kPVPTeam = new Account.Team();
	public Dictionary<string, Account.Team> dicMultiPVPTeam = new Dictionary<string, Account.Team>();
	public Dictionary<int, List<int>> dicMultiPvPAttackTeam = new Dictionary<int, List<int>> { { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() } };
	public Dictionary<int, List<int>> dicMultiPvPDefenceTeam = new Dictionary<int, List<int>> { { 1, new List<int>() }, { 2, new List<int>() }, { 3, new List<int>() } };

	public EFReplayDataGet.Ack replayList;
	public EFPvPHistory.Result replayPVPHistory;
	public EFMultiPvPHistory.Result replayMultiPVPHistory;
	public DateTime replayShareTime;
}

/// <summary>
/// The client's store of the player's server data: the network callbacks hand it what the server
/// sent, and the screens ask it, together with the tables, what the player has and may do.
/// </summary>
public partial class NetDataManager
{
	NetData netData;

	public void Init()
	{
		netData = new NetData();
	}

	public void Clear()
	{
		netData = null;
	}

	public NetData GetNetData()
	{
		return netData;
	}

	#region Login and versions

	public void SetSessionKey(string strKey)
	{
		netData.strSessionKey = strKey;
	}

	public string GetSessionKey()
	{
		return netData == null ? string.Empty : netData.strSessionKey;
	}

	public void SetService(int iService)
	{
		netData.iService = iService;
	}

	public int GetService()
	{
		return netData.iService;
	}

	public void SetServerGroupVersion(long lVersion)
	{
		netData.lServerGroupVersion = lVersion;
	}

	public long GetServerGroupVersion()
	{
		return netData.lServerGroupVersion;
	}

	public void SetEventVersion(long lVersion)
	{
		netData.lEventVersion = lVersion;
	}

	public long GetEventVersion()
	{
		return netData.lEventVersion;
	}

	public void SetDataVersion(long lVersion)
	{
		netData.lDataVersion = lVersion;
	}

	public long GetDataVersion()
	{
		return netData.lDataVersion;
	}

	public void SetClientData(string strKey, string strValue)
	{
		netData.dicClientData[strKey] = strValue;
	}

	public string GetClientData(string strKey, string strDefault)
	{
		string strValue;
		return netData.dicClientData.TryGetValue(strKey, out strValue) ? strValue : strDefault;
	}

	#endregion

	#region Time

	/// <summary>
	/// Every successful reply carries the server's time; the clock then runs on real time.
	/// </summary>
	public void SetServerTime(DateTime kTime)
	{
		netData.kServerTime = kTime;
		netData.fServerTimeSetAt = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The server group's offset from the server clock, in milliseconds.
	/// </summary>
	public void SetTimeOffset(int iOffset)
	{
		netData.iTimeOffset = iOffset;
	}

	/// <summary>
	/// Moves the clock by a number of seconds (the cheat panel).
	/// </summary>
	public void AddServerTime(double dSeconds)
	{
		netData.dAddedSeconds += dSeconds;
	}

	// The server clock now: the time last received plus the real time since.
	DateTime GetServerClock()
	{
		return netData.kServerTime.AddSeconds(Time.realtimeSinceStartup - netData.fServerTimeSetAt + netData.dAddedSeconds);
	}

	/// <summary>
	/// Now on the server group's clock; reset dates, limits and refills are counted on it.
	/// </summary>
	public DateTime GetServerTime()
	{
		return GetServerClock().AddMilliseconds(netData.iTimeOffset);
	}

	/// <summary>
	/// Now on the device's clock: the server's universal time in the device's time zone.
	/// </summary>
	public DateTime GetLocalTime()
	{
		return DateTime.SpecifyKind(GetServerClock(), DateTimeKind.Utc).ToLocalTime();
	}

	public void SetResetDate(DateTime kDate)
	{
		netData.kResetDate = kDate;
	}

	public DateTime GetResetDate()
	{
		return netData.kResetDate;
	}

	public void SetWeekID(int iWeekID)
	{
		netData.iWeekID = iWeekID;
	}

	public int GetWeekID()
	{
		return netData.iWeekID;
	}

	#endregion

	#region Server groups

	public void SetServerGroup(ServerGroup kGroup)
	{
		netData.kServerGroup = kGroup;
	}

	public ServerGroup GetServerGroup()
	{
		return netData.kServerGroup;
	}

	public void SetServerGroupIndex(int iIndex)
	{
		netData.iServerGroupIndex = iIndex;
	}

	public int GetServerGroupIndex()
	{
		return netData.iServerGroupIndex;
	}

	/// <summary>
	/// The server the player entered last on this device, -1 for none.
	/// </summary>
	public int GetLastServerGroup()
	{
		return PlayerPrefs.GetInt("LastServerGroup", -1);
	}

	/// <summary>
	/// The name of the group holding the server, which events are addressed to.
	/// </summary>
	public string GetServerGroupDomain(int iServerIndex)
	{
		foreach (KeyValuePair<string, ServerGroup.ServerList> kv in netData.kServerGroup.group)
		{
			if (kv.Value.items.Exists(x => x.idx == iServerIndex))
			{
				return kv.Key;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// A server group text in the player's language; the key itself where none is given.
	/// </summary>
	public string GetServerGroupString(string strKey)
	{
		Dictionary<string, string> dicText;
		string strText;
		if (strKey != null && netData.kServerGroup.language != null
			&& netData.kServerGroup.language.TryGetValue(Util.GetLanguageString(), out dicText)
			&& dicText.TryGetValue(strKey, out strText))
		{
			return strText;
		}
		return strKey;
	}

	public string GetServerGroupString(ServerGroup.ServerList kList)
	{
		foreach (KeyValuePair<string, ServerGroup.ServerList> kv in netData.kServerGroup.group)
		{
			if (kv.Value == kList)
			{
				return GetServerGroupString(kv.Key);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The group that holds the server.
	/// </summary>
	public ServerGroup.ServerList GetServerList(int iServerIndex)
	{
		foreach (ServerGroup.ServerList kList in netData.kServerGroup.group.Values)
		{
			if (kList.items.Exists(x => x.idx == iServerIndex))
			{
				return kList;
			}
		}
		return null;
	}

	/// <summary>
	/// The group whose text (as shown in the group list) is strGroup.
	/// </summary>
	public ServerGroup.ServerList GetServerList(string strGroup)
	{
		foreach (KeyValuePair<string, ServerGroup.ServerList> kv in netData.kServerGroup.group)
		{
			if (GetServerGroupString(kv.Key) == strGroup)
			{
				return kv.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// The server of that index; for an index no group holds (-1: none chosen yet), the first server listed, which
	/// the login and server select panels show as the one to enter.
	/// </summary>
	public ServerGroup.ServerList.Item GetServerListItem(int iServerIndex)
	{
		ServerGroup.ServerList kList = GetServerList(iServerIndex);
		if (kList == null)
		{
			foreach (ServerGroup.ServerList kFirst in netData.kServerGroup.group.Values)
				return kFirst.items.Count > 0 ? kFirst.items[0] : null;
			return null;
		}
		return kList.items.Find(x => x.idx == iServerIndex);
	}

	/// <summary>
	/// The server shown as strServer in the group shown as strGroup.
	/// </summary>
	public ServerGroup.ServerList.Item GetServerListItem(string strGroup, string strServer)
	{
		ServerGroup.ServerList kList = GetServerList(strGroup);
		return kList == null ? null : kList.items.Find(x => GetServerGroupString(x.name) == strServer);
	}

	#endregion

	#region Device settings

	public int GetPlayerPref(string strKey, int iDefault = 0)
	{
		return PlayerPrefs.GetInt(strKey, iDefault);
	}

	public void SetPlayerPref(string strKey, int iValue)
	{
		PlayerPrefs.SetInt(strKey, iValue);
	}

	#endregion

	#region Server results and notices

	/// <summary>
	/// Shows the message of a failed result (its code is a Message table code) and tells whether
	/// it was shown; a code the table lacks falls back to the server error popup.
	/// </summary>
	public bool CheckNetworkResult(string strResult)
	{
		if (Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(strResult))
		{
			return true;
		}
		Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseServerError(strResult, string.Empty);
		return false;
	}

	/// <summary>
	/// Keeps a game notice (key and value) until the lobby asks for it.
	/// </summary>
	public void ReceiveCheckNoti(string strKey, long lValue)
	{
		netData.dicNotify[strKey] = lValue;
	}

	/// <summary>
	/// Hands each kept notice to the handler named after its key, then forgets them.
	/// </summary>
	public void CheckNotifyUpdate()
	{
		List<KeyValuePair<string, long>> ltNotify = new List<KeyValuePair<string, long>>(netData.dicNotify);
		netData.dicNotify.Clear();
		foreach (KeyValuePair<string, long> kv in ltNotify)
		{
			EventListener.TriggerEvent(kv.Key, kv.Value);
		}
	}

	public void ReceiveFriendBossNoti(AckBase.FNty kNoti)
	{
		netData.ltFriendBossNoti.Add(kNoti);
	}

	/// <summary>
	/// Hands the game's promotion codes to the platform, so that its promotions can be claimed.
	/// </summary>
	public void DradevoPromo()
	{
		DradevoWrapper.SetPromotion(TableManager.GetPromotionCodes());
	}

	#endregion

	#region Game end and replays

	public void SetGameEndState(int iState)
	{
		netData.iGameEndState = iState;
	}

	public int GetGameEndState()
	{
		return netData.iGameEndState;
	}

	public void SetReplayData(EFReplayDataGet.Ack kReplay)
	{
		netData.replayList = kReplay;
	}

	public EFReplayDataGet.Ack GetReplayData()
	{
		return netData.replayList;
	}

	/// <summary>
	/// Fetches a shared replay and plays it as the history list does.
	/// </summary>
	public void ShowReplay(string strHistoryKey)
	{
		EFReplayDataGet.Req req = new EFReplayDataGet.Req();
		req.historyKey = strHistoryKey;
		req.SetCallBack(ReplayDataCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	// Plays another player's replay: single PvP when it carries the single result, team PvP
	// otherwise.
	void ReplayDataCallback(string strData)
	{
		EFReplayDataGet.Ack kReplay = NJson.Decode<EFReplayDataGet.Ack>(strData);
		if (kReplay == null || kReplay.flag == 0 || kReplay.replay.Count == 0)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Replay_Expired");
			return;
		}
		GameDataManager kGameData = Singleton<GameManager>.instance.GamedataManager;
		kGameData.SetReplayEventSet(NJson.Decode<ReplayLinkEventSet>(kReplay.replay[0].data));
		if (kGameData.GetReplayEventSet() == null)
		{
			return;
		}
		SetReplayData(kReplay);
		kGameData.SetIndexBasedRandom(kReplay.random);
		kGameData.SetGameKey(GameBase.REPLAY_YOURKEY);
		kGameData.GameReady();
		int iDungeonMode = kReplay.singleAck != null ? 1701 : 1901;
		kGameData.SetDungeonMode(iDungeonMode);
		if (iDungeonMode == 1901)
		{
			kGameData.SetSelectMultiPVPTeamIndex(EFPvPRequest.Team.eATK);
		}
		kGameData.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(iDungeonMode));
		kGameData.SetSelectStageData(TableManager.GetStageInfoByStageID(iDungeonMode * 100 + 1));
		kGameData.SetPvpVersusData(kReplay.replay[0].def);
		kGameData.SetSelectCharacterList(kReplay.replay[0].atk.slots, string.Empty, false);
		kGameData.SetReplayFuncStyle(GameBase.ReplayFuncStyle.Style_Replays);
		RowDataContainer.StageInfo.DataSegment kStage = kGameData.GetSelectStage(iDungeonMode);
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] { kStage.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME });
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}

	#endregion
}
