/*
 * Holds the state of one play session in a single GameData object that Init creates and Clear
 * drops, so Init must run before nearly any other call and those calls throw after Clear. Dungeon
 * and stage choices come in as table rows and are stored both as the last selection and in a slot
 * per numeric dungeon type, which later getters, the team builder and the start checks read back.
 * Team lists and last-entered stages are saved in PlayerPrefs under keys that begin with the
 * account UID, and in-battle tallies (damage, heals, deaths, battle records, clan and friend boss
 * end reports) accumulate in GameData until GameReady resets them. Start, skip and multi-skip
 * flows check currency, tickets, join counts and VIP limits, show popups whose callbacks continue
 * the flow, and finally call NetworkManager. Shop-open notices and account level-up checks use
 * latch flags that are consumed the first time they are acted on.
 */
using LDSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameDataManager
{
	/// <summary>
	/// The one mutable session store. It is null before Init and after Clear, and every accessor
	/// below dereferences it without a check.
	/// </summary>
	private GameData gameData;

	/// <summary>
	/// Raised by SetIsHiddenShopOpen and lowered again by SawHiddenShopOpenMessage, so the hidden
	/// shop popup shows once for each time the flag is raised.
	/// </summary>
	private bool isHiddenShopOpen;

	/// <summary>
	/// Set to true when the hidden shop notice is shown. Nothing in this class sets it back to
	/// false.
	/// </summary>
	public bool isAbleGetHiddenGoodsList;

	/// <summary>
	/// Dark shop counterpart of isHiddenShopOpen, consumed by SawDarkShopOpenMessage.
	/// </summary>
	private bool isDarkShopOpen;

	public bool isAbleGetDarkGoodsList;

	/// <summary>
	/// Latch set by UpdateAccExp when experience crosses a level boundary. CheckAccLevelUp clears
	/// it and sends the level check request.
	/// </summary>
	private bool isAccLevelUp;

	/// <summary>
	/// When set, the next CheckAccLevelUp that sends no request, or a level check ack with bFlag
	/// other than 1, clears it and runs the main panel start check or the lobby tutorial check.
	/// </summary>
	public bool IsStateEnterCheck;

	/// <summary>
	/// Runtime switch. IsSkillAutoActive returns false while it is false, whatever the saved
	/// preference says.
	/// </summary>
	private bool bAutoSkillUse;

	/// <summary>
	/// Holds one pending continuation for SpiritSanctumListReq. A second request sent before the
	/// ack arrives replaces the first callback.
	/// </summary>
	private Action SpiritSanctumListAckCallback;

	/// <summary>
	/// Serves only as a counter for GetSummonGid. Its values are never read back; only its Count
	/// matters.
	/// </summary>
	private List<int> UsingGids = new List<int>();

	/// <summary>
	/// Bundle names gathered for the current game. The Add methods skip duplicates, and GameReady
	/// empties all three lists.
	/// </summary>
	public List<string> CharacterBundleList = new List<string>();

	public List<string> EffectBundleList = new List<string>();

	public List<string> SceneBundleList = new List<string>();

	public void Init()
	{
		// Replaces the whole store, so any selection, tally or cached server reply from before is
		// lost.
		gameData = new GameData();
	}

	public void Clear()
	{
		// Any later call that reaches gameData throws a NullReferenceException until Init runs
		// again.
		gameData = null;
	}

	public GameData GetGameData()
	{
		return gameData;
	}

	public void ClearSelectDungeonData()
	{
		// Clears only the last-selected record. The per-type slots filled by SetSelectDungeonData
		// keep their values.
		gameData.LastSelectDungeonData.DungeonData = null;
	}

	public void ClearSelectStageData()
	{
		gameData.LastSelectDungeonData.StageData = null;
	}

	public LastDungeonData GetLastSelectDungeonStageData()
	{
		return gameData.LastSelectDungeonData;
	}

	public void SetDungeonMode(int type)
	{
		gameData.dungeonMode = type;
	}

	public int GetDungeonMode()
	{
		return gameData.dungeonMode;
	}

	/// <summary>
	/// Always records the row as the last selection, then also copies it into the slot for its
	/// Type. A Type missing from the switch updates only the last selection, and a null row throws
	/// when Type is read.
	/// </summary>
	public void SetSelectDungeonData(RowDataContainer.DungeonInfo.DataSegment data)
	{
		gameData.LastSelectDungeonData.DungeonData = data;
		// This switch must list the same type codes as GetSelectDungeonData. For example, Type
		// 1001 is written to SelectTowerDungeonData and read back by GetSelectDungeonData(1001).
		switch (data.Type)
		{
		case 1:
			gameData.SelectDungeonData = data;
			break;
		case 1001:
			gameData.SelectTowerDungeonData = data;
			break;
		case 2001:
			gameData.SelectGuildDungeonData = data;
			break;
		case 1101:
			gameData.SelectImmortalDungeonData = data;
			break;
		case 1701:
			gameData.SelectPVPDungeonData = data;
			break;
		case 1901:
			gameData.SelectMultiPVPDungeonData = data;
			break;
		case 4001:
			gameData.SelectSpiritSanctumDungeonData = data;
			break;
		case 1401:
			gameData.SelectFriendBossDungeonData = data;
			break;
		case 3101:
			gameData.SelectHeroesBattleDungeonData = data;
			break;
		case 3001:
			gameData.SelectWeeklyDungeonData = data;
			break;
		}
	}

	/// <summary>
	/// Unknown type codes fall back to the type 1 slot, so the result is whatever was last stored
	/// for type 1 (possibly null), never an exception.
	/// </summary>
	public RowDataContainer.DungeonInfo.DataSegment GetSelectDungeonData(int dungeonType)
	{
		switch (dungeonType)
		{
		case 1:
			return gameData.SelectDungeonData;
		case 1001:
			return gameData.SelectTowerDungeonData;
		case 2001:
			return gameData.SelectGuildDungeonData;
		case 1101:
			return gameData.SelectImmortalDungeonData;
		case 1701:
			return gameData.SelectPVPDungeonData;
		case 1901:
			return gameData.SelectMultiPVPDungeonData;
		case 4001:
			return gameData.SelectSpiritSanctumDungeonData;
		case 1401:
			return gameData.SelectFriendBossDungeonData;
		case 3101:
			return gameData.SelectHeroesBattleDungeonData;
		case 3001:
			return gameData.SelectWeeklyDungeonData;
		default:
			return gameData.SelectDungeonData;
		}
	}

	/// <summary>
	/// The stage row has no type of its own, so the dungeon row is looked up by DungeonID to pick
	/// the slot. A stage whose DungeonID has no table entry throws on dataSegment.Type, and that
	/// happens after LastSelectDungeonData.StageData has already been set.
	/// </summary>
	public void SetSelectStageData(RowDataContainer.StageInfo.DataSegment stageData)
	{
		gameData.LastSelectDungeonData.StageData = stageData;
		RowDataContainer.DungeonInfo.DataSegment dataSegment = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
		// Uses the same type-to-slot mapping as SetSelectDungeonData; GetSelectStage must be kept
		// in step with it.
		switch (dataSegment.Type)
		{
		case 1:
			gameData.SelectStageData = stageData;
			break;
		case 1001:
			gameData.SelectTowerStageData = stageData;
			break;
		case 2001:
			gameData.SelectGuildStageData = stageData;
			break;
		case 1101:
			gameData.SelectImmortalStageData = stageData;
			break;
		case 1701:
			gameData.SelectPVPStageData = stageData;
			break;
		case 1901:
			gameData.SelectMultiPVPStageData = stageData;
			break;
		case 4001:
			gameData.SelectSpiritSanctumStageData = stageData;
			break;
		case 1401:
			gameData.SelectFriendBossStageData = stageData;
			break;
		case 3101:
			gameData.SelectHeroesBattleStageData = stageData;
			break;
		case 3001:
			gameData.SelectWeeklyStageData = stageData;
			break;
		}
	}

	/// <summary>
	/// As with GetSelectDungeonData, an unlisted type reads the type 1 stage slot.
	/// </summary>
	public RowDataContainer.StageInfo.DataSegment GetSelectStage(int dungeonType)
	{
		switch (dungeonType)
		{
		case 1:
			return gameData.SelectStageData;
		case 1001:
			return gameData.SelectTowerStageData;
		case 2001:
			return gameData.SelectGuildStageData;
		case 1101:
			return gameData.SelectImmortalStageData;
		case 1701:
			return gameData.SelectPVPStageData;
		case 1901:
			return gameData.SelectMultiPVPStageData;
		case 4001:
			return gameData.SelectSpiritSanctumStageData;
		case 1401:
			return gameData.SelectFriendBossStageData;
		case 3101:
			return gameData.SelectHeroesBattleStageData;
		case 3001:
			return gameData.SelectWeeklyStageData;
		default:
			return gameData.SelectStageData;
		}
	}

	public void SetSelectTowerAttribute(int attribute)
	{
		gameData.SelectTowerAttribute = attribute;
	}

	public int GetSelectTowerAttribute()
	{
		return gameData.SelectTowerAttribute;
	}

	public void SetLastEnterNormalStageID(string stageID)
	{
		// The key is the account UID followed by a fixed suffix, so each account on the device
		// keeps its own value.
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterNormalStage", stageID);
	}

	/// <summary>
	/// Returns the saved normal-stage ID only while it still passes Util.EnterAbleStageCheck and
	/// its dungeon exists with Type 1. Otherwise it deletes the saved key and returns the first
	/// stage of the first type 1 dungeon from the tables. A result is always returned; it is never
	/// empty.
	/// </summary>
	public string GetLastEnterNormalStageID()
	{
		string @string = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterNormalStage");
		// An unset key reads back as an empty string, which skips validation and goes straight to
		// the default stage.
		if (@string != string.Empty)
		{
			// long.Parse throws on a saved value that is not numeric. Only
			// SetLastEnterNormalStageID writes this key.
			RowDataContainer.StageInfo.DataSegment stageInfoByStageID = TableManager.GetStageInfoByStageID(long.Parse(@string));
			if (!Util.EnterAbleStageCheck(stageInfoByStageID) || TableManager.GetDungeonInfoByDungeonID(stageInfoByStageID.DungeonID) == null || TableManager.GetDungeonInfoByDungeonID(stageInfoByStageID.DungeonID).Type != 1)
			{
				// Deleting the stale key means later calls go straight to the default and do not
				// revalidate a bad ID.
				PlayerPrefs.DeleteKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterNormalStage");
			}
			else
			{
				// Reads the same key again; the value equals @string.
				return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterNormalStage");
			}
		}
		// Both [0] indexes need at least one type 1 dungeon in the table and at least one stage in
		// it, or an index exception is thrown.
		RowDataContainer.DungeonInfo.DataSegment dataSegment = TableManager.GetDungeonInfoByType(1)[0];
		RowDataContainer.StageInfo.DataSegment dataSegment2 = TableManager.GetStageInfoByDungeonID(dataSegment.DungeonID)[0];
		return dataSegment2.StageID.ToString();
	}

	public void SetLastEnterTowerStageID(string dungeonID, string StageID)
	{
		// The key also includes the dungeon ID, so each tower dungeon keeps its own last stage.
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterTowerDungeon" + dungeonID, StageID);
	}

	/// <summary>
	/// Three outcomes. A saved stage that fails EnterAbleStageCheck is deleted and replaced by the
	/// dungeon's first stage. A valid saved stage is returned as saved. No saved value also gives
	/// the first stage. dungeonID must parse as a long in both fallback paths.
	/// </summary>
	public string GetLastEnterTowerStageID(string dungeonID)
	{
		string @string = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterTowerDungeon" + dungeonID);
		// Logs the raw stored value, which is empty when nothing has been saved.
		Debug.Log("stageID: " + @string);
		if (@string != string.Empty && !Util.EnterAbleStageCheck(TableManager.GetStageInfoByStageID(long.Parse(@string))))
		{
			Debug.Log("delect");
			PlayerPrefs.DeleteKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterTowerDungeon" + dungeonID);
			return TableManager.GetStageInfoByDungeonID(long.Parse(dungeonID))[0].StageID.ToString();
		}
		if (@string != string.Empty)
		{
			return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "LastEnterTowerDungeon" + dungeonID);
		}
		return TableManager.GetStageInfoByDungeonID(long.Parse(dungeonID))[0].StageID.ToString();
	}

	/// <summary>
	/// Adds each opponent character to a list of the base character type, so PvP opponent teams can
	/// go through the same charGrp extraction and save path.
	/// </summary>
	public void SetSelectCharacterList(List<WELVAVEX.Opponent.Character> SelectCharInfoList, string dungeonID = "", bool bSaveToPrefs = true)
	{
		List<WELVAVEX.Character> list = new List<WELVAVEX.Character>();
		WELVAVEX.Opponent.Character[] array = SelectCharInfoList.ToArray();
		foreach (WELVAVEX.Opponent.Character character in array)
		{
			list.Add(character);
		}
		SetSelectCharacterList(list, dungeonID, bSaveToPrefs);
	}

	/// <summary>
	/// Keeps only each character's charGrp, in list order, then hands off to the int[] overload
	/// that saves and stores.
	/// </summary>
	public void SetSelectCharacterList(List<WELVAVEX.Character> SelectCharInfoList, string dungeonID, bool bSaveToPrefs = true)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < SelectCharInfoList.Count; i++)
		{
			list.Add(SelectCharInfoList[i].charGrp);
		}
		SetSelectCharacterList(list.ToArray(), dungeonID, bSaveToPrefs);
	}

	/// <summary>
	/// Expects the dictionary to have keys 1, 2 and 3, and throws KeyNotFoundException if one is
	/// missing. Team n is saved under dungeonID followed by n; for dungeonID "1901", team 2 goes
	/// under "19012". Each pass overwrites SelectCharacterGroupList, so afterwards it holds team 3.
	/// </summary>
	public void SetSelectCharacterList(Dictionary<int, List<int>> TempMultiPvPTeam, string dungeonID)
	{
		List<WELVAVEX.Character> list = new List<WELVAVEX.Character>();
		for (int i = 0; i < 3; i++)
		{
			// The one list is reused for every team. This is possible because the callee copies
			// out charGrp values at once and keeps no reference to the list.
			list.Clear();
			for (int j = 0; j < TempMultiPvPTeam[i + 1].Count; j++)
			{
				list.Add(Singleton<GameManager>.instance.NetdataManager.GetCharacter(TempMultiPvPTeam[i + 1][j]));
			}
			// Calls through the GameManager singleton and not through this instance. Saving is
			// always on for these teams.
			Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(list, dungeonID + (i + 1), true);
		}
	}

	/// <summary>
	/// Joins the group IDs with commas, for example [11, 12, 13] gives "11,12,13", and an empty
	/// array gives an empty string. GetSaveCharacterListPlayerPrefData splits this same format back
	/// apart.
	/// </summary>
	public void SetSelectCharacterList(int[] SelectCharArray, string dungeonID, bool bSaveToPrefs = true)
	{
		string text = string.Empty;
		for (int i = 0; i < SelectCharArray.Length; i++)
		{
			// Only the last element is written without a trailing comma.
			if (SelectCharArray.Length - 1 != i)
			{
				text = text + SelectCharArray[i] + ",";
			}
			else
			{
				text += SelectCharArray[i];
			}
		}
		if (bSaveToPrefs)
		{
			// The key is the account UID followed by the caller's key text, which is a dungeon ID,
			// a stage ID or a dungeon ID plus team number. GetClientDataCheck and
			// GetSelectCharaterTeam use the same keys.
			PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + dungeonID, text);
		}
		// The in-memory selection is replaced even when bSaveToPrefs is false, so the prefs flag
		// controls only persistence.
		gameData.SelectCharacterGroupList.Clear();
		gameData.SelectCharacterGroupList.AddRange(SelectCharArray);
	}

	public int[] GetSelectCharacterList()
	{
		return gameData.SelectCharacterGroupList.ToArray();
	}

	public int GetSelectCharacterIndex(int GroupIdx)
	{
		// Returns a 1-based slot. A group that is not selected gives IndexOf -1 and therefore 0.
		// For example, in [7, 9, 4] group 9 gives 2.
		return gameData.SelectCharacterGroupList.IndexOf(GroupIdx) + 1;
	}

	/// <summary>
	/// Resolves each selected group through NetdataManager in selection order and adds whatever
	/// GetCharacter returns.
	/// </summary>
	public List<WELVAVEX.Character> GetSelectLDCharacterDATAList()
	{
		List<WELVAVEX.Character> list = new List<WELVAVEX.Character>();
		int[] selectCharacterList = GetSelectCharacterList();
		foreach (int charGroupIndex in selectCharacterList)
		{
			list.Add(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGroupIndex));
		}
		return list;
	}

	/// <summary>
	/// Reads the comma list saved by SetSelectCharacterList and keeps only IDs that still have a
	/// character table row, an owned character and grade above 0, so characters that are gone or
	/// locked drop out. RemoveEmptyEntries makes an unset key give an empty array. int.Parse throws
	/// on a token that is not numeric.
	/// </summary>
	public string[] GetSaveCharacterListPlayerPrefData(string index)
	{
		string text = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + index);
		string[] array = text.Split(new string[1]
		{
			","
		}, StringSplitOptions.RemoveEmptyEntries);
		List<string> list = new List<string>();
		string[] array2 = array;
		foreach (string item in array2)
		{
			if (TableManager.GetChar_ListByCharGroupIndex(int.Parse(item)) != null && Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(item)) != null && Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(item)).grade > 0)
			{
				list.Add(item);
			}
		}
		return list.ToArray();
	}

	public void SetIsHiddenShopOpen(bool _isHiddenShopOpen)
	{
		isHiddenShopOpen = _isHiddenShopOpen;
	}

	public bool GetHiddenShopOpenStatus()
	{
		return isHiddenShopOpen;
	}

	/// <summary>
	/// Consumes the notice: the open flag drops and the goods-list flag rises, so the popup does
	/// not repeat.
	/// </summary>
	public void SawHiddenShopOpenMessage()
	{
		isAbleGetHiddenGoodsList = true;
		isHiddenShopOpen = false;
	}

	/// <summary>
	/// Does nothing unless the open flag is set. In the game app state the popup uses the caller's
	/// button actions. In any other state its confirm opens shop category group 10 and a
	/// "SetCategoryGroupTab" event is raised. Either way the flag is consumed right after the popup
	/// is requested.
	/// </summary>
	public void CheckHiddenShopOpen(Action PopupLeftButtonAction = null, Action PopupCancleButtonAction = null)
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			if (isHiddenShopOpen)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Secret_Shop_Open", null, PopupLeftButtonAction, PopupCancleButtonAction);
				SawHiddenShopOpenMessage();
			}
		}
		else if (isHiddenShopOpen)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Secret_Shop_Open", null, delegate
			{
				Util.ShowShop_CategoryGroup(10);
			});
			SawHiddenShopOpenMessage();
			EventListener.TriggerEvent("SetCategoryGroupTab");
		}
	}

	/// <summary>
	/// Sets the dark shop open flag that CheckDarkShopOpen consumes.
	/// </summary>
	public void SetIsDakShopOpen(bool _isDarkShopOpen)
	{
		isDarkShopOpen = _isDarkShopOpen;
	}

	public bool GetDarkShopOpenStatus()
	{
		return isDarkShopOpen;
	}

	public void SawDarkShopOpenMessage()
	{
		isAbleGetDarkGoodsList = true;
		isDarkShopOpen = false;
	}

	/// <summary>
	/// Same flow as CheckHiddenShopOpen, with the dark shop message code and shop category group 24
	/// outside the game state.
	/// </summary>
	public void CheckDarkShopOpen(Action PopupLeftButtonAction = null, Action PopupCancleButtonAction = null)
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			if (isDarkShopOpen)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Dark_Shop_Open", null, PopupLeftButtonAction, PopupCancleButtonAction);
				SawDarkShopOpenMessage();
			}
		}
		else if (isDarkShopOpen)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Dark_Shop_Open", null, delegate
			{
				Util.ShowShop_CategoryGroup(24);
			});
			SawDarkShopOpenMessage();
			EventListener.TriggerEvent("SetCategoryGroupTab");
		}
	}

	/// <summary>
	/// Maps both experience totals to Account_Level rows and latches isAccLevelUp when the level
	/// number rises. Once latched, later calls skip the table lookups until CheckAccLevelUp clears
	/// the latch. For example, a gain from 990 to 1010 that crosses a row boundary sets the latch.
	/// </summary>
	public void UpdateAccExp(int beforeExp, int afterExp)
	{
		if (!isAccLevelUp)
		{
			RowDataContainer.Account_Level.DataSegment accountLevelExp = TableManager.GetAccountLevelExp(beforeExp);
			RowDataContainer.Account_Level.DataSegment accountLevelExp2 = TableManager.GetAccountLevelExp(afterExp);
			if (accountLevelExp.Level < accountLevelExp2.Level)
			{
				isAccLevelUp = true;
			}
		}
	}

	/// <summary>
	/// Acts on only one case per call, in priority order: a latched level-up sends the level check,
	/// then experience at or above 100 percent sends it as well, and only when neither applies is a
	/// pending IsStateEnterCheck run here. When a request is sent, IsStateEnterCheck stays set for
	/// the ack handler.
	/// </summary>
	public void CheckAccLevelUp()
	{
		if (isAccLevelUp)
		{
			// The latch is cleared before sending, so a repeated call does not send a second
			// request for the same level-up.
			isAccLevelUp = false;
			WELVAVEX.EFAccountLvlCheck.Req req = new WELVAVEX.EFAccountLvlCheck.Req();
			req.SetCallBack(EFAccountLvlCheckCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if (Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent() >= 100f)
		{
			WELVAVEX.EFAccountLvlCheck.Req req2 = new WELVAVEX.EFAccountLvlCheck.Req();
			req2.SetCallBack(EFAccountLvlCheckCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
		}
		else if (IsStateEnterCheck)
		{
			IsStateEnterCheck = false;
			// Without the main panel, the lobby tutorial check runs only when CheckMainQuest
			// returns false.
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart(false);
			}
			else if (!Singleton<GameManager>.instance.QuestManager.CheckMainQuest())
			{
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
			}
		}
	}

	/// <summary>
	/// A bFlag of 1 stores the new level and experience, logs a stat, shows the level-up panel, may
	/// show the survey popup and may report progress to the platform play service. Any other bFlag
	/// still stores level and experience but runs the pending IsStateEnterCheck work and shows no
	/// popups.
	/// </summary>
	private void EFAccountLvlCheckCallback(string data)
	{
		WELVAVEX.EFAccountLvlCheck.Ack ack = NJson.Decode<WELVAVEX.EFAccountLvlCheck.Ack>(data);
		if (ack.bFlag == 1)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccLevel(ack.level);
			// The server experience value is narrowed to int before it is stored.
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)ack.exp);
			LDStatsCollector.CollectStats("Level_Up", ack.level.ToString());
			Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL, ack);
			// The survey popup appears once per account: it needs the level to reach the
			// SURVEY_LEVEL parameter and a per-account pref still at 0, and it then sets that pref
			// to 1.
			if (TableManager.GetFixCByParameter("SURVEY_LEVEL").Value <= ack.level && PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "Servey", 0) == 0)
			{
				Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.SERVEY_POPUP_PANEL);
				PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID() + "Servey", 1);
			}
			// The progress report runs only on this platform type and only while the play service
			// session is authenticated.
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA && Welmeza.PlayGameService.DradevoPlayGameService.IsAuthenticated())
			{
				// Looks up a store-service row of type 2 for the new level. A row with SubType 0
				// reports progress 100.0 and one with SubType 1 reports 1.0, both only when its
				// platform-type field is 1. Success and failure are only logged.
				RowDataContainer.StoreService.DataSegment storeServiceByTypeAndCondition = TableManager.GetStoreServiceByTypeAndCondition(2, ack.level);
				if (storeServiceByTypeAndCondition != null)
				{
					if (storeServiceByTypeAndCondition.SubType == 0 && storeServiceByTypeAndCondition.GoogleType == 1)
					{
						Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(storeServiceByTypeAndCondition.GID, 100.0, delegate(bool success, DradevoException exception)
						{
							if (success)
							{
								Debug.Log("Social.ReportProgress success!");
							}
							else
							{
								Debug.Log("Social.ReportProgress Failed ");
							}
						});
					}
					if (storeServiceByTypeAndCondition.SubType == 1 && storeServiceByTypeAndCondition.GoogleType == 1)
					{
						Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(storeServiceByTypeAndCondition.GID, 1.0, delegate(bool success, DradevoException exception)
						{
							if (success)
							{
								Debug.Log("Social.ReportProgress success!");
							}
							else
							{
								Debug.Log("Social.ReportProgress Failed ");
							}
						});
					}
				}
			}
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccLevel(ack.level);
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)ack.exp);
			if (IsStateEnterCheck)
			{
				IsStateEnterCheck = false;
				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
				{
					Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart(false);
				}
				else if (!Singleton<GameManager>.instance.QuestManager.CheckMainQuest())
				{
					Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
				}
			}
		}
	}

	/// <summary>
	/// True only for dungeon types 1701, 1901 and 4001. These are the only modes for which the
	/// index-based random source is kept or returned.
	/// </summary>
	public bool ValidateIndexBasedRandomOfType(int iDungeonMode)
	{
		switch (iDungeonMode)
		{
		case 1701:
		case 1901:
		case 4001:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Clears the stored random source first, so a call in any other mode leaves it null. The check
	/// reads the current dungeon mode, so SetDungeonMode must run before this.
	/// </summary>
	public void SetIndexBasedRandom(WELVAVEX.GameRandom kUsableRandom)
	{
		gameData.kUsableRandom = null;
		if (ValidateIndexBasedRandomOfType(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()))
		{
			gameData.kUsableRandom = kUsableRandom;
		}
	}

	/// <summary>
	/// Returns null outside the three qualifying modes even if a source is still stored.
	/// </summary>
	public WELVAVEX.GameRandom GetIndexBasedRandom()
	{
		if (ValidateIndexBasedRandomOfType(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()))
		{
			return gameData.kUsableRandom;
		}
		return null;
	}

	public void SetGameKey(long NewKey)
	{
		gameData.GameKey = NewKey;
	}

	public long GetGameKey()
	{
		return gameData.GameKey;
	}

	public void SetPlayTime(float NewPlayTime)
	{
		gameData.PlayTime = NewPlayTime;
	}

	/// <summary>
	/// Frame time goes to PauseTime while paused and to PlayTime otherwise, and the total is always
	/// advanced. For example, 0.5 s paused then 1 s running gives PauseTime 0.5, PlayTime 1 and
	/// TotalPlayTime 1.5.
	/// </summary>
	public void AddPlayTime(float fDeltaTime)
	{
		if (gameData.bPause)
		{
			gameData.PauseTime += fDeltaTime;
		}
		else
		{
			gameData.PlayTime += fDeltaTime;
		}
		AddTotalPlayTime(fDeltaTime);
	}

	public float GetPlayTime()
	{
		return gameData.PlayTime;
	}

	/// <summary>
	/// Remaining time is the dungeon's TimeLimit minus whole seconds played. For friend boss mode
	/// (1401) with a selected friend dungeon, it is also capped by the seconds left until that
	/// dungeon's ttl, which count as 0 once ttl has passed. The result is clamped at 0. For
	/// example, TimeLimit 180 and PlayTime 42.7 give 138, and a ttl 100 s away lowers that to 100.
	/// </summary>
	public float GetLeftPlayTimeSecond()
	{
		float num = 0f;
		// Only a missing record returns 0; a record whose DungeonData is null throws on the next
		// line.
		if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() == null)
		{
			return 0f;
		}
		num = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit;
		// The int cast drops fractional seconds, so the value steps once per whole second played.
		float num2 = num - (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
		if (GetDungeonMode() == 1401 && Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData() != null)
		{
			float num3 = 0f;
			num3 = ((Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData().ttl >= Singleton<GameManager>.instance.NetdataManager.GetServerTime()) ? ((float)(Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData().ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds) : 0f);
			if (num3 < num2)
			{
				num2 = num3;
			}
		}
		if (num2 < 0f)
		{
			return 0f;
		}
		return num2;
	}

	/// <summary>
	/// Reports whether the selected dungeon has a nonzero TimeLimit, not whether time has run out.
	/// It is false when there is no selection record.
	/// </summary>
	public bool IsUseAbleTimeOver()
	{
		if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() == null)
		{
			return false;
		}
		if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit == 0)
		{
			return false;
		}
		return true;
	}

	public void SetTotalPlayTime(float NewPlayTime)
	{
		gameData.TotalPlayTime = NewPlayTime;
	}

	/// <summary>
	/// Paused and unpaused time are added to the total in the same way.
	/// </summary>
	public void AddTotalPlayTime(float fDeltaTime)
	{
		if (gameData.bPause)
		{
			gameData.TotalPlayTime += fDeltaTime;
		}
		else
		{
			gameData.TotalPlayTime += fDeltaTime;
		}
	}

	public float GetTotalPlayTime()
	{
		return gameData.TotalPlayTime;
	}

	public float GetPauseTime()
	{
		return gameData.PauseTime;
	}

	public void SetPause(bool bPause)
	{
		gameData.bPause = bPause;
	}

	public void ClearMonsterInfo()
	{
		gameData.MonsterInfoDic.Clear();
	}

	/// <summary>
	/// Insert or overwrite: the latest Gid for a link index wins.
	/// </summary>
	public void AddMonsterInfo(long MonsterLinkIndex, int Gid)
	{
		if (!gameData.MonsterInfoDic.ContainsKey(MonsterLinkIndex))
		{
			gameData.MonsterInfoDic.Add(MonsterLinkIndex, Gid);
		}
		else
		{
			gameData.MonsterInfoDic[MonsterLinkIndex] = Gid;
		}
	}

	/// <summary>
	/// Returns the live dictionary. Callers that change it change the session state.
	/// </summary>
	public Dictionary<long, int> GetMonsterInfoList()
	{
		return gameData.MonsterInfoDic;
	}

	/// <summary>
	/// Reads without removing. Returns -1 for an unknown index.
	/// </summary>
	public int GetMonsterGid(long MonsterLinkIndex)
	{
		if (gameData.MonsterInfoDic.ContainsKey(MonsterLinkIndex))
		{
			return gameData.MonsterInfoDic[MonsterLinkIndex];
		}
		return -1;
	}

	/// <summary>
	/// Overwrites index, gid and health, but merges buffs: each key in the argument is inserted or
	/// overwritten, and keys already stored that are not in the argument are kept. A null buff
	/// dictionary throws.
	/// </summary>
	public void SetClanMonsterData(long monIdx, long monGid, long health, Dictionary<string, double> buff)
	{
		gameData.clanMonsterData.monIdx = monIdx;
		gameData.clanMonsterData.monGid = monGid;
		gameData.clanMonsterData.health = health;
		foreach (string key in buff.Keys)
		{
			if (gameData.clanMonsterData.buffs.ContainsKey(key))
			{
				gameData.clanMonsterData.buffs[key] = buff[key];
			}
			else
			{
				gameData.clanMonsterData.buffs.Add(key, buff[key]);
			}
		}
	}

	public ClanMonsterData GetClanMonsterData()
	{
		return gameData.clanMonsterData;
	}

	/// <summary>
	/// Same merge rules as SetClanMonsterData, applied to the friend monster record.
	/// </summary>
	public void SetFriendMonsterData(long monIdx, long monGid, long health, Dictionary<string, double> buff)
	{
		gameData.friendMonsterData.monIdx = monIdx;
		gameData.friendMonsterData.monGid = monGid;
		gameData.friendMonsterData.health = health;
		foreach (string key in buff.Keys)
		{
			if (gameData.friendMonsterData.buffs.ContainsKey(key))
			{
				gameData.friendMonsterData.buffs[key] = buff[key];
			}
			else
			{
				gameData.friendMonsterData.buffs.Add(key, buff[key]);
			}
		}
	}

	public FriendMonsterData GetFriendMonsterData()
	{
		return gameData.friendMonsterData;
	}

	/// <summary>
	/// Stores the link and its clear buff together so they stay paired.
	/// </summary>
	public void SetImmortalLink(WELVAVEX.EFImmortalLinkStart.Ack.Link NewLinkInfo, int ClearBuff)
	{
		gameData.ImmortalLink = NewLinkInfo;
		gameData.ImmortalLinkClearBuff = ClearBuff;
	}

	public WELVAVEX.EFImmortalLinkStart.Ack.Link GetImmortalLink()
	{
		return gameData.ImmortalLink;
	}

	public int GetImmortalLinkClearBuff()
	{
		return gameData.ImmortalLinkClearBuff;
	}

	public int GetImmortalIndex()
	{
		return gameData.ImmortalIndex;
	}

	public void SetImmortalIndex(int SetIndex)
	{
		gameData.ImmortalIndex = SetIndex;
	}

	public void SetImmortalAttributeIndex(int iAttributeIndex)
	{
		gameData.ImmortalAttributeIndex = iAttributeIndex;
	}

	public int GetImmortalAttributeIndex()
	{
		return gameData.ImmortalAttributeIndex;
	}

	/// <summary>
	/// Copies the elements into the stored list, so later changes to the caller's array do not
	/// affect it. GetImmortalCharInfos likewise returns a fresh array.
	/// </summary>
	public void SetImmortalCharInfos(WELVAVEX.EFImmortalGameStart.Ack.Character[] NewImmortalCharInfos)
	{
		gameData.ImmortalCharInfos.Clear();
		gameData.ImmortalCharInfos.AddRange(NewImmortalCharInfos);
	}

	public WELVAVEX.EFImmortalGameStart.Ack.Character[] GetImmortalCharInfos()
	{
		return gameData.ImmortalCharInfos.ToArray();
	}

	public void SetPvpVersusData(WELVAVEX.Opponent NewVersusData)
	{
		gameData.PVPVersusData = NewVersusData;
	}

	public WELVAVEX.Opponent GetPvpVersusData()
	{
		return gameData.PVPVersusData;
	}

	public void SetSelectMultiPVPTeamIndex(int iMultiTeamIndex)
	{
		gameData.SelectMultiPVPTeamIndex = iMultiTeamIndex;
	}

	public int GetSelectMultiPVPTeamIndex()
	{
		return gameData.SelectMultiPVPTeamIndex;
	}

	public void ClearDeathInfo()
	{
		gameData.DeathInfolist.Clear();
	}

	/// <summary>
	/// Packs one death into the game-end request shape: DeathTime becomes seqNo, the killer's group
	/// becomes charGrp, the dead monster becomes gid and the killer's last skill becomes skill.
	/// </summary>
	public void AddDeathInfo(int DieMonsterGid, int KillerGroupIdx, long KillerLastSkill, long DeathTime)
	{
		WELVAVEX.GameEnd.Req.Death death = new WELVAVEX.GameEnd.Req.Death();
		death.seqNo = DeathTime;
		death.charGrp = KillerGroupIdx;
		death.gid = DieMonsterGid;
		death.skill = KillerLastSkill;
		gameData.DeathInfolist.Add(death);
	}

	public WELVAVEX.GameEnd.Req.Death[] GetDeathInfoList()
	{
		return gameData.DeathInfolist.ToArray();
	}

	/// <summary>
	/// Replaces the whole clan end request, clearing damage, per-character entries and boss stats
	/// together.
	/// </summary>
	public void ClearClanEndInfo()
	{
		gameData.clanDungeonEndInfo = new WELVAVEX.EFClanDungeonEnd.Req();
	}

	/// <summary>
	/// The stored damage is kept doubled and GetDragonDamage halves it, so each call adds to the
	/// running total. For example, from 0, SetDragonDamage(50) stores 100 and reads 50; then
	/// SetDragonDamage(30) stores (50+30)*2 = 160 and reads 80. The point display updates only in
	/// mode 2001.
	/// </summary>
	public void SetDragonDamage(long damage)
	{
		gameData.clanDungeonEndInfo.damage = (GetDragonDamage() + damage) * 2;
		if (GetDungeonMode() == 2001)
		{
			UITransitionor.SetTotalPointUpdate(GetDragonDamage());
		}
	}

	/// <summary>
	/// Integer halving of the doubled stored value; see SetDragonDamage.
	/// </summary>
	public long GetDragonDamage()
	{
		return gameData.clanDungeonEndInfo.damage / 2;
	}

	/// <summary>
	/// Adds damage per character group and per skill, with the skill ID as a string key, and
	/// creates the character entry on first use. For example, two hits of 40 and 60 with skill 7
	/// leave damages["7"] = 100.
	/// </summary>
	public void SetCharacterDamage(int charGroupIdx, long skilID, long damage)
	{
		bool flag = true;
		foreach (WELVAVEX.EFClanDungeonEnd.Req.Character character2 in gameData.clanDungeonEndInfo.characters)
		{
			if (character2.charGrp == charGroupIdx)
			{
				flag = false;
				if (character2.damages.ContainsKey(skilID.ToString()))
				{
					character2.damages[skilID.ToString()] += damage;
				}
				else
				{
					character2.damages.Add(skilID.ToString(), damage);
				}
			}
		}
		if (flag)
		{
			WELVAVEX.EFClanDungeonEnd.Req.Character character = new WELVAVEX.EFClanDungeonEnd.Req.Character();
			character.charGrp = charGroupIdx;
			character.damages.Add(skilID.ToString(), damage);
			gameData.clanDungeonEndInfo.characters.Add(character);
		}
	}

	/// <summary>
	/// Sets the character's hp, creating its entry if needed. When a controller with pawn stats is
	/// given, verification stats computed from the owned character and its grade are appended to
	/// that entry. AddRange appends, so each call with a controller adds another set.
	/// </summary>
	public void SetCharacterHealth(int charGroupIdx, int health, LDPlayerController playercontroller)
	{
		bool flag = true;
		foreach (WELVAVEX.EFClanDungeonEnd.Req.Character character2 in gameData.clanDungeonEndInfo.characters)
		{
			if (character2.charGrp == charGroupIdx)
			{
				flag = false;
				character2.hp = health;
				break;
			}
		}
		if (flag)
		{
			WELVAVEX.EFClanDungeonEnd.Req.Character character = new WELVAVEX.EFClanDungeonEnd.Req.Character();
			character.charGrp = charGroupIdx;
			character.hp = health;
			gameData.clanDungeonEndInfo.characters.Add(character);
		}
		if (playercontroller != null && playercontroller.GetLDPawnStat() != null)
		{
			LDCharacterProperty charProperty = new LDCharacterProperty(playercontroller.GetLDPawnStat().GroupIdx, playercontroller.GetLDPawnStat().Grade, 0L);
			WELVAVEX.Character character3 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(playercontroller.GetLDPawnStat().GroupIdx);
			foreach (WELVAVEX.EFClanDungeonEnd.Req.Character character4 in gameData.clanDungeonEndInfo.characters)
			{
				if (character4.charGrp == charGroupIdx)
				{
					character4.stats.AddRange(Util.GetCharacterVerifyStat(character3, charProperty, playercontroller.GetLDPawnStat()));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Appends, so calling it twice leaves both stat sets in the request.
	/// </summary>
	public void SetBossStat(int[] stats)
	{
		gameData.clanDungeonEndInfo.stats.AddRange(stats);
	}

	public WELVAVEX.EFClanDungeonEnd.Req GetClanEndInfo()
	{
		return gameData.clanDungeonEndInfo;
	}

	public void ClearFriendBossEndInfo()
	{
		gameData.friendBossEndInfo = new WELVAVEX.EFFriendBossEnd.Req();
	}

	/// <summary>
	/// Ignored while the game end state is 1. Otherwise damage is added straight to the friend boss
	/// total, without the doubling used for clan damage, and the point display updates in mode
	/// 1401.
	/// </summary>
	public void SetFriendBossDamage(long damage)
	{
		if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() != 1)
		{
			gameData.friendBossEndInfo.damage += damage;
			if (GetDungeonMode() == 1401)
			{
				UITransitionor.SetTotalPointUpdate(gameData.friendBossEndInfo.damage);
			}
		}
	}

	/// <summary>
	/// Same per-character, per-skill accumulation as SetCharacterDamage, kept in the friend boss
	/// end request.
	/// </summary>
	public void SetFriendBossCharacterDamage(int charGroupIdx, long skilID, long damage)
	{
		bool flag = true;
		foreach (WELVAVEX.EFFriendBossEnd.Req.Character character2 in gameData.friendBossEndInfo.characters)
		{
			if (character2.charGrp == charGroupIdx)
			{
				flag = false;
				if (character2.damages.ContainsKey(skilID.ToString()))
				{
					character2.damages[skilID.ToString()] += damage;
				}
				else
				{
					character2.damages.Add(skilID.ToString(), damage);
				}
			}
		}
		if (flag)
		{
			WELVAVEX.EFFriendBossEnd.Req.Character character = new WELVAVEX.EFFriendBossEnd.Req.Character();
			character.charGrp = charGroupIdx;
			character.damages.Add(skilID.ToString(), damage);
			gameData.friendBossEndInfo.characters.Add(character);
		}
	}

	/// <summary>
	/// Sets or creates the friend boss end entry's health for this character group.
	/// </summary>
	public void SetFriendBossCharacterHealth(int charGroupIdx, int health, LDPlayerController playercontroller)
	{
		bool flag = true;
		foreach (WELVAVEX.EFFriendBossEnd.Req.Character character2 in gameData.friendBossEndInfo.characters)
		{
			if (character2.charGrp == charGroupIdx)
			{
				flag = false;
				character2.health = health;
				break;
			}
		}
		if (flag)
		{
			WELVAVEX.EFFriendBossEnd.Req.Character character = new WELVAVEX.EFFriendBossEnd.Req.Character();
			character.charGrp = charGroupIdx;
			character.health = health;
			gameData.friendBossEndInfo.characters.Add(character);
		}
		if (playercontroller != null && playercontroller.GetLDPawnStat() != null)
		{
			LDCharacterProperty charProperty = new LDCharacterProperty(playercontroller.GetLDPawnStat().GroupIdx, playercontroller.GetLDPawnStat().Grade, 0L);
			WELVAVEX.Character character3 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(playercontroller.GetLDPawnStat().GroupIdx);
			foreach (WELVAVEX.EFClanDungeonEnd.Req.Character character4 in gameData.clanDungeonEndInfo.characters)
			{
				if (character4.charGrp == charGroupIdx)
				{
					character4.stats.AddRange(Util.GetCharacterVerifyStat(character3, charProperty, playercontroller.GetLDPawnStat()));
					break;
				}
			}
		}
	}

	public WELVAVEX.EFFriendBossEnd.Req GetFriendBossEndInfo()
	{
		return gameData.friendBossEndInfo;
	}

	public void SetClanDetailInfo(WELVAVEX.EFClanDungeonDetail.Ack bossData)
	{
		gameData.clanDungeonDetailInfo = bossData;
	}

	public WELVAVEX.EFClanDungeonDetail.Ack GetClanDetailInfo()
	{
		return gameData.clanDungeonDetailInfo;
	}

	/// <summary>
	/// Together with PlayContinue and IsAbleContinuePlay this allows one continue per game:
	/// GameReady sets the count to 0, and the first continue raises it to 1.
	/// </summary>
	public void SetPlayContineCount(int count)
	{
		gameData.ContinuePalyCount = count;
	}

	public void PlayContinue()
	{
		gameData.ContinuePalyCount++;
	}

	/// <summary>
	/// True only while no continue has been used since the count was last set to 0.
	/// </summary>
	public bool IsAbleContinuePlay()
	{
		if (gameData.ContinuePalyCount == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts uses per link skill ID: the first use inserts 0 and the increment makes it 1.
	/// </summary>
	public void UseLinkSkill(string SkillId)
	{
		if (!gameData.UseLinkSkillList.ContainsKey(SkillId))
		{
			gameData.UseLinkSkillList.Add(SkillId, 0);
		}
		gameData.UseLinkSkillList[SkillId]++;
	}

	public Dictionary<string, int> GetUseLinkSkill()
	{
		return gameData.UseLinkSkillList;
	}

	/// <summary>
	/// Resets per-game state before a battle: monster map, deaths, clan and friend boss end
	/// requests, timers, continues, totals, immortal progress, link-skill counts, auto-play count,
	/// bundles, the pause-exit flag and battle records. It does not touch the dungeon and stage
	/// selections, dungeon mode, game key, clan or friend monster data, or replay settings.
	/// </summary>
	public void GameReady()
	{
		ClearMonsterInfo();
		ClearDeathInfo();
		ClearClanEndInfo();
		ClearFriendBossEndInfo();
		SetPlayTime(0f);
		SetTotalPlayTime(0f);
		SetPlayContineCount(0);
		InitGameTotalStatsDic();
		gameData.bPause = false;
		gameData.PauseTime = 0f;
		gameData.ImmortalAttributeIndex = 0;
		// The immortal index restarts at 1, not 0.
		gameData.ImmortalIndex = 1;
		gameData.ImmortalLink = null;
		gameData.ImmortalCharInfos.Clear();
		gameData.ImmortalLinkClearBuff = 0;
		gameData.UseLinkSkillList.Clear();
		gameData.AutoPlayCount = 0;
		ClearBundleInfos();
		gameData.bPauseExit = false;
		// Also restarts the summon gid counter, so GetSummonGid starts again at 100.
		ClearBattleRecord();
	}

	/// <summary>
	/// Empties both the ally and enemy damage dealt, damage taken and heal totals.
	/// </summary>
	public void InitGameTotalStatsDic()
	{
		gameData.TotalAttackDamageDic.Clear();
		gameData.TotalTakeDamageDic.Clear();
		gameData.TotalHealDic.Clear();
		gameData.EnemyTotalAttackDamageDic.Clear();
		gameData.EnemyTotalTakeDamageDic.Clear();
		gameData.EnemyTotalHealDic.Clear();
	}

	/// <summary>
	/// Team 1 adds to the ally table and team 2 to the enemy table. Any other team value is
	/// ignored. Totals are keyed by the character gid.
	/// </summary>
	public void SetTotalAttackDamageDic(long charGid, int team, long damage)
	{
		if (team == 1)
		{
			if (gameData.TotalAttackDamageDic.ContainsKey(charGid))
			{
				gameData.TotalAttackDamageDic[charGid] += damage;
			}
			else
			{
				gameData.TotalAttackDamageDic.Add(charGid, damage);
			}
		}
		else if (team == 2)
		{
			if (gameData.EnemyTotalAttackDamageDic.ContainsKey(charGid))
			{
				gameData.EnemyTotalAttackDamageDic[charGid] += damage;
			}
			else
			{
				gameData.EnemyTotalAttackDamageDic.Add(charGid, damage);
			}
		}
	}

	/// <summary>
	/// Returns 0 for an unknown key or for a team other than 1 or 2.
	/// </summary>
	public long GetTotalAttackDamegeDic(long key, int team)
	{
		if (team == 1)
		{
			if (gameData.TotalAttackDamageDic.ContainsKey(key))
			{
				return gameData.TotalAttackDamageDic[key];
			}
		}
		else if (team == 2 && gameData.EnemyTotalAttackDamageDic.ContainsKey(key))
		{
			return gameData.EnemyTotalAttackDamageDic[key];
		}
		return 0L;
	}

	/// <summary>
	/// Same team routing and accumulation as SetTotalAttackDamageDic, for damage taken.
	/// </summary>
	public void SetTotalTakeDamageDic(long charGid, int team, long damage)
	{
		if (team == 1)
		{
			if (gameData.TotalTakeDamageDic.ContainsKey(charGid))
			{
				gameData.TotalTakeDamageDic[charGid] += damage;
			}
			else
			{
				gameData.TotalTakeDamageDic.Add(charGid, damage);
			}
		}
		else if (team == 2)
		{
			if (gameData.EnemyTotalTakeDamageDic.ContainsKey(charGid))
			{
				gameData.EnemyTotalTakeDamageDic[charGid] += damage;
			}
			else
			{
				gameData.EnemyTotalTakeDamageDic.Add(charGid, damage);
			}
		}
	}

	public long GetTotalTakeDamageDic(long key, int team)
	{
		if (team == 1)
		{
			if (gameData.TotalTakeDamageDic.ContainsKey(key))
			{
				return gameData.TotalTakeDamageDic[key];
			}
		}
		else if (team == 2 && gameData.EnemyTotalTakeDamageDic.ContainsKey(key))
		{
			return gameData.EnemyTotalTakeDamageDic[key];
		}
		return 0L;
	}

	/// <summary>
	/// Same team routing and accumulation, for healing done.
	/// </summary>
	public void SetTotalHealDic(long charGid, int team, long heal)
	{
		if (team == 1)
		{
			if (gameData.TotalHealDic.ContainsKey(charGid))
			{
				gameData.TotalHealDic[charGid] += heal;
			}
			else
			{
				gameData.TotalHealDic.Add(charGid, heal);
			}
		}
		else if (team == 2)
		{
			if (gameData.EnemyTotalHealDic.ContainsKey(charGid))
			{
				gameData.EnemyTotalHealDic[charGid] += heal;
			}
			else
			{
				gameData.EnemyTotalHealDic.Add(charGid, heal);
			}
		}
	}

	public long GetTotalHealDic(long key, int team)
	{
		if (team == 1)
		{
			if (gameData.TotalHealDic.ContainsKey(key))
			{
				return gameData.TotalHealDic[key];
			}
		}
		else if (team == 2 && gameData.EnemyTotalHealDic.ContainsKey(key))
		{
			return gameData.EnemyTotalHealDic[key];
		}
		return 0L;
	}

	/// <summary>
	/// Builds the key as UID, an underscore, the nickname, then the setting name. A nickname change
	/// therefore gives a different key and the earlier setting is not found.
	/// </summary>
	public string GetPlayerPrefsKey(string NewKey)
	{
		return Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "_" + Singleton<GameManager>.instance.NetdataManager.GetNickName() + NewKey;
	}

	/// <summary>
	/// True only when the runtime switch is on and the saved auto-skill pref is 1. The pref
	/// defaults to 0.
	/// </summary>
	public bool IsSkillAutoActive(bool bUseSave = false)
	{
		if (!bAutoSkillUse)
		{
			return false;
		}
		if (PlayerPrefs.GetInt(GetPlayerPrefsKey("SkillAutoButton"), 0) == 1)
		{
			return true;
		}
		return false;
	}

	public void SetSkillAutoActive(bool bActive)
	{
		PlayerPrefs.SetInt(GetPlayerPrefsKey("SkillAutoButton"), bActive ? 1 : 0);
	}

	public void SetUseSkillAuto(bool bUse)
	{
		bAutoSkillUse = bUse;
	}

	/// <summary>
	/// Speed is saved per account and nickname through GetPlayerPrefsKey. GetGameSpeed returns 0
	/// when nothing is saved.
	/// </summary>
	public void SetGameSpeed(int ispeed)
	{
		PlayerPrefs.SetInt(GetPlayerPrefsKey("GameSpeedButton"), ispeed);
	}

	public int GetGameSpeed()
	{
		return PlayerPrefs.GetInt(GetPlayerPrefsKey("GameSpeedButton"), 0);
	}

	public void ClearBundleInfos()
	{
		CharacterBundleList.Clear();
		EffectBundleList.Clear();
		SceneBundleList.Clear();
	}

	/// <summary>
	/// Ignores names already present, so each bundle is listed once.
	/// </summary>
	public void AddCharacterBundle(string BundleName)
	{
		if (!CharacterBundleList.Contains(BundleName))
		{
			CharacterBundleList.Add(BundleName);
		}
	}

	public void RemoveCharacterBundle(string BundleName)
	{
		if (CharacterBundleList.Contains(BundleName))
		{
			CharacterBundleList.Remove(BundleName);
		}
	}

	public void AddEffectBundle(string BundleName)
	{
		if (!EffectBundleList.Contains(BundleName))
		{
			EffectBundleList.Add(BundleName);
		}
	}

	public void AddSceneBundle(string BundleName)
	{
		if (!SceneBundleList.Contains(BundleName))
		{
			SceneBundleList.Add(BundleName);
		}
	}

	public string[] GetCharacterBundleArray()
	{
		return CharacterBundleList.ToArray();
	}

	public string[] GetEffectBundleArray()
	{
		return EffectBundleList.ToArray();
	}

	public string[] GetSceneBundleArray()
	{
		return SceneBundleList.ToArray();
	}

	/// <summary>
	/// Clears the stored reward first, then fills it from the stage item table only when
	/// IsFirstClearStage returns false for this stage. Otherwise GetFirstClearStageItemData returns
	/// null.
	/// </summary>
	public void SetFirstClearStageReward(long stageID)
	{
		gameData.firstRewardStageItemData = null;
		if (!Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(stageID))
		{
			gameData.firstRewardStageItemData = TableManager.GetStageItemByStageID(stageID);
		}
	}

	public RowDataContainer.StageItem.DataSegment GetFirstClearStageItemData()
	{
		return gameData.firstRewardStageItemData;
	}

	public int GetAutoPlayCount()
	{
		return gameData.AutoPlayCount;
	}

	public void SetAutoPlayCount(int NewCount)
	{
		gameData.AutoPlayCount = NewCount;
	}

	/// <summary>
	/// One-way during a game; only GameReady clears it.
	/// </summary>
	public void SetPauseExit()
	{
		gameData.bPauseExit = true;
	}

	public bool GetPauseExit()
	{
		return gameData.bPauseExit;
	}

	/// <summary>
	/// With resetValue 0 and a cached list, the callback runs at once and no request is sent. Any
	/// other case stores the callback and asks the server, passing resetValue through as the reset
	/// field.
	/// </summary>
	public void SpiritSanctumListReq(int resetValue, Action callback = null)
	{
		if (resetValue == 0 && gameData.spiritSanctumListAck != null)
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		SpiritSanctumListAckCallback = callback;
		WELVAVEX.EFSanctumList.Req req = new WELVAVEX.EFSanctumList.Req();
		req.reset = resetValue;
		req.SetCallBack(SpiritSanctumListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// Caches the decoded list, updates time-gen asset 33 with the sanctum ticket value from the
	/// ack, then runs the pending callback once and clears it.
	/// </summary>
	private void SpiritSanctumListAck(string data)
	{
		WELVAVEX.EFSanctumList.Ack ack = NJson.Decode<WELVAVEX.EFSanctumList.Ack>(data);
		gameData.spiritSanctumListAck = ack;
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset(33, ack.sanctumTicket);
		if (SpiritSanctumListAckCallback != null)
		{
			SpiritSanctumListAckCallback();
			SpiritSanctumListAckCallback = null;
		}
	}

	/// <summary>
	/// Writes into the cached list, so SpiritSanctumListReq must have filled it first, or this
	/// throws.
	/// </summary>
	public void SetSpiritSanctumOpponent(WELVAVEX.Opponent NewVersusData)
	{
		gameData.spiritSanctumListAck.opponent.teams = NewVersusData;
	}

	/// <summary>
	/// Drops the cached list so the next SpiritSanctumListReq goes to the server even with
	/// resetValue 0.
	/// </summary>
	public void SetSpiritSanctumOpInfoByGameEndAck(WELVAVEX.EFSanctumList.opInfo info)
	{
		SpiritSanctumLickAckRefresh();
	}

	public WELVAVEX.EFSanctumList.Ack GetSpiritSanctumLickAck()
	{
		return gameData.spiritSanctumListAck;
	}

	public void SpiritSanctumLickAckRefresh()
	{
		gameData.spiritSanctumListAck = null;
	}

	/// <summary>
	/// Builds a bit set. 0x20 is set for bWin 2, or for bWin 1 with nick "0". Exactly one of 0x1
	/// (bWin 1), 0x2 (bWin 0 at the current pos) or 0x4 (anything else) is set. Then 0x8 or 0x10 is
	/// set. For example, bWin 2 with reward 0 and every earlier position rewarded gives
	/// 0x20|0x4|0x8 = 44, and bWin 0 at the current pos gives 0x2|0x10 = 18.
	/// </summary>
	public int GetSanctumStageState(WELVAVEX.EFSanctumList.opInfo opInfo, int pos)
	{
		int num = 0;
		if (opInfo.bWin == 2)
		{
			num |= 0x20;
		}
		else if (opInfo.bWin == 1 && opInfo.nick == "0")
		{
			num |= 0x20;
		}
		// Reads the cached list through the singleton, so the list must be loaded.
		int pos2 = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().pos;
		if (opInfo.bWin == 1)
		{
			num |= 0x1;
		}
		else if (opInfo.bWin == 0 && pos2 == pos)
		{
			num |= 0x2;
		}
		else
		{
			num |= 0x4;
		}
		bool flag = true;
		// Checks positions 1 to pos-1. A listed earlier position whose reward is still 0 clears
		// the flag, and positions missing from listInfo do not block.
		for (int i = 1; i < pos; i++)
		{
			if (gameData.spiritSanctumListAck.listInfo.ContainsKey(i.ToString()) && gameData.spiritSanctumListAck.listInfo[i.ToString()].reward == 0)
			{
				flag = false;
				break;
			}
		}
		// With reward 0, a bit-0x1 result always earns 0x8. A 0x20 result earns it only if every
		// earlier listed position has been rewarded. Every other case gets 0x10.
		if (opInfo.reward == 0 && (num & 1) == 1)
		{
			num |= 0x8;
		}
		else if (opInfo.reward == 0 && (num & 0x20) == 32 && flag)
		{
			num |= 0x8;
		}
		else
		{
			num |= 0x10;
		}
		return num;
	}

	/// <summary>
	/// Marks the reward locally in the cached list so GetSanctumStageState reflects it without a
	/// refetch. Positions not in the list are ignored.
	/// </summary>
	public void SetSpiritSanctumListOpInfoReward(int pos)
	{
		if (gameData.spiritSanctumListAck.listInfo.ContainsKey(pos.ToString()))
		{
			gameData.spiritSanctumListAck.listInfo[pos.ToString()].reward = 1;
		}
	}

	/// <summary>
	/// Chooses the key that saved teams use. Types 1101, 1401 and 2001 use the stage ID, 1901 uses
	/// the dungeon ID followed by the selected team index (dungeon 1901, team 2 gives "19012") and
	/// every other type uses the dungeon ID. It then asks Util whether saved client data under that
	/// key is valid.
	/// </summary>
	private bool GetClientDataCheck(RowDataContainer.DungeonInfo.DataSegment dungeonData, RowDataContainer.StageInfo.DataSegment SelectStage)
	{
		bool result = false;
		switch (dungeonData.Type)
		{
		case 1101:
		case 1401:
		case 2001:
			result = Util.teamClientDataVaildCheck(SelectStage.StageID.ToString());
			break;
		case 1901:
			result = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex());
			break;
		default:
			result = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString());
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds the starting team. Saved prefs are used when GetClientDataCheck passes; otherwise the
	/// team comes from the server's team data or a generated team. Each source skips groups with no
	/// owned character. PvP type 1701 returns an empty list while PVPReadyPanel.selectPVPMember is
	/// set.
	/// </summary>
	public List<WELVAVEX.Character> GetSelectCharaterTeam(RowDataContainer.DungeonInfo.DataSegment dungeonData, RowDataContainer.StageInfo.DataSegment SelectStage)
	{
		bool flag = GetClientDataCheck(dungeonData, SelectStage);
		List<WELVAVEX.Character> list = new List<WELVAVEX.Character>();
		switch (dungeonData.Type)
		{
		case 1701:
		{
			if (PVPReadyPanel.selectPVPMember != null)
			{
				break;
			}
			foreach (WELVAVEX.Account.Team.Character slot in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
			{
				WELVAVEX.Character character2 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp);
				if (character2 != null)
				{
					list.Add(character2);
				}
			}
			break;
		}
		case 1901:
		{
			// For multi-PvP, no selected PvP member means the server's team for the current team
			// index, looked up by its string key. Otherwise the saved team is used if valid, or
			// Util.GetMultiPVPTeam builds one.
			if (MultiPVPReadyPanel.selectPVPMember == null)
			{
				foreach (WELVAVEX.Account.Team.Character slot2 in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots)
				{
					WELVAVEX.Character character3 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot2.charGrp);
					if (character3 != null)
					{
						list.Add(character3);
					}
				}
			}
			else if (flag)
			{
				string[] saveCharacterListPlayerPrefData4 = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex());
				foreach (string text3 in saveCharacterListPlayerPrefData4)
				{
					WELVAVEX.Character character7 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(text3));
					if (character7 != null)
					{
						list.Add(character7);
					}
				}
			}
			else
			{
				list.AddRange(Util.GetMultiPVPTeam(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex(), 1));
			}
			break;
		}
		case 1101:
		case 1401:
		case 2001:
			// Types keyed by stage: saved team first, then the account's last team if it has any
			// slots. With neither, the list stays empty.
			if (flag)
			{
				string[] saveCharacterListPlayerPrefData3 = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(SelectStage.StageID.ToString());
				string[] array5 = saveCharacterListPlayerPrefData3;
				foreach (string text in array5)
				{
					WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(text));
					if (character != null)
					{
						list.Add(character);
					}
				}
			}
			else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
			{
				foreach (WELVAVEX.Account.Team.Character slot3 in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
				{
					WELVAVEX.Character character4 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot3.charGrp);
					if (character4 != null)
					{
						list.Add(character4);
					}
				}
			}
			break;
		// Every other type uses the dungeon-keyed saved team or the account's last team. Only this
		// last-team fallback is sorted.
		default:
		{
			if (flag)
			{
				string[] saveCharacterListPlayerPrefData2 = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString());
				string[] array3 = saveCharacterListPlayerPrefData2;
				foreach (string text2 in array3)
				{
					WELVAVEX.Character character5 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(text2));
					if (character5 != null)
					{
						list.Add(character5);
					}
				}
			}
			else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
			{
				foreach (WELVAVEX.Account.Team.Character slot4 in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
				{
					WELVAVEX.Character character6 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot4.charGrp);
					if (character6 != null)
					{
						list.Add(character6);
					}
				}
				// Sorted with the Character overload of SortPosCharInfo, so the order is by
				// position, then grade, then level, highest first.
				list.Sort(SortPosCharInfo);
			}
			break;
		}
		}
		return list;
	}

	/// <summary>
	/// Comparer over group IDs. A group with no owned character sorts after the other one, and when
	/// both are owned it defers to the Character overload.
	/// </summary>
	public int SortPosCharInfo(int xCharGrp, int yCharGrp)
	{
		WELVAVEX.Character x = Singleton<GameManager>.instance.NetdataManager.GetCharacter(xCharGrp);
		WELVAVEX.Character y = Singleton<GameManager>.instance.NetdataManager.GetCharacter(yCharGrp);
		if (x == null)
		{
			return 1;
		}
		if (y == null)
		{
			return -1;
		}
		return SortPosCharInfo(x, y);
	}

	/// <summary>
	/// Each character gets the score Position*1000 + grade*100 + level, and higher scores come
	/// first. For example, position 2, grade 5, level 40 gives 2540, which comes before position 1,
	/// grade 6, level 60 at 1660. Position stays dominant only while grade*100 + level is under
	/// 1000. A missing table row scores 0.
	/// </summary>
	public int SortPosCharInfo(WELVAVEX.Character x, WELVAVEX.Character y)
	{
		int num = 0;
		int num2 = 0;
		RowDataContainer.Char_List.DataSegment charListByCharGroupIndex = TableManager.GetChar_ListByCharGroupIndex(x.charGrp);
		RowDataContainer.Char_List.DataSegment charListByCharGroupIndex2 = TableManager.GetChar_ListByCharGroupIndex(y.charGrp);
		if (charListByCharGroupIndex != null)
		{
			num = charListByCharGroupIndex.Position * 1000 + x.grade * 100 + x.level;
		}
		if (charListByCharGroupIndex2 != null)
		{
			num2 = charListByCharGroupIndex2.Position * 1000 + y.grade * 100 + y.level;
		}
		return num2.CompareTo(num);
	}

	/// <summary>
	/// Counts, per multi-PvP attack team 1 to 3, how many members hold each position 1 to 3. It
	/// then looks for an owned character (grade above 0, with a table row) that is in no team, and
	/// returns the first team that still has fewer than 3 of that position and fewer than 5
	/// members. It returns -1 when no such character and team exist.
	/// </summary>
	private int GetAddAbleTurnByMultiPvP()
	{
		Dictionary<int, List<int>> multiPvPAttackTeamDic = Singleton<GameManager>.instance.NetdataManager.GetMultiPvPAttackTeamDic();
		Dictionary<int, Dictionary<int, int>> dictionary = new Dictionary<int, Dictionary<int, int>>();
		for (int i = 1; i <= 3; i++)
		{
			Dictionary<int, int> dictionary2 = new Dictionary<int, int>();
			for (int j = 1; j < 4; j++)
			{
				dictionary2.Add(j, 0);
			}
			dictionary.Add(i, dictionary2);
		}
		foreach (int key in multiPvPAttackTeamDic.Keys)
		{
			int num = 0;
			while (multiPvPAttackTeamDic[key] != null && num < multiPvPAttackTeamDic[key].Count)
			{
				RowDataContainer.Char_List.DataSegment charListByCharGroupIndex = TableManager.GetChar_ListByCharGroupIndex(multiPvPAttackTeamDic[key][num]);
				if (charListByCharGroupIndex != null)
				{
					// Assumes team keys and Position values are in 1 to 3; any other value throws
					// KeyNotFoundException.
					dictionary[key][charListByCharGroupIndex.Position]++;
				}
				num++;
			}
		}
		foreach (WELVAVEX.Character value in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
		{
			if (value.grade > 0)
			{
				RowDataContainer.Char_List.DataSegment charListByCharGroupIndex2 = TableManager.GetChar_ListByCharGroupIndex(value.charGrp);
				if (charListByCharGroupIndex2 == null)
				{
					continue;
				}
				bool flag = false;
				foreach (int key2 in multiPvPAttackTeamDic.Keys)
				{
					if (multiPvPAttackTeamDic[key2].Contains(value.charGrp))
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					continue;
				}
				foreach (int key3 in dictionary.Keys)
				{
					// Indexes the attack team dictionary with keys 1 to 3, so all three teams must
					// be present.
					if (dictionary[key3][charListByCharGroupIndex2.Position] < 3 && multiPvPAttackTeamDic[key3].Count < 5)
					{
						return key3;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// True when some usable character not yet in the selection has a position that the selection
	/// fills fewer than 3 times. Every character involved needs a table row, or Position access
	/// throws.
	/// </summary>
	private bool IsTeamAddAbleCharacter(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		Dictionary<CHARACTER_POSITION, int> dictionary = new Dictionary<CHARACTER_POSITION, int>();
		for (int i = 1; i < 4; i++)
		{
			dictionary.Add((CHARACTER_POSITION)i, 0);
		}
		for (int j = 0; j < SelectCharacterDataList.Count; j++)
		{
			RowDataContainer.Char_List.DataSegment charListByCharGroupIndex = TableManager.GetChar_ListByCharGroupIndex(SelectCharacterDataList[j].charGrp);
			dictionary[(CHARACTER_POSITION)charListByCharGroupIndex.Position]++;
		}
		foreach (WELVAVEX.Character useableCharInfo in Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Values)
		{
			if (SelectCharacterDataList.Find((WELVAVEX.Character x) => x.charGrp == useableCharInfo.charGrp) != null)
			{
				continue;
			}
			RowDataContainer.Char_List.DataSegment charListByCharGroupIndex2 = TableManager.GetChar_ListByCharGroupIndex(useableCharInfo.charGrp);
			if (dictionary[(CHARACTER_POSITION)charListByCharGroupIndex2.Position] < 3)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs the pre-start checks in order: empty team, position limit, then a multi-PvP team that
	/// still has room, a team under 5 that could take more, and the recommended level. A warning
	/// popup runs start only when confirmed. start is set to null after it runs, and because every
	/// lambda shares that captured variable, it runs at most once.
	/// </summary>
	public void CheckStart(Action start, List<WELVAVEX.Character> SelectCharacterDataList)
	{
		RowDataContainer.DungeonInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		if (SelectCharacterDataList.Count == 0)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Team_Not_Select");
		}
		else if (!IsCharacterPositionCheck(SelectCharacterDataList))
		{
			// Blocks when any position is used more often than the MAX_SAMEPOS parameter allows.
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Change_Position_Warning");
		}
		else if (dataSegment.Type == 1901)
		{
			// The team number that could take another character is shown in the popup text.
			int addAbleTurnByMultiPvP = GetAddAbleTurnByMultiPvP();
			if (GetAddAbleTurnByMultiPvP() != -1)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Addable_Character_4", new object[1]
				{
					addAbleTurnByMultiPvP.ToString()
				}, delegate
				{
					if (start != null)
					{
						start();
						start = null;
					}
				});
			}
			else if (start != null)
			{
				start();
				start = null;
			}
		}
		else if (SelectCharacterDataList.Count < 5 && IsTeamAddAbleCharacter(SelectCharacterDataList))
		{
			if (dataSegment.Type == 1701)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Addable_Character_3", null, delegate
				{
					if (start != null)
					{
						start();
						start = null;
					}
				});
			}
			else
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Addable_Character_2", null, delegate
				{
					if (IsRocommanLevelCheck(SelectCharacterDataList))
					{
						if (start != null)
						{
							start();
							start = null;
						}
					}
					else
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Level_Warning", null, delegate
						{
							if (start != null)
							{
								start();
								start = null;
							}
						});
					}
				});
			}
		}
		else if (IsRocommanLevelCheck(SelectCharacterDataList))
		{
			if (start != null)
			{
				start();
				start = null;
			}
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Level_Warning", null, delegate
			{
				if (start != null)
				{
					start();
					start = null;
				}
			});
		}
	}

	/// <summary>
	/// Dispatches on the last selected dungeon's Type. Each branch checks its entry cost (currency
	/// 8 against the stage's EnergySpend, tickets, join counts or VIP re-entry), and when that
	/// fails it shows an induction payment offer or a popup that leads to a shop. Only a passing
	/// branch calls GameStartReq with the type code. Purchases made from popups only update assets,
	/// so the player has to start again afterwards.
	/// </summary>
	public void GameStart(List<WELVAVEX.Character> SelectCharacterDataList, int changeImmortalJumpStep = -1)
	{
		RowDataContainer.DungeonInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		if (dataSegment.Type == 1)
		{
			RowDataContainer.StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageData.EnergySpend))
			{
				// Checks the induction payment offer first; the shop popup appears only if no
				// offer was started.
				if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
					{
						Util.GetCurrencyName(8),
						Util.GetCurrencyName(8)
					}, delegate
					{
						Util.ShowCurrencyShop(8);
					});
				}
			}
			else if (Singleton<GameManager>.instance.GamedataManager.GetAutoPlayCount() > 0 && !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, stageData.ContinueGoldSpend))
			{
				if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_GOLD))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
					{
						Util.GetCurrencyName(1),
						Util.GetCurrencyName(1)
					}, delegate
					{
						Util.ShowCurrencyShop(1);
					});
				}
			}
			else if (Util.CheckJewelEnoughStash(true))
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(1, SelectCharacterDataList);
			}
		}
		else
		{
			if (dataSegment.Type == 1001)
			{
				Dictionary<long, WELVAVEX.Tower> accTowerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
				RowDataContainer.StageInfo.DataSegment stageData2 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				// Remaining free joins for this tower stage. The purchase path below runs only
				// when this is 0 or less.
				int towerRemainJoinCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dataSegment.DungeonID, stageData2.StageID);
				if (towerRemainJoinCount > 0)
				{
					if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageData2.EnergySpend))
					{
						if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
							{
								Util.GetCurrencyName(8),
								Util.GetCurrencyName(8)
							}, delegate
							{
								Util.ShowCurrencyShop(8);
							});
						}
					}
					else
					{
						Singleton<GameManager>.instance.NetworkManager.GameStartReq(1001, SelectCharacterDataList);
					}
				}
				else
				{
					// Re-entry purchases left are the VIP TOH_Re_Enter allowance minus today's
					// charge count for this stage, or the full allowance when no record exists.
					// For example, an allowance of 3 with charge 1 leaves 2.
					int num = ((!accTowerDic.ContainsKey(dataSegment.DungeonID) || !accTowerDic[dataSegment.DungeonID].stages.ContainsKey(stageData2.StageID)) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter : (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - accTowerDic[dataSegment.DungeonID].stages[stageData2.StageID].charge));
					if (num <= 0)
					{
						Util.ShowCannotAbleVipButton(10, num);
					}
					else
					{
						int currency = TableManager.GetGoodsByCategory(20)[0].Currency;
						int num2 = 0;
						if (accTowerDic.ContainsKey(dataSegment.DungeonID) && accTowerDic[dataSegment.DungeonID].stages.ContainsKey(stageData2.StageID))
						{
							num2 = accTowerDic[dataSegment.DungeonID].stages[stageData2.StageID].charge;
						}
						// All terms are int, so rate/10000 is truncated before it multiplies. With
						// Price_Min 50, a rate of 20000 gives 50 + 50*2 = 150, and a rate of 15000
						// gives 50 + 50*1 = 100. The rate row is chosen by the next charge number,
						// charge + 1.
						int price = TableManager.GetGoodsByCategory(20)[0].Price_Min + TableManager.GetGoodsByCategory(20)[0].Price_Min * (TableManager.GetPriceRate(8, num2 + 1) / 10000);
						Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currency, price, null, delegate
						{
							if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price))
							{
								Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
								{
									Util.GetCurrencyName(currency),
									Util.GetCurrencyName(currency)
								}, delegate
								{
									Util.ShowCurrencyShop(currency);
								});
							}
							else
							{
								WELVAVEX.EFTowerEnterBuy.Req req = new WELVAVEX.EFTowerEnterBuy.Req();
								req.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
								// The purchase callback updates the tower charge and asset counts
								// and raises an event; it does not start the game.
								req.SetCallBack(towerSkipCallBack);
								Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
							}
						});
					}
				}
			}
			else if (dataSegment.Type == 1101)
			{
				RowDataContainer.StageInfo.DataSegment stageData3 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				// Stops here when the stage can neither be joined, bought back nor rejoined.
				// CheckImmortalStart has already shown the VIP popup.
				if (!CheckImmortalStart())
				{
					return;
				}
				if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(stageData3.StageOrder))
				{
					// After a rejoin purchase succeeds, GameStart is entered again with the same
					// arguments, and the purchase branch is then expected not to apply.
					Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(stageData3.StageOrder, delegate
					{
						GameStart(SelectCharacterDataList, changeImmortalJumpStep);
					});
				}
				else if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageData3.EnergySpend))
				{
					if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
						{
							Util.GetCurrencyName(8),
							Util.GetCurrencyName(8)
						}, delegate
						{
							Util.ShowCurrencyShop(8);
						});
					}
				}
				else
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(1101, SelectCharacterDataList, changeImmortalJumpStep);
				}
			}
			else if (dataSegment.Type == 1701 && PVPReadyPanel.selectPVPMember != null)
			{
				// During the PvP settlement window no start is allowed. The popup shows the time
				// left until the window ends.
				if (Util.IsPVPCalculateTime())
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__pvp_clearing_time", new object[1]
					{
						Util.ParseDateTimeHM(Util.GetPVPCalculateEndTime() - Singleton<GameManager>.instance.NetdataManager.GetServerTime())
					});
				}
				else if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(18) == 0)
				{
					RowDataContainer.Goods.DataSegment[] ticket = TableManager.GetGoodsByCategory(24);
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PvP_Add_Buy", new object[1]
					{
						Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ticket[0]).ToString()
					}, delegate
					{
						if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(ticket[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ticket[0])))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
							{
								Util.GetCurrencyName(ticket[0].Currency),
								Util.GetCurrencyName(ticket[0].Currency)
							}, delegate
							{
								Util.ShowCurrencyShop(ticket[0].Currency);
							});
						}
						else
						{
							Singleton<GameManager>.instance.NetworkManager.GameStartReq(1701, SelectCharacterDataList);
						}
					});
				}
				else
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(1701, SelectCharacterDataList);
				}
			}
			else if (dataSegment.Type == 1901 && MultiPVPReadyPanel.selectPVPMember != null)
			{
				if (Util.IsPVPCalculateTime())
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__pvp_clearing_time", new object[1]
					{
						Util.ParseDateTimeHM(Util.GetPVPCalculateEndTime() - Singleton<GameManager>.instance.NetdataManager.GetServerTime())
					});
				}
				else if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(31) == 0)
				{
					// Team PvP uses time-gen asset 31 and goods category 59 in the same way as the
					// single PvP ticket flow.
					RowDataContainer.Goods.DataSegment[] ticket2 = TableManager.GetGoodsByCategory(59);
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("TeamPvP_Add_Buy", new object[1]
					{
						Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ticket2[0]).ToString()
					}, delegate
					{
						if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(ticket2[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ticket2[0])))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
							{
								Util.GetCurrencyName(ticket2[0].Currency),
								Util.GetCurrencyName(ticket2[0].Currency)
							}, delegate
							{
								Util.ShowCurrencyShop(ticket2[0].Currency);
							});
						}
						else
						{
							List<WELVAVEX.Character> list = new List<WELVAVEX.Character>();
							List<int> list2 = new List<int>();
							// Multi-PvP always starts from team 1. The team comes from the prefs
							// saved under dungeon ID plus "1", not from the caller's list, and
							// every parsed ID is added as GetCharacter returns it.
							Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);
							string[] saveCharacterListPlayerPrefData = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID + "1");
							string[] array = saveCharacterListPlayerPrefData;
							foreach (string s in array)
							{
								int num5 = int.Parse(s);
								list2.Add(num5);
								WELVAVEX.Character item = Singleton<GameManager>.instance.NetdataManager.GetCharacter(num5);
								list.Add(item);
							}
							Singleton<GameManager>.instance.NetworkManager.GameStartReq(1901, list);
						}
					});
				}
				else
				{
					List<WELVAVEX.Character> list3 = new List<WELVAVEX.Character>();
					List<int> list4 = new List<int>();
					Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);
					string[] saveCharacterListPlayerPrefData2 = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID + "1");
					string[] array2 = saveCharacterListPlayerPrefData2;
					foreach (string s2 in array2)
					{
						int num6 = int.Parse(s2);
						list4.Add(num6);
						WELVAVEX.Character item2 = Singleton<GameManager>.instance.NetdataManager.GetCharacter(num6);
						list3.Add(item2);
					}
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(1901, list3);
				}
			}
			else if (dataSegment.Type == 4001)
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(4001, SelectCharacterDataList);
			}
			else if (dataSegment.Type == 3001)
			{
				RowDataContainer.Goods.DataSegment dataSegment2 = TableManager.GetGoodsByCategory(37)[0];
				int currency2 = dataSegment2.Currency;
				int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(dataSegment2);
				int weeklyTotalEnterLeftCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dataSegment.DungeonID);
				int weeklyRejoinAbleCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dataSegment.DungeonID);
				// With no weekly entries left, a purchase popup appears only if rejoins remain;
				// otherwise the VIP upgrade prompt is shown. The purchase callback only updates
				// counts.
				if (weeklyTotalEnterLeftCount <= 0)
				{
					if (weeklyRejoinAbleCount > 0)
					{
						Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry", currency2, goodsPrice, new object[1]
						{
							weeklyRejoinAbleCount.ToString()
						}, delegate
						{
							WELVAVEX.EFAncientGameTicketBuy.Req req2 = new WELVAVEX.EFAncientGameTicketBuy.Req();
							req2.dgIdx = (int)dataSegment.DungeonID;
							req2.SetCallBack(TicketBuyCallBack);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
						});
					}
					if (weeklyRejoinAbleCount <= 0)
					{
						Util.ShowCannotAbleVipButton(18, weeklyRejoinAbleCount);
					}
				}
				else
				{
					RowDataContainer.StageInfo.DataSegment stageData4 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
					if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageData4.EnergySpend))
					{
						if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
							{
								Util.GetCurrencyName(8),
								Util.GetCurrencyName(8)
							}, delegate
							{
								Util.ShowCurrencyShop(8);
							});
						}
					}
					else
					{
						Singleton<GameManager>.instance.NetworkManager.GameStartReq(3001, SelectCharacterDataList);
					}
				}
			}
			else if (dataSegment.Type == 1401)
			{
				// Blocks the friend boss start when 60 seconds or less remain on the selected
				// friend dungeon.
				if (Singleton<GameManager>.instance.NetdataManager.GetRemainSecondsFromSelectedDungeonData() <= 60.0)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_boss_end");
				}
				else
				{
					// A player who has already joined (join count above 0) pays with goods
					// category 34; a first join uses category 40.
					bool flag = Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() > 0;
					List<RowDataContainer.Goods.DataSegment> ltSpendCurrencys = new List<RowDataContainer.Goods.DataSegment>(TableManager.GetGoodsByCategory(flag ? 34 : 40));
					// Walks the cost rows in order and stops at the first currency the player
					// cannot afford. A currency with no shop shows Not_Enough_Capital; currency 8
					// first tries the induction payment offer; any other currency offers its shop.
					// Only when every row is affordable does it send the 1401 start.
					Action doNext = delegate
					{
						foreach (RowDataContainer.Goods.DataSegment item3 in ltSpendCurrencys.ToArray())
						{
							RowDataContainer.Goods.DataSegment kSpendCurrency = item3;
							string currencyName = Util.GetCurrencyName(kSpendCurrency.Currency);
							if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(kSpendCurrency.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(kSpendCurrency)))
							{
								if (!Util.IsCurrencyShop(kSpendCurrency.Currency))
								{
									Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[1]
									{
										currencyName
									});
								}
								else if (kSpendCurrency.Currency == 8 && !Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
								{
									Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
									{
										Util.GetCurrencyName(8),
										Util.GetCurrencyName(8)
									}, delegate
									{
										Util.ShowCurrencyShop(8);
									});
								}
								else
								{
									Action doNext2 = delegate
									{
										Util.ShowCurrencyShop(kSpendCurrency.Currency);
									};
									Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
									{
										Util.GetCurrencyName(kSpendCurrency.Currency),
										Util.GetCurrencyName(kSpendCurrency.Currency)
									}, doNext2);
								}
								return;
							}
						}
						Singleton<GameManager>.instance.NetworkManager.GameStartReq(1401, SelectCharacterDataList);
					};
					// On a rejoin, a confirm popup shows the price of the currency 2 row before
					// the cost checks run; a first join runs them directly.
					if (flag)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Friend_Dungeon_Retry", new object[1]
						{
							Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ltSpendCurrencys.Find((RowDataContainer.Goods.DataSegment x) => x.Currency == 2)).ToString()
						}, doNext);
					}
					else
					{
						doNext();
					}
				}
			}
			else if (dataSegment.Type == 3101)
			{
				RowDataContainer.StageInfo.DataSegment stageData5 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageData5.EnergySpend))
				{
					if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
						{
							Util.GetCurrencyName(8),
							Util.GetCurrencyName(8)
						}, delegate
						{
							Util.ShowCurrencyShop(8);
						});
					}
				}
				else
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(3101, SelectCharacterDataList);
				}
			}
			else
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(2001, SelectCharacterDataList);
			}
		}
	}

	/// <summary>
	/// Skips the battle for immortal (1101) and spirit sanctum (4001) stages and does nothing for
	/// any other type. Before each skip request it saves the team under the stage ID and sets the
	/// dungeon mode, so the skip reply handler sees the right selection.
	/// </summary>
	public void StraightGameStart(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		if (dungeonData.Type == 1101)
		{
			RowDataContainer.StageInfo.DataSegment stageInfo = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			if (!CheckImmortalStart())
			{
				return;
			}
			if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(stageInfo.StageOrder))
			{
				// After a rejoin purchase this method runs again and repeats the checks.
				Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(stageInfo.StageOrder, delegate
				{
					StraightGameStart(SelectCharacterDataList);
				});
			}
			else if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, stageInfo.EnergySpend))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
				{
					Util.GetCurrencyName(8),
					Util.GetCurrencyName(8)
				}, delegate
				{
					Util.ShowCurrencyShop(8);
				});
			}
			else
			{
				List<int> list = new List<int>();
				foreach (WELVAVEX.Character SelectCharacterData in SelectCharacterDataList)
				{
					list.Add(SelectCharacterData.charGrp);
				}
				Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(list.ToArray(), stageInfo.StageID.ToString());
				Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1101);
				WELVAVEX.EFImmortalGameSkip.Req req = new WELVAVEX.EFImmortalGameSkip.Req();
				req.stageIdx = stageInfo.StageID;
				req.SetCallBack(Singleton<GameManager>.instance.NetworkManager.ImmortalGameSkipCallback);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
		else if (dungeonData.Type == 4001)
		{
			RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// Both the currency type and the amount come from FixC parameters. The amount key ends
			// with the stage order, so stage order 3 reads "SPIRIT_SANCTUM_NEED_SKIPTICKET_3".
			int currencyType = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_CURRENCY").Value;
			int num = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + SelectStage.StageOrder).Value;
			// When the needed currency is type 17, a ticket shortage stops here; IsSkipTicketCheck
			// has already offered a purchase.
			if (currencyType == 17 && !IsSkipTicketCheck((int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + SelectStage.StageOrder).Value))
			{
				return;
			}
			if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, num))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
				{
					Util.GetCurrencyName(currencyType),
					Util.GetCurrencyName(currencyType)
				}, delegate
				{
					Util.ShowCurrencyShop(currencyType);
				});
			}
			else
			{
				Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Sanctum_Skip_Warning", currencyType, num, null, delegate
				{
					List<int> list2 = new List<int>();
					foreach (WELVAVEX.Character SelectCharacterData2 in SelectCharacterDataList)
					{
						list2.Add(SelectCharacterData2.charGrp);
					}
					Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(list2.ToArray(), SelectStage.StageID.ToString());
					Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(4001);
					WELVAVEX.EFSanctumSkip.Req req2 = new WELVAVEX.EFSanctumSkip.Req();
					req2.stageIdx = SelectStage.StageID;
					// The opponent comes from the cached sanctum list, which must already be
					// loaded.
					req2.opUid = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.uid;
					req2.SetCallBack(Singleton<GameManager>.instance.NetworkManager.SanctumGameSkipCallback);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
				});
			}
		}
	}

	/// <summary>
	/// Passes at once when the stage has no recommended level. A type 1 stage whose dungeon record
	/// lists at least StageOrder stages passes, as does a tower stage with a record. Otherwise the
	/// team's average level, with integer division, must reach Recommlv. For example, levels 30, 31
	/// and 32 give 93/3 = 31, which passes a Recommlv of 31. An empty list divides by zero.
	/// </summary>
	private bool IsRocommanLevelCheck(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		RowDataContainer.StageInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		if (dataSegment.Recommlv == 0)
		{
			return true;
		}
		switch (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type)
		{
		case 1:
			if (Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(dataSegment.DungeonID) != null && Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(dataSegment.DungeonID).stages.Count >= dataSegment.StageOrder)
			{
				return true;
			}
			break;
		case 1001:
			if (Singleton<GameManager>.instance.NetdataManager.GetTowerStageByStageID(dataSegment.DungeonID, dataSegment.StageID) != null)
			{
				return true;
			}
			break;
		}
		int num = 0;
		foreach (WELVAVEX.Character SelectCharacterData in SelectCharacterDataList)
		{
			num += SelectCharacterData.level;
		}
		if (num / SelectCharacterDataList.Count < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Recommlv)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Counts selected characters per position, using the position derived from group, grade and
	/// costume, and fails when any position count exceeds the MAX_SAMEPOS parameter.
	/// </summary>
	private bool IsCharacterPositionCheck(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		int num = (int)TableManager.GetFixCByParameter("MAX_SAMEPOS").Value;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		foreach (WELVAVEX.Character SelectCharacterData in SelectCharacterDataList)
		{
			LDCharacterProperty lDCharacterProperty = new LDCharacterProperty(SelectCharacterData.charGrp, SelectCharacterData.grade, SelectCharacterData.costume.id);
			if (lDCharacterProperty != null)
			{
				if (!dictionary.ContainsKey(lDCharacterProperty.Position))
				{
					dictionary.Add(lDCharacterProperty.Position, 1);
				}
				else
				{
					dictionary[lDCharacterProperty.Position]++;
				}
			}
		}
		foreach (int key in dictionary.Keys)
		{
			if (dictionary[key] > num)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Blocks only when the stage order can be neither joined, bought back nor rejoined, and then
	/// shows the minimum VIP grade that unlocks it with the points still needed.
	/// </summary>
	private bool CheckImmortalStart()
	{
		RowDataContainer.StageInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		if (!Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(dataSegment.StageOrder) && !Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(dataSegment.StageOrder) && !Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(dataSegment.StageOrder))
		{
			RowDataContainer.VIP.DataSegment minAbleVipData = TableManager.GetMinAbleVipData(11);
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Low_VIP_Action", new object[4]
			{
				Util.GetVipAbleButtonActionString(16),
				minAbleVipData.VIP_Grade_Name,
				minAbleVipData.VIP_Grade_Name,
				Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(minAbleVipData.Grade).ToString()
			});
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stores the weekly dungeon's extra entry count, VIP items and assets from the reply, then
	/// raises an event so open UI can refresh.
	/// </summary>
	private void TicketBuyCallBack(string data)
	{
		WELVAVEX.EFAncientGameTicketBuy.Ack ack = NJson.Decode<WELVAVEX.EFAncientGameTicketBuy.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(ack.dgIdx, ack.addCount);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		EventListener.TriggerEvent("UpdateEFAncientGameTicketBuy");
	}

	/// <summary>
	/// Stores each returned asset, including the bought skip tickets. The skip itself has to be
	/// started again.
	/// </summary>
	public void skipCallBack(string data)
	{
		WELVAVEX.EFSkipTicketBuy.Ack ack = NJson.Decode<WELVAVEX.EFSkipTicketBuy.Ack>(data);
		foreach (WELVAVEX.Asset asset in ack.assets)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(asset);
		}
	}

	/// <summary>
	/// Uses the current selection to find which tower stage to update, so the selection must not
	/// change between sending and the reply. Today's count for the stage is reset to 0 and its
	/// charge is set from the reply.
	/// </summary>
	private void towerSkipCallBack(string data)
	{
		WELVAVEX.EFTowerEnterBuy.Ack ack = NJson.Decode<WELVAVEX.EFTowerEnterBuy.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCharge(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, ack.charge);
		Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCount(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.assets);
		EventListener.TriggerEvent("UpdateEFTowerEnterBuy");
	}

	/// <summary>
	/// Sends skip starts with negative type codes (-1, -1001, -3001, -3101, -2001) after ticket and
	/// energy checks. Most pass a skip count of 1; -3001 leaves the count argument out. Spirit
	/// sanctum goes straight to StraightGameStart once a team exists, and immortal goes through
	/// CheckStart first.
	/// </summary>
	public void StartSkip(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		RowDataContainer.DungeonInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		// A type 1 stage whose jewel check fails matches none of the later branches, so nothing
		// happens.
		if (dataSegment.Type == 1 && Util.CheckJewelEnoughStash(true))
		{
			CheckSkipTicketWithEnergy(SelectStage, delegate
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(-1, SelectCharacterDataList, 1);
			});
		}
		else if (dataSegment.Type == 1001)
		{
			Dictionary<long, WELVAVEX.Tower> accTowerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
			int towerRemainJoinCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dataSegment.DungeonID, SelectStage.StageID);
			if (towerRemainJoinCount > 0)
			{
				CheckSkipTicketWithEnergy(SelectStage, delegate
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(-1001, SelectCharacterDataList, 1);
				});
			}
			else
			{
				// Same re-entry allowance calculation as in GameStart: the VIP TOH_Re_Enter
				// allowance minus today's charge for the stage.
				int num = ((!accTowerDic.ContainsKey(dataSegment.DungeonID) || !accTowerDic[dataSegment.DungeonID].stages.ContainsKey(SelectStage.StageID)) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter : (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - accTowerDic[dataSegment.DungeonID].stages[SelectStage.StageID].charge));
				if (num > 0)
				{
					int currency = TableManager.GetGoodsByCategory(20)[0].Currency;
					int num2 = 0;
					if (accTowerDic.ContainsKey(dataSegment.DungeonID) && accTowerDic[dataSegment.DungeonID].stages.ContainsKey(SelectStage.StageID))
					{
						num2 = accTowerDic[dataSegment.DungeonID].stages[SelectStage.StageID].charge;
					}
					// Same integer pricing as in GameStart: Price_Min plus Price_Min times the
					// truncated rate/10000 for charge + 1.
					int price = TableManager.GetGoodsByCategory(20)[0].Price_Min + TableManager.GetGoodsByCategory(20)[0].Price_Min * (TableManager.GetPriceRate(8, num2 + 1) / 10000);
					Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currency, price, null, delegate
					{
						if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
							{
								Util.GetCurrencyName(currency),
								Util.GetCurrencyName(currency)
							}, delegate
							{
								Util.ShowCurrencyShop(currency);
							});
						}
						else
						{
							WELVAVEX.EFTowerEnterBuy.Req req = new WELVAVEX.EFTowerEnterBuy.Req();
							req.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
							req.SetCallBack(towerSkipCallBack);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
						}
					});
				}
				else
				{
					Util.ShowCannotAbleVipButton(10, num);
				}
			}
		}
		else if (dataSegment.Type == 3001)
		{
			RowDataContainer.Goods.DataSegment dataSegment2 = TableManager.GetGoodsByCategory(37)[0];
			int currency2 = dataSegment2.Currency;
			int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(dataSegment2);
			int weeklyTotalEnterLeftCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dataSegment.DungeonID);
			int weeklyRejoinAbleCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dataSegment.DungeonID);
			if (weeklyTotalEnterLeftCount <= 0)
			{
				if (weeklyRejoinAbleCount > 0)
				{
					Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry", currency2, goodsPrice, new object[1]
					{
						weeklyRejoinAbleCount.ToString()
					}, delegate
					{
						WELVAVEX.EFAncientGameTicketBuy.Req req2 = new WELVAVEX.EFAncientGameTicketBuy.Req();
						req2.dgIdx = (int)dataSegment.DungeonID;
						req2.SetCallBack(TicketBuyCallBack);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);
					});
				}
				if (weeklyRejoinAbleCount <= 0)
				{
					Util.ShowCannotAbleVipButton(18, weeklyRejoinAbleCount);
				}
			}
			else
			{
				CheckSkipTicketWithEnergy(SelectStage, delegate
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(-3001, SelectCharacterDataList);
				});
			}
		}
		else if (dataSegment.Type == 3101)
		{
			CheckSkipTicketWithEnergy(SelectStage, delegate
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(-3101, SelectCharacterDataList, 1);
			});
		}
		else if (dataSegment.Type == 2001)
		{
			CheckSkipTicketWithEnergy(SelectStage, delegate
			{
				Singleton<GameManager>.instance.NetworkManager.GameStartReq(-2001, SelectCharacterDataList, 1);
			});
		}
		else if (dataSegment.Type == 4001)
		{
			if (SelectCharacterDataList.Count == 0)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Team_Not_Select");
			}
			else
			{
				StraightGameStart(SelectCharacterDataList);
			}
		}
		else if (dataSegment.Type == 1101)
		{
			CheckStart(delegate
			{
				StraightGameStart(SelectCharacterDataList);
			}, SelectCharacterDataList);
		}
	}

	/// <summary>
	/// A stage whose skip price type is 17 must have enough tickets (a purchase is offered
	/// otherwise). Then currency 8 must cover EnergySpend. Only when both pass does the callback
	/// run, once.
	/// </summary>
	private void CheckSkipTicketWithEnergy(RowDataContainer.StageInfo.DataSegment SelectStage, Action startCallback)
	{
		if (SelectStage.Skip_Price_Type == 17 && !IsSkipTicketCheck(SelectStage.Skip_Price_Count))
		{
			return;
		}
		if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, SelectStage.EnergySpend))
		{
			if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
				{
					Util.GetCurrencyName(8),
					Util.GetCurrencyName(8)
				}, delegate
				{
					Util.ShowCurrencyShop(8);
				});
			}
		}
		else if (startCallback != null)
		{
			startCallback();
			startCallback = null;
		}
	}

	/// <summary>
	/// Returns true only when currency 17 covers ticketCount. Otherwise it returns false whether it
	/// shows the VIP prompt or a purchase offer, so the caller has to be started again after
	/// buying. For example, needing 5 tickets while holding 2 offers 3 tickets at 3 times Price_Min
	/// of goods category 21.
	/// </summary>
	private bool IsSkipTicketCheck(int ticketCount)
	{
		bool result;
		if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(17, ticketCount))
		{
			int ticketBuyCount = ticketCount - Singleton<GameManager>.instance.NetdataManager.GetCurrency(17);
			// A true result from ShowCannotAbleVipButton(12) blocks the purchase offer.
			if (Util.ShowCannotAbleVipButton(12))
			{
				result = false;
			}
			else
			{
				int currency = TableManager.GetGoodsByCategory(21)[0].Currency;
				int price = TableManager.GetGoodsByCategory(21)[0].Price_Min * ticketBuyCount;
				Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Skip_Ticket", currency, price, new object[1]
				{
					ticketBuyCount.ToString()
				}, delegate
				{
					if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price))
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[1]
						{
							Util.GetCurrencyName(currency)
						}, delegate
						{
							Util.ShowCurrencyShop(currency);
						});
					}
					else
					{
						WELVAVEX.EFSkipTicketBuy.Req req = new WELVAVEX.EFSkipTicketBuy.Req();
						req.count = ticketBuyCount;
						req.SetCallBack(skipCallBack);
						Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
					}
				});
				result = false;
			}
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Multi-skip needs the VIP check for 11 to pass. The run count is the SKIP_TICKET_COUNT
	/// parameter for normal stages and the remaining tower joins otherwise. Tickets for that many
	/// runs are checked, then energy from time-gen asset 8 against EnergySpend times the count; for
	/// example, EnergySpend 6 over 10 runs needs 60. Only then is the skip start sent.
	/// </summary>
	public void StartMultiSkip(List<WELVAVEX.Character> SelectCharacterDataList)
	{
		RowDataContainer.DungeonInfo.DataSegment dataSegment = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		if (!Util.ShowCannotAbleVipButton(11))
		{
			int num = 0;
			if (dataSegment.Type == 1)
			{
				num = (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value;
			}
			else
			{
				RowDataContainer.StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				num = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dataSegment.DungeonID, stageData.StageID);
			}
			if (!IsSkipTicketCheck(num))
			{
				return;
			}
			if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(8) < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend * num)
			{
				if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Energy", delegate
					{
						Util.ShowCurrencyShop(8);
					});
				}
			}
			else if (dataSegment.Type == 1 && Util.CheckJewelEnoughStash(true))
			{
				RowDataContainer.StageInfo.DataSegment stageData2 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				int energySpend = stageData2.EnergySpend;
				int value = energySpend * num;
				if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, value))
				{
					if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[1]
						{
							Util.GetCurrencyName(8)
						}, delegate
						{
							Util.ShowCurrencyShop(8);
						});
					}
				}
				else
				{
					Singleton<GameManager>.instance.NetworkManager.GameStartReq(-1, SelectCharacterDataList, (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value);
				}
			}
			else if (dataSegment.Type == 1001)
			{
				Dictionary<long, WELVAVEX.Tower> accTowerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
				RowDataContainer.StageInfo.DataSegment stageData3 = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
				// The tower count is read again. With joins left it sends a -1001 start for
				// exactly that many runs; with none it falls back to the re-entry purchase flow.
				num = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dataSegment.DungeonID, stageData3.StageID);
				if (num > 0)
				{
					int energySpend2 = stageData3.EnergySpend;
					int value2 = energySpend2 * num;
					if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(8, value2))
					{
						if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[1]
							{
								Util.GetCurrencyName(8)
							}, delegate
							{
								Util.ShowCurrencyShop(8);
							});
						}
					}
					else
					{
						Singleton<GameManager>.instance.NetworkManager.GameStartReq(-1001, SelectCharacterDataList, num);
					}
				}
				else
				{
					int num2 = ((!accTowerDic.ContainsKey(dataSegment.DungeonID) || !accTowerDic[dataSegment.DungeonID].stages.ContainsKey(stageData3.StageID)) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter : (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - accTowerDic[dataSegment.DungeonID].stages[stageData3.StageID].charge));
					if (num2 > 0)
					{
						int currency = TableManager.GetGoodsByCategory(20)[0].Currency;
						int num3 = 0;
						if (accTowerDic.ContainsKey(dataSegment.DungeonID) && accTowerDic[dataSegment.DungeonID].stages.ContainsKey(stageData3.StageID))
						{
							num3 = accTowerDic[dataSegment.DungeonID].stages[stageData3.StageID].charge;
						}
						int price = TableManager.GetGoodsByCategory(20)[0].Price_Min + TableManager.GetGoodsByCategory(20)[0].Price_Min * (TableManager.GetPriceRate(8, num3 + 1) / 10000);
						Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currency, price, null, delegate
						{
							if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price))
							{
								Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
								{
									Util.GetCurrencyName(currency),
									Util.GetCurrencyName(currency)
								}, delegate
								{
									Util.ShowCurrencyShop(currency);
								});
							}
							else
							{
								WELVAVEX.EFTowerEnterBuy.Req req = new WELVAVEX.EFTowerEnterBuy.Req();
								req.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
								req.SetCallBack(towerSkipCallBack);
								Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
							}
						});
					}
					else
					{
						Util.ShowCannotAbleVipButton(10, num2);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores one battle event in the short-named record fields: gid, target, type, skill, value,
	/// play time and target stat.
	/// </summary>
	public void AddBattleRecord(int gid, int target, int targetStat, int typeID, long skill, long value, int playTime)
	{
		WELVAVEX.BattleRecord battleRecord = new WELVAVEX.BattleRecord();
		battleRecord._g = gid;
		battleRecord._t = target;
		battleRecord._p = typeID;
		battleRecord._s = skill;
		battleRecord._v = value;
		battleRecord._m = playTime;
		battleRecord._i = targetStat;
		gameData.battleRecordList.Add(battleRecord);
	}

	public WELVAVEX.BattleRecord[] GetBattleRecordArray()
	{
		return gameData.battleRecordList.ToArray();
	}

	public void ClearBattleRecord()
	{
		gameData.battleRecordList.Clear();
		UsingGids.Clear();
	}

	/// <summary>
	/// Gives summons gids 100, 101, 102 and so on, in call order, until ClearBattleRecord resets
	/// the counter.
	/// </summary>
	public int GetSummonGid()
	{
		int num;
		UsingGids.Add(num = 100 + UsingGids.Count);
		return num;
	}

	public void SetReplayEventSet(ReplayLinkEventSet kReplayData)
	{
		gameData.kReplayEvents = kReplayData;
	}

	public ReplayLinkEventSet GetReplayEventSet()
	{
		return gameData.kReplayEvents;
	}

	/// <summary>
	/// Setting Style_None also drops the stored replay events.
	/// </summary>
	public void SetReplayFuncStyle(GameBase.ReplayFuncStyle enFuncStyle)
	{
		gameData.enReplayFuncStyle = enFuncStyle;
		if (enFuncStyle == GameBase.ReplayFuncStyle.Style_None)
		{
			SetReplayEventSet(null);
		}
	}

	public GameBase.ReplayFuncStyle GetReplayFuncStyle()
	{
		return gameData.enReplayFuncStyle;
	}

	public void SetFriendBossList(WELVAVEX.EFFriendBossList.Ack ack)
	{
		gameData.friendBossListAck = ack;
	}

	public WELVAVEX.EFFriendBossList.Ack GetFriendBossList()
	{
		return gameData.friendBossListAck;
	}

	/// <summary>
	/// True when the cached friend boss list has a boss this account has not joined (joins are
	/// keyed by the UID as a string) that is still enterable by its ttl. False when no list is
	/// cached.
	/// </summary>
	public bool IsFriendBossNewLabel()
	{
		if (Singleton<GameManager>.instance.GamedataManager.GetFriendBossList() == null)
		{
			return false;
		}
		foreach (WELVAVEX.EFFriendBossList.Boss i in Singleton<GameManager>.instance.GamedataManager.GetFriendBossList().iList)
		{
			if (!i.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()) && FriendBossMainPanel.IsEnterFriendBossDungeon(i.ttl))
			{
				return true;
			}
		}
		return false;
	}
}
