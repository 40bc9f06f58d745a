/*
 * Drives the client's game-server traffic for dungeon runs, shop purchases, in-app payments,
 * friends, clan dungeons, the weekly gacha and daily reset refreshes. Each request is built from
 * state held in the shared GamedataManager and NetdataManager singletons, sent through the
 * inherited Send, and answered by a callback that decodes the JSON reply and writes it back into
 * those managers and the UI. A run flows GameStartReq → ProcessBaseGameStartReq →
 * ReceiveGameStart, which either shows a skip result in the lobby or reserves and loads the
 * "GameLoading" scene, and later GameEndReq → ProcessBaseGameEndReq or ProcessPvPGameEndReq →
 * ReceiveGameEnd. The callbacks learn which reply type to decode only from the dungeon mode stored
 * at start, so that mode and the last selected dungeon/stage must not change while a request is in
 * flight. The game end state set at start gates GameEndReq so that a run sends one end request.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using WELVAVEX;
using RowDataContainer;
using Com.LuisPedroFonseca.ProCamera2D;

using Welmeza.Billing;
/// <summary>
/// Every request in this class goes to HTTPServerType.ServerType_Game; replies come back as JSON
/// strings to the method passed to SetCallBack and are decoded with NJson.Decode into the Ack type
/// that matches the request.
/// </summary>
public class LDNetworkManager : NetworkManager
{
	/// <summary>
	/// Both shortcuts resolve the GameManager singleton on each access, so they return the same
	/// objects as the Singleton&lt;GameManager&gt;.instance.GamedataManager and NetdataManager
	/// calls used throughout the class.
	/// </summary>
	GameDataManager GamedataManager { get { return Singleton<GameManager>.instance.GamedataManager; } }
	NetDataManager NetdataManager { get { return Singleton<GameManager>.instance.NetdataManager; } }
	/// <summary>
	/// Held by ImmortalLinkStart until ImmortalLinkRecieve runs it once and clears it; a second
	/// ImmortalLinkStart before the reply replaces the first callback.
	/// </summary>
	private System.Action<bool> LinkDataRecieve;
	/// <summary>
	/// Stage order remembered by ImmortalRetryBuy so that RecieveRetryBuy, which only gets the
	/// reply string, knows which immortal entry to update.
	/// </summary>
	private int ImmortalStageOrder;
    /// <summary>
    /// Optional callback from ImmortalRetryBuy, run once by RecieveRetryBuy after the retry state
    /// is stored and then cleared.
    /// </summary>
    private System.Action RecieveRetryBuyEndCallback;
	/// <summary>
	/// Cleared when TowerJoinDateUpdate sends the tower refresh and set again in
	/// TowerJoinDateUpdateCallback, so only one tower refresh is in flight; CheckResetDate also
	/// shows its refresh prompt only while this is true.
	/// </summary>
	private bool bReceiveData = true;
	/// <summary>
	/// Same gate as bReceiveData but for the hero dungeon refresh, reopened in
	/// STDungeonInfoCallback.
	/// </summary>
	private bool bReceiveSTDungeonData = true;

	#region GameStart
	/// <summary>
	/// dungeonMode is one of the PopupModeDefine values tested below. ReqParams is read only for
	/// NORMAL_SKIP and TOWER_SKIP, where element 0 is the boxed int skip count, and for
	/// IMMORTAL_TEMPLE, where element 0 is the boxed int immortal index; any other boxed type fails
	/// the (int) cast.
	/// </summary>
	public void GameStartReq(int dungeonMode, List<WELVAVEX.Character> selectCharList, params object[] ReqParams)
	{
		// The mode is stored first because ReceiveGameStart and GameEndReq read it back from
		// GamedataManager to choose the packet and reply types.
		GamedataManager.SetDungeonMode(dungeonMode);
		// Resetting to STATE_NONE lets the end guard in GameEndReq accept exactly one end request
		// for this new run.
		NetdataManager.SetGameEndState(Define.GAME_END_STATE.STATE_NONE);
		
		// 해당 던전으로 들어간다
		StageInfo.DataSegment stageData = GamedataManager.GetLastSelectDungeonStageData().StageData;

		// Each listed mode maps to exactly one request type; the per-mode branches after
		// ProcessBaseGameStartReq cast the packet back to that type, so callers must pass one of
		// these modes.
		GameStart.Req baseLDPacket = null;

		if( dungeonMode == PopupModeDefine.NORMAL_STAGE_V2 )
			baseLDPacket = new EFDungeonGameStart.Req();

		if( dungeonMode == PopupModeDefine.TOWER_STAGE )
			baseLDPacket = new EFTowerGameStart.Req();

		if( dungeonMode == PopupModeDefine.NORMAL_SKIP )
			baseLDPacket = new EFDungeonGameSkip.Req();

		if( dungeonMode == PopupModeDefine.TOWER_SKIP)
			baseLDPacket = new EFTowerGameSkip.Req();

		if( dungeonMode == PopupModeDefine.IMMORTAL_TEMPLE )
			baseLDPacket = new EFImmortalGameStart.Req();

		if( dungeonMode == PopupModeDefine.CLAN_DUNGEON )
			baseLDPacket = new EFClanDungeonStart.Req();

		if (dungeonMode == PopupModeDefine.CLAN_DUNGEON_SKIP)
			baseLDPacket = new EFClanDungeonSkip.Req();

		if (dungeonMode == PopupModeDefine.PVP)
			baseLDPacket = new EFPvPGameStart.Req();

		if (dungeonMode == PopupModeDefine.SANCTUM )
			baseLDPacket = new EFSanctumStart.Req();

		if (dungeonMode == PopupModeDefine.WEEKLY_DUNGEON)
			baseLDPacket = new EFAncientGameStart.Req();

		if (dungeonMode == PopupModeDefine.WEEKLY_DUNGEON_SKIP)
			baseLDPacket = new EFAncientGameSkip.Req();

		if (dungeonMode == PopupModeDefine.FRIEND_BOSS)
			baseLDPacket = new EFFriendBossStart.Req();

		if (dungeonMode == PopupModeDefine.HEROES_BATTLE)
			baseLDPacket = new EFSTDungeonGameStart.Req();

		if (dungeonMode == PopupModeDefine.HEROES_BATTLE_SKIP)
			baseLDPacket = new EFSTDungeonGameSkip.Req();

		if (dungeonMode == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA)
			baseLDPacket = new EFMultiPvPGameStart.Req();

		// Common fields (stage, team slots, loading type, reply callback) are filled first; the
		// branches below only add mode-specific fields to the same packet, which is sent last.
		ProcessBaseGameStartReq(baseLDPacket, selectCharList);

		if( dungeonMode == PopupModeDefine.NORMAL_STAGE_V2 )
		{
			// The normal stage ID is recorded as last entered when the request is built, and
			// playCount carries the stored auto-play count.
			GamedataManager.SetLastEnterNormalStageID(stageData.StageID.ToString());
			((EFDungeonGameStart.Req)baseLDPacket).playCount = GamedataManager.GetAutoPlayCount();
		}

		else if( dungeonMode == PopupModeDefine.TOWER_STAGE )
			GamedataManager.SetLastEnterTowerStageID(stageData.DungeonID.ToString(), stageData.StageID.ToString());

		else if( dungeonMode == PopupModeDefine.NORMAL_SKIP )
		{
			GamedataManager.SetLastEnterNormalStageID(stageData.StageID.ToString());
			(baseLDPacket as EFDungeonGameSkip.Req).count = (int)ReqParams[0];
		}

		else if( dungeonMode == PopupModeDefine.TOWER_SKIP)
			(baseLDPacket as EFTowerGameSkip.Req).count = (int)ReqParams[0];

		else if( dungeonMode == PopupModeDefine.IMMORTAL_TEMPLE )
		{
			(baseLDPacket as EFImmortalGameStart.Req).startIdx = (int)ReqParams[0];

			// Resume is requested when the stored entry joined on or after the last reset date and
			// is still WAIT_TIMEOUT or PLAYING; otherwise retry is requested if NetdataManager
			// allows a rejoin for the entry's attribute; a missing entry sends neither flag.
			// Example: joinDate after the reset date with state PLAYING gives resume = 1 and retry
			// stays 0.
			Account.Immortal imInfo = NetdataManager.GetImmortalInfo((int)ReqParams[0]);

			//이어하기
			if( imInfo != null && NetdataManager.GetResetDate() <= imInfo.joinDate && (imInfo.state == (int)Define.Act.State.WAIT_TIMEOUT || imInfo.state == (int)Define.Act.State.PLAYING ))
				(baseLDPacket as EFImmortalGameStart.Req).resume = 1;
			else if( imInfo != null && NetdataManager.IsReJoinAbleImmortal(imInfo.attribute) )
				(baseLDPacket as EFImmortalGameStart.Req).retry = 1;
		}

		else if( dungeonMode == PopupModeDefine.CLAN_DUNGEON )
			(baseLDPacket as EFClanDungeonStart.Req).clanGid = NetdataManager.GetJoinClan().gid;

		else if (dungeonMode == PopupModeDefine.CLAN_DUNGEON_SKIP)
			(baseLDPacket as EFClanDungeonSkip.Req).clanGid = NetdataManager.GetJoinClan().gid;

		else if( dungeonMode == PopupModeDefine.PVP )
		{
			// When the timed PVP ticket count is 0 the request carries currency 2 instead of the
			// ticket asset ID. Example: 0 tickets gives currency 2; 1 or more gives
			// (int)Define.Asset.PVP_TICKET.
			if(NetdataManager.GetTimeGetAssetCount(Define.Asset.PVP_TICKET) == 0)
				(baseLDPacket as EFPvPGameStart.Req).currency = 2;
			else
				(baseLDPacket as EFPvPGameStart.Req).currency = (int)Define.Asset.PVP_TICKET;

			(baseLDPacket as EFPvPGameStart.Req).opponent = PVPReadyPanel.selectPVPMember.uid;
		}

		else if( dungeonMode == PopupModeDefine.SANCTUM )
			(baseLDPacket as EFSanctumStart.Req).opUid = GamedataManager.GetSpiritSanctumLickAck().opponent.uid;
		
		else if(dungeonMode == PopupModeDefine.WEEKLY_DUNGEON)
		{
			// ticket = 1 is sent only when the selected weekly dungeon still has an added entry
			// count above 0; otherwise the field keeps its default.
			if(NetdataManager.GetWeeklyDungeonAddCount(GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID) > 0)
				(baseLDPacket as EFAncientGameStart.Req).ticket = 1;
		}
		else if(dungeonMode == PopupModeDefine.WEEKLY_DUNGEON_SKIP)
		{
			// Same add-count test as the weekly start branch, applied to the skip request.
			if(NetdataManager.GetWeeklyDungeonAddCount(GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID) > 0)
				(baseLDPacket as EFAncientGameSkip.Req).ticket = 1;
		}
		else if( dungeonMode == PopupModeDefine.FRIEND_BOSS )
		{
			// With no selected boss the uid and retry fields keep their defaults.
			WELVAVEX.EFFriendBossList.Boss boss = NetdataManager.GetSelectedFriendDungeonData();
			// retry is 1 when this account's UID, as a string key, is already in the boss's joins
			// dictionary, otherwise 0.
			if(boss != null)
			{
				(baseLDPacket as EFFriendBossStart.Req).uid = boss.owner.uid;
				(baseLDPacket as EFFriendBossStart.Req).retry = boss.joins.ContainsKey(NetdataManager.GetAccountUID().ToString()) ? 1 : 0;
			}
		}
		else if( dungeonMode == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA )
		{
			// Same currency rule as PVP but tested against the multi-arena ticket asset: 0 tickets
			// sends currency 2.
			if(NetdataManager.GetTimeGetAssetCount(Define.Asset.M_PVP_TICKET) == 0)
				(baseLDPacket as EFMultiPvPGameStart.Req).currency = 2;
			else
				(baseLDPacket as EFMultiPvPGameStart.Req).currency = (int)Define.Asset.M_PVP_TICKET;

			(baseLDPacket as EFMultiPvPGameStart.Req).opponent = MultiPVPReadyPanel.selectPVPMember.uid;

			// The single team filled by ProcessBaseGameStartReq is dropped; the multi-arena
			// request carries its three rosters in the teams dictionary instead.
			baseLDPacket.team = null;
			// Builds teams keyed "1", "2" and "3". Each roster is read from saved player-pref data
			// under the dungeon ID string followed by the team number, e.g. dungeon ID 501 and i =
			// 1 give the key "5012".
			for(int i = 0; i < 3; ++i)
			{
				WELVAVEX.GameStart.Req.Team team = new WELVAVEX.GameStart.Req.Team();

				GameDataManager gm = GamedataManager;
				string[] strCharArray = gm.GetSaveCharacterListPlayerPrefData(GamedataManager.GetSelectDungeonData(dungeonMode).DungeonID.ToString() + (i+1).ToString());

				// Saved entries are character group numbers as strings; int.Parse throws on a
				// non-numeric entry.
				foreach (string strChar in strCharArray )		//list for charDATAList
				{
					// Characters the account no longer holds come back null and are skipped, so a
					// team can carry fewer slots than were saved.
					WELVAVEX.Character cchar = NetdataManager.GetCharacter(int.Parse(strChar));

					if (cchar != null)
					{
						WELVAVEX.GameStart.Req.Team.Character slot = new WELVAVEX.GameStart.Req.Team.Character();
						// Slots are built the same way as in ProcessBaseGameStartReq: group and
						// grade come from the evolution property, not the raw character, and the
						// stats come from Util.GetCharacterVerifyStat over stat info generated at
						// level argument 0.
						LDCharacterProperty property = new LDCharacterProperty(cchar.charGrp, cchar.grade, cchar.costume.id);
						slot.charGrp = property.Evolution_Group_Index;
						slot.grade = property.Evolution_Grade;
						slot.costume = cchar.costume;
						
						LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, cchar, 0 );
						slot.stats.AddRange(Util.GetCharacterVerifyStat(cchar, property, statInfo));
						team.slots.Add(slot);
					}
				}
				(baseLDPacket as EFMultiPvPGameStart.Req).teams.Add((i+1).ToString(), team);
			}
		}

		// Sending is the last step, after every mode-specific field is set; the reply goes to
		// ReceiveGameStart through the callback set in ProcessBaseGameStartReq.
		Send(HTTPServerType.ServerType_Game, baseLDPacket, true);
	}

	/// <summary>
	/// Fills the fields every start request shares and saves the chosen roster; it reads the last
	/// selected dungeon/stage at call time, so the selection must already be set.
	/// </summary>
	private void ProcessBaseGameStartReq(GameStart.Req req, List<WELVAVEX.Character> selectCharList)
	{
		DungeonInfo.DataSegment dungeonData = GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		StageInfo.DataSegment stageData = GamedataManager.GetLastSelectDungeonStageData().StageData;

		// The first-clear reward is set up for the stage being entered before the request goes
		// out.
		GamedataManager.SetFirstClearStageReward(stageData.StageID);
		req.stageIdx = stageData.StageID;

		// Collects raw charGrp values, in list order, to save as the selected team; the packet
		// slots use the evolution group instead.
		List<int> gidArray = new List<int>();

		// A null list sends an empty team and saves no selection, leaving the previously saved
		// roster in place.
		if( selectCharList != null )
		{
			foreach( WELVAVEX.Character cchar in selectCharList )
			{
				WELVAVEX.GameStart.Req.Team.Character slot = new WELVAVEX.GameStart.Req.Team.Character();
				LDCharacterProperty property = new LDCharacterProperty(cchar.charGrp, cchar.grade, cchar.costume.id);
				
				slot.charGrp = property.Evolution_Group_Index;
				slot.grade = property.Evolution_Grade;
				slot.costume = cchar.costume;
				
				gidArray.Add(cchar.charGrp);
				
				LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, cchar, 0 );
				slot.stats.AddRange(Util.GetCharacterVerifyStat(cchar, property, statInfo));
				req.team.slots.Add(slot);
			}
		}
		if( selectCharList != null)
		{
			// Immortal temple, friend boss and clan dungeon save the roster under the stage ID, so
			// each stage keeps its own team; every other type saves it under the dungeon ID,
			// shared by all stages of that dungeon.
			switch(dungeonData.Type)
			{
			case Define.PopupModeDefine.IMMORTAL_TEMPLE:
			case Define.PopupModeDefine.FRIEND_BOSS:
			case Define.PopupModeDefine.CLAN_DUNGEON:
				GamedataManager.SetSelectCharacterList(gidArray.ToArray(), stageData.StageID.ToString());
				break;
				
			default:
				GamedataManager.SetSelectCharacterList(gidArray.ToArray(), dungeonData.DungeonID.ToString());
				break;
			}
		}

		// TYPE_GAME loading is shown while the start request is in flight.
		req.SetLoading(Define.Loading.TYPE_GAME);

		// ReceiveGameStart handles the reply for every mode and tells them apart by the mode
		// stored in GameStartReq.
		req.SetCallBack(new Action<string>(ReceiveGameStart));
	}

	/// <summary>
	/// Works in three phases: when still in the lobby it trims the UI page stack per mode so that
	/// back navigation after the run lands on the right panel; it decodes the mode's Ack and
	/// applies it; then skip modes show their result and return, while played modes reserve the
	/// loading state and load the "GameLoading" scene.
	/// </summary>
	private void ReceiveGameStart(string data)
	{
		int dungeonModeIdx = GamedataManager.GetDungeonMode();
		StageInfo.DataSegment stageData = GamedataManager.GetLastSelectDungeonStageData().StageData;

		// Auto skills default to on; the normal and tower branches below switch them off when auto
		// battle is not allowed.
		GamedataManager.SetUseSkillAuto(true);
		// The page stack is trimmed only when the reply arrives while the app is in the lobby
		// state.
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY)
		{
			switch (dungeonModeIdx)
			{
				// These skip modes keep the player on the current panel, so the stack is left as
				// it is.
				case PopupModeDefine.HEROES_BATTLE_SKIP:
				case PopupModeDefine.WEEKLY_DUNGEON_SKIP:
				case PopupModeDefine.CLAN_DUNGEON_SKIP:
				case PopupModeDefine.TOWER_SKIP:
					{
						break;
					}
				case PopupModeDefine.PVP:
				case PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA:
				{
					// More than three pages: the top three are dropped. Three or fewer: the stack
					// is reset to just the main panel. Example: 5 pages leave 2; 3 pages become
					// [MAIN_PANEL].
					if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
					}
					else
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();
						BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.MAIN_PANEL, null);
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(uiParam);
					}
					break;
				}
				case PopupModeDefine.IMMORTAL_TEMPLE:
				{
					// Uses the same resume test as GameStartReq, keyed by the stage order: a
					// resumed entry drops one page, a fresh or retried entry drops two.
					Account.Immortal imInfo = NetdataManager.GetImmortalInfo(stageData.StageOrder);

					//이어하기
					if (imInfo != null && NetdataManager.GetResetDate() <= imInfo.joinDate && (imInfo.state == (int)Define.Act.State.WAIT_TIMEOUT || imInfo.state == (int)Define.Act.State.PLAYING))
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
					}
					else
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
					}
					break;
				}
				case PopupModeDefine.SANCTUM:
					// Same rule as PVP: drop three pages when more than three exist, otherwise
					// reset to the main panel.
					if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
					}
					else
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();
						BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.MAIN_PANEL, null);
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(uiParam);
					}
					break;
				case PopupModeDefine.NORMAL_SKIP: 
				{
					// After a normal skip the stage map panel is removed from the stack only when
					// game data holds material data with a non-zero item ID.
					if (Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
					{
						Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.STAGE_MAP_PANEL);
					}
					break;
				}
                default:
				{
					// More than two pages: drop one if the stage-map-enter panel exists, else drop
					// two. Two or fewer: reset to the main panel. Example: 4 pages with no enter
					// panel leave 2.
					if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 2)
					{
						if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null )
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
						else
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
					}
					else
					{
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();
						BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.MAIN_PANEL, null);
						Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(uiParam);
					}
					break;
				}
			}
		}

		GameStart.Ack gameStartAck = null;
		// The index-based random is cleared before decoding; handlers that read ack.random set it
		// again, so modes whose handler does not set it start with null.
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(null);
		if( dungeonModeIdx == PopupModeDefine.NORMAL_STAGE_V2 )
		{
			gameStartAck = NJson.Decode<EFDungeonGameStart.Ack>(data);

			// Uses the single-stage overload keyed by dungeon ID and stage order; a null result
			// counts as not yet at max stars.
			Dungeon.Stage stage = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder );
			// Auto is switched off when content 1003 is not usable, or when the VIP data has
			// Auto_Battle 0 and the stage is missing or below MaxStarCount stars. Example:
			// Auto_Battle 0 and 2 stars under a max of 3 turn auto off; a stage already at max
			// stars keeps it on.
			if( ContentOpenManager.IsUseableContennt(1003, false) == false ||
				// AUTO OPEN 부족시 자동해제
				( Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0 && ( stage == null || stage.stars < Define.MaxStarCount )))
				Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);
		}
		else if( dungeonModeIdx == PopupModeDefine.TOWER_STAGE )
		{
			gameStartAck = NJson.Decode<EFTowerGameStart.Ack>(data);

			// Same auto rule as normal stages, but the tower stage is looked up by stage ID
			// instead of stage order.
			Tower.Stage stageInfo = Singleton<GameManager>.instance.NetdataManager.GetTowerStageByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID );
			if( ContentOpenManager.IsUseableContennt(1003, false) == false || // AUTO OPEN 부족시 자동해제 
			   (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0 && (stageInfo == null || stageInfo.stars < Define.MaxStarCount)))
				Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);
		}
		else if( dungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON )
		{
			gameStartAck = NJson.Decode<EFAncientGameStart.Ack>(data);

			// The weekly dungeon's reset date comes from this Ack; stamina is set here and again
			// by ProcessBaseGameStartAck further down.
			long dungeonID = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID;
			Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonResetDate(dungeonID, (gameStartAck as EFAncientGameStart.Ack).resetDate);

			Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, gameStartAck.energy);
		}
		else if( dungeonModeIdx == PopupModeDefine.NORMAL_SKIP )
			gameStartAck = NJson.Decode<EFDungeonGameSkip.Ack>(data);

		else if( dungeonModeIdx == PopupModeDefine.TOWER_SKIP)
			gameStartAck = NJson.Decode<EFTowerGameSkip.Ack>(data);

		else if (dungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON_SKIP)
			gameStartAck = NJson.Decode<EFAncientGameSkip.Ack>(data);

		else if (dungeonModeIdx == PopupModeDefine.HEROES_BATTLE_SKIP)
			gameStartAck = NJson.Decode<EFSTDungeonGameSkip.Ack>(data);

		else if( dungeonModeIdx == PopupModeDefine.CLAN_DUNGEON_SKIP)
			gameStartAck = NJson.Decode<EFClanDungeonSkip.Ack>(data);

		else if( dungeonModeIdx == PopupModeDefine.CLAN_DUNGEON )
		{
			// The clan boss index, gid, health and buffs are stored before the base processing,
			// and GameEndReq later reads that health to decide the dead flag.
			EFClanDungeonStart.Ack ack = NJson.Decode<EFClanDungeonStart.Ack>(data);
			GamedataManager.SetClanMonsterData(ack.boss.idx, ack.boss.gid, ack.boss.health, ack.buffs );		//몬스터 데이터 세팅
			
			// The clan overload of ProcessBaseGameStartAck sets only the game key, join count and
			// ready state; gameStartAck stays null here, so the shared block below is skipped and
			// the run goes to loading.
			if (ProcessBaseGameStartAck(ack) == false)
				return;
			
			// Adds one entry per selected character, holding only charGrp, to the clan end info
			// list that GameEndReq sends as clanEndReq.characters; the list is appended to, not
			// cleared.
			foreach(Character cchar in GamedataManager.GetSelectLDCharacterDATAList() )
			{
				EFClanDungeonEnd.Req.Character characterInfo = new EFClanDungeonEnd.Req.Character();
				
				characterInfo.charGrp = cchar.charGrp;
				
				Singleton<GameManager>.instance.GamedataManager.GetClanEndInfo().characters.Add(characterInfo);
			}
		}

		else if( dungeonModeIdx == PopupModeDefine.IMMORTAL_TEMPLE )
		{
			EFImmortalGameStart.Ack ack = NJson.Decode<EFImmortalGameStart.Ack>(data);
			// Each mode handler returns false to abort before the scene load; these modes leave
			// gameStartAck null and go straight to the loading reserve.
			if (ProcessImmortalGameStartAck(ack) == false)
				return;
		}
		else if( dungeonModeIdx == PopupModeDefine.PVP )
		{
			EFPvPGameStart.Ack ack = NJson.Decode<EFPvPGameStart.Ack>(data);
			if (ProcessPVPGameStartAck(ack) == false)
				return;
		}
		else if (dungeonModeIdx == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA)
		{
			EFMultiPvPGameStart.Ack ack = NJson.Decode<EFMultiPvPGameStart.Ack>(data);
			if (ProcessMultiPVPGameStartAck(ack) == false)
				return;
		}
		else if( dungeonModeIdx == PopupModeDefine.SANCTUM )
		{
			EFSanctumStart.Ack ack = NJson.Decode<EFSanctumStart.Ack>(data);
			if (SanctumGameStartAck(ack) == false)
				return;
		}
		else if( dungeonModeIdx == PopupModeDefine.FRIEND_BOSS )
		{
			EFFriendBossStart.Ack ack = NJson.Decode<EFFriendBossStart.Ack>(data);
			if (ProcessFriendBossGameStartAck(ack) == false)
				return;
		}
		else if( dungeonModeIdx == PopupModeDefine.HEROES_BATTLE )
		{
			EFSTDungeonGameStart.Ack ack = NJson.Decode<EFSTDungeonGameStart.Ack>(data);
			if (ProcessHeroesBattleGameStartAck(ack) == false)
				return;
		}

		// Only modes decoded into gameStartAck (normal, tower, weekly and the five skip types) run
		// the shared base processing and the skip-result handling.
		if( gameStartAck != null )
		{
			ProcessBaseGameStartAck(gameStartAck);

			if( dungeonModeIdx == PopupModeDefine.NORMAL_SKIP ) 
			{
				// The previous exp and level are captured before ProcessBaseGameSkipAck overwrites
				// them, so the result panel gets both before and after values; swapping these two
				// calls would lose the old values.
				var bout = (gameStartAck as EFDungeonGameSkip.Ack);

				List<WELVAVEX.GameEnd.Ack.Character> prevCharList = GetPrevCharExpDataList(bout.characters);
				ProcessBaseGameSkipAck(bout);

				// Rewards are registered here only when game data holds no material data;
				// ProcessBaseGameSkipAck has already registered each reward once.
				if (bout.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
				for (int i = 0; i < bout.rewards.Count; i++)
					Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(bout.rewards[i],0,0,0,0);

				// A single reward entry uses the one-result panel; any other count uses the
				// multi-result panel.
				if (bout.rewards.Count == 1)
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_ONE_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, uiParam);
				}
				else
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_PANEL, uiParam);
				}
				// Skip modes return before the scene load, so the player stays in the lobby.
				EventListener.TriggerEvent("SetEnterLabel");
				return;
			}
			else if( dungeonModeIdx == PopupModeDefine.TOWER_SKIP )
			{
				var bout = (gameStartAck as EFTowerGameSkip.Ack);

				List<WELVAVEX.GameEnd.Ack.Character> prevCharList = GetPrevCharExpDataList(bout.characters);
				ProcessBaseGameSkipAck(bout);

				// Unlike the normal skip, the tower skip registers rewards without checking
				// material data.
				if (bout.rewards != null)
				for (int i = 0; i < bout.rewards.Count; i++)
					Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(bout.rewards[i],0,0,0,0);

				if (bout.rewards.Count == 1)
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_ONE_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, uiParam);
				}
				else
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_PANEL, uiParam);
				}
				
				// The tower record keeps its current clearIdx, takes the new count and charge from
				// the Ack, and sets stars to MaxStarCount.
				Singleton<GameManager>.instance.NetdataManager.SetTowerByClearIdx_Count_Charge(stageData.DungeonID, Singleton<GameManager>.instance.NetdataManager.GetTowerByDungeonID(stageData.DungeonID).clearIdx, bout.count, bout.charge, Define.MaxStarCount );

				EventListener.TriggerEvent("UpdateTowerInfoGroup");
				EventListener.TriggerEvent("SetEnterLabel");
				return;
			}
			else if( dungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON_SKIP)
			{
				var bout = (gameStartAck as EFAncientGameSkip.Ack);

				List<WELVAVEX.GameEnd.Ack.Character> prevCharList = GetPrevCharExpDataList(bout.characters);
				ProcessBaseGameSkipAck(bout);

				// Same material-data rule as the normal skip.
				if (bout.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
				for (int i = 0; i < bout.rewards.Count; i++)
					Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(bout.rewards[i],0,0,0,0);

				// The weekly skip opens a result panel only when exactly one reward entry came
				// back.
				if (bout.rewards.Count == 1)
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_ONE_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, uiParam);
				}
				
				////주간 던전
				Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonJoinCount(stageData.DungeonID, (bout as EFAncientGameSkip.Ack).joinCount);
				// The add count written here is what GameStartReq later tests to decide the ticket
				// flag.
				Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(stageData.DungeonID, (bout as EFAncientGameSkip.Ack).addCount);
				EventListener.TriggerEvent("UpdateTowerInfoGroup");
				EventListener.TriggerEvent("SetEnterLabel");
				return;
			}
			else if( dungeonModeIdx == PopupModeDefine.HEROES_BATTLE_SKIP)
			{
				var bout = (gameStartAck as EFSTDungeonGameSkip.Ack);

				List<WELVAVEX.GameEnd.Ack.Character> prevCharList = GetPrevCharExpDataList(bout.characters);
				ProcessBaseGameSkipAck(bout);

				// Same reward rule as the weekly skip.
				if (bout.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
					for (int i = 0; i < bout.rewards.Count; i++)
						Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(bout.rewards[i],0,0,0,0);

				if (bout.rewards.Count == 1)
				{
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_ONE_PANEL, new object[]{bout, prevCharList});
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, uiParam);
				}

				////영웅 던전
				Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.count = (bout as EFSTDungeonGameSkip.Ack).count;
				
				return;
			}
			else if( dungeonModeIdx == PopupModeDefine.CLAN_DUNGEON_SKIP)
			{
				// The clan skip stores the new join count and boss health, refreshes the team
				// select panel if it is open, and shows the result panel with the mode and Ack.
				EFClanDungeonSkip.Ack ack = (gameStartAck as EFClanDungeonSkip.Ack);
				ProcessBaseGameSkipAck(ack);
				// Reported without a reward count, unlike ProcessBaseGameSkipAck, which reports
				// the count and has already run.
				GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type);

				Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, ack.joinNum);
				EFClanDungeonDetail.Ack temp = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();
				temp.health = ack.health;

				GameObject go = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL);
				if (go != null)
				{
					go.GetComponent<TeamSelectPanel>().SetButtonGroup();
					go.GetComponent<TeamSelectPanel>().AttributeGroup.GetComponent<TeamSet_AttributeGroup>().SetBossInfo();
				}
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{dungeonModeIdx, ack}));
				return;
			}
		}
		// Every played mode ends here: the loading state is reserved with the stage resource and
		// BASE_GAME_PANEL, and the "GameLoading" scene is loaded.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, stageData.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");

	}
	/// <summary>
	/// Returns a snapshot of each listed character's current level and exp, looked up by charGrp;
	/// characters not held locally are left out and exp is cast to int.
	/// </summary>
	private List<WELVAVEX.GameEnd.Ack.Character> GetPrevCharExpDataList(List<WELVAVEX.GameEnd.Ack.Character> ackCharList)
	{
		List<WELVAVEX.GameEnd.Ack.Character> prevCharList = new List<WELVAVEX.GameEnd.Ack.Character>();

		foreach(var slot in ackCharList)
		{
			Character netChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp);

			if (netChar == null)
			{
				continue;
			}
			GameEnd.Ack.Character charExp = new GameEnd.Ack.Character();
			charExp.charGrp = netChar.charGrp;
			charExp.level = netChar.level;
			charExp.exp = (int)netChar.exp;
			prevCharList.Add(charExp);
		}

		return prevCharList;
	}

	/// <summary>
	/// Sets the game key, account exp (only when the Ack's value is non-zero, so 0 leaves the
	/// stored exp), the index-based random and the ready state, then records each monster's idx and
	/// gid in list order and stores stamina. Returns true in every case.
	/// </summary>
	private bool ProcessBaseGameStartAck(GameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		if (ack.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(ack.random);



		Singleton<GameManager>.instance.GamedataManager.GameReady();
		
		// 몬스터 정보 남겨둠
		for(int i = 0; i < ack.monsters.Count; ++i)
			Singleton<GameManager>.instance.GamedataManager.AddMonsterInfo((long)ack.monsters[i].idx, (int)ack.monsters[i].gid);

		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);

		return true;
	}

	/// <summary>
	/// Clan variant: stores only the game key, this stage's join count and the ready state; it sets
	/// no random and records no monsters.
	/// </summary>
	private bool ProcessBaseGameStartAck(EFClanDungeonStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, ack.joinNum);
		Singleton<GameManager>.instance.GamedataManager.GameReady();
		
		return true;
	}
	/// <summary>
	/// Applies the immortal start Ack: game key, ready state, stamina, total play time from
	/// lapTime, attribute index, account exp when non-zero and assets, then the slot data and the
	/// join date. Returns true in every case.
	/// </summary>
	private bool ProcessImmortalGameStartAck(EFImmortalGameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);

		Singleton<GameManager>.instance.GamedataManager.GameReady();
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);
		Singleton<GameManager>.instance.GamedataManager.SetTotalPlayTime(ack.lapTime);
		Singleton<GameManager>.instance.GamedataManager.SetImmortalAttributeIndex(ack.attribute);

		if (ack.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		
		List<int> gidArray = new List<int>();
		Dictionary<int, List<long>> skillInfoDic = new Dictionary<int, List<long>>();
		Dictionary<int, List<long>> buffInfoDic = new Dictionary<int, List<long>>();
		Dictionary<int, long> skillGroupDic = new Dictionary<int, long>();

		// The server's slots are stored as the immortal character infos before the loop reads the
		// same list.
		Singleton<GameManager>.instance.GamedataManager.SetImmortalCharInfos( ack.slots.ToArray() );

		for(int charIndex = 0; charIndex < ack.slots.Count; ++charIndex )
		{
			gidArray.Add(ack.slots[charIndex].charGrp);
			skillInfoDic.Add( ack.slots[charIndex].charGrp, ack.slots[charIndex].skills );
			buffInfoDic.Add( ack.slots[charIndex].charGrp, new List<long>() );

			// Each slot's character is looked up locally; the loop reads its charGrp, itemAdvance
			// and active skill levels.
			Character netChar = NetdataManager.GetCharacter( ack.slots[charIndex].charGrp );
			
			Char_Skill.DataSegment[] skillInfo = TableManager.GetCharSkillsByBelowItemAdvance(netChar.charGrp, netChar.itemAdvance);
			for(int sIndex = 0; sIndex < skillInfo.Length; ++sIndex)
			{
				if( skillInfo[sIndex].SkillType == 1 ) //active
				{
					// An active skill's level is the character's stored level for that skill
					// index, or 1 when the character has no entry for it.
					LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty( skillInfo[sIndex].skill_index, netChar.active.ContainsKey(skillInfo[sIndex].skill_index.ToString())==false?1:netChar.active[skillInfo[sIndex].skill_index.ToString()].level );
					if( skillProp.Type == 2 && !skillGroupDic.ContainsKey(netChar.charGrp) )
						skillGroupDic.Add( netChar.charGrp, skillProp.ID );
					else if( skillGroupDic.ContainsKey(netChar.charGrp) && skillProp.Type == 2 && skillGroupDic[netChar.charGrp] != 0 )
						skillGroupDic[netChar.charGrp] = skillProp.ID;
				}
				else if( skillInfo[sIndex].SkillType == 2 ) //passive
				{
					buffInfoDic[ack.slots[charIndex].charGrp].Add( skillInfo[sIndex].skill_index );
				}
			}

		}
		
		// Here the roster is saved under the dungeon ID, built from the server's slot order.
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(gidArray.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID.ToString());

		StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
		// The join date stored per stage order is what the resume test compares to the reset date
		// at the next start.
		Singleton<GameManager>.instance.NetdataManager.SetImmortalJoinDate(stageData.StageOrder, ack.joinDate);

        return true;
	}

    /// <summary>
    /// Reply handler for an immortal skip: stores stamina and rewards, opens the single skip result
    /// with a null previous list (no exp comparison), then marks the entry END so the resume test
    /// no longer matches it.
    /// </summary>
    public void ImmortalGameSkipCallback(string data)
    {
        EFImmortalGameSkip.Ack ack = NJson.Decode<EFImmortalGameSkip.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0 );

        BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_RESULT_ONE_PANEL, new object[] { ack, null /*null = prevCharList*/ } );
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, uiParam);
        StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
        Account.Immortal immor = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(stageData.StageOrder);
        immor.state = (int)Define.Act.State.END;
    }

	/// <summary>
	/// Reply handler for a sanctum skip: stores assets and refreshes the sanctum data, then opens
	/// the victory panel with an action that shows the sanctum map and drops three pages when more
	/// than three exist.
	/// </summary>
	public void SanctumGameSkipCallback(string data)
	{
		EFSanctumSkip.Ack ack = NJson.Decode<EFSanctumSkip.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);	
		
		Singleton<GameManager>.instance.GamedataManager.SpiritSanctumLickAckRefresh();
		
		Action popFunc = () => {

			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
			if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
			{
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
			}
		};
		
		BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.SKIP_VICTORY_PANEL, popFunc);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_VICTORY_PANEL, uiParam);
	}
	
	/// <summary>
	/// Sets up the multi-arena run: key, random, ready state, assets, ticket count, the first
	/// opponent and team index 1; GameEndReq and ReceiveGameEnd advance that index round by round.
	/// The static battle list cache is cleared. Returns true in every case.
	/// </summary>
	private bool ProcessMultiPVPGameStartAck(EFMultiPvPGameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(ack.random);
		Singleton<GameManager>.instance.GamedataManager.GameReady();

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		NetdataManager.SetTimeGenAsset((int)Define.Asset.M_PVP_TICKET, ack.mPvPTicket);

		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(ack.opponent);
		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);

		NetdataManager.SetTimeGenAsset((int)Define.Asset.M_PVP_TICKET, ack.mPvPTicket);

		MultiPVPBattleListPanel.MultiPVPData = null;
		return true;
	}

	/// <summary>
	/// Sets key, random, ready state, ticket count, assets and the opponent, then clears the static
	/// PVP battle list cache. Returns true in every case.
	/// </summary>
	private bool ProcessPVPGameStartAck(EFPvPGameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(ack.random);

		Singleton<GameManager>.instance.GamedataManager.GameReady();
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.PVP_TICKET, ack.pvpTicket);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(ack.opponent);

		PVPBattleListPanel.pvpBattleList = null;
		return true;
	}

	/// <summary>
	/// Same steps as ProcessBaseGameStartAck without stamina, plus storing the sanctum opponent.
	/// Returns true in every case.
	/// </summary>
	private bool SanctumGameStartAck(EFSanctumStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		
		if (ack.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		
		Singleton<GameManager>.instance.GamedataManager.SetIndexBasedRandom(ack.random);
		Singleton<GameManager>.instance.GamedataManager.GameReady();
		
		// 몬스터 정보 남겨둠
		for(int i = 0; i < ack.monsters.Count; ++i)
			Singleton<GameManager>.instance.GamedataManager.AddMonsterInfo((long)ack.monsters[i].idx, (int)ack.monsters[i].gid);

		Singleton<GameManager>.instance.GamedataManager.SetSpiritSanctumOpponent(ack.opponent);

		return true;
	}
	
	/// <summary>
	/// Returns false for a null Ack, which makes ReceiveGameStart stop before loading; otherwise
	/// stores the key, ready state, exp, boss data, stamina and each cost currency's remain and
	/// value.
	/// </summary>
	private bool ProcessFriendBossGameStartAck(EFFriendBossStart.Ack ack)
	{
		if (ack == null)
			return false;

		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);

		Singleton<GameManager>.instance.GamedataManager.GameReady();

		if (ack.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);

		// 몬스터 정보 남겨둠
		Singleton<GameManager>.instance.GamedataManager.SetFriendMonsterData(ack.boss.idx, ack.boss.gid, ack.boss.health, ack.buffs );

		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);

		// A null cost list is skipped; each entry updates one currency with its remain and value.
		if (ack.cost != null )
		{
			foreach( Asset currecy in ack.cost.ToArray() )
				Singleton<GameManager>.instance.NetdataManager.SetCurrency(currecy.currency, currecy.remain, currecy.value);
		}

		return true;
	}
	
	/// <summary>
	/// Null Ack returns false; otherwise runs the base start processing, which already sets
	/// stamina, and sets it again from the same field.
	/// </summary>
	private bool ProcessHeroesBattleGameStartAck(EFSTDungeonGameStart.Ack ack)
	{
		if (ack == null)
			return false;
		
		if (ProcessBaseGameStartAck(ack) == false)
			return false;

        Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);
		return true;
	}

	/// <summary>
	/// Applies a skip Ack: reports the stage, dungeon type and reward count, stores stamina, assets
	/// and each reward, overwrites each listed character's exp and level and fires "UpdateCharInfo"
	/// for it, then saves the selected roster as the last team. Every character in the Ack must be
	/// held locally.
	/// </summary>
	private void ProcessBaseGameSkipAck(EFGameSkip.Ack ack)
	{
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, ack.rewards.Count);
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		for (int i = 0; i < ack.rewards.Count; i++)
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards[i],0,0,0,0);

		foreach(var slot in ack.characters)
		{
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp).exp = slot.exp;
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp).level = slot.level;
			EventListener.TriggerEvent("UpdateCharInfo", slot.charGrp);
		}

		// The last team is rebuilt from the saved selection alone; each entry carries only its
		// charGrp.
		List<Account.Team.Character> temp = new List<Account.Team.Character>();
		int[] values = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();
		
		foreach (int grp in values)
		{
			Account.Team.Character newTemp = new Account.Team.Character();
			newTemp.charGrp = grp;
			
			temp.Add(newTemp);
		}
		Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(temp.ToArray());
	}
	#endregion GameStart
	#region ImmortalLink
	/// <summary>
	/// Sends the mid-run link request with the attribute, game key, optional slots, deaths and
	/// battle records; the callback gets true when the server reports bEndLink == 1.
	/// </summary>
	public void ImmortalLinkStart(EFImmortalLinkStart.Req.Character[] CharacterInfos, System.Action<bool> OnLinkDataRecieve = null)
	{
		LinkDataRecieve = OnLinkDataRecieve;
		EFImmortalLinkStart.Req immortalLinkStart = new EFImmortalLinkStart.Req();
		
		immortalLinkStart.attribute = GamedataManager.GetImmortalAttributeIndex();
		immortalLinkStart.gameKey = GamedataManager.GetGameKey();
		
		if(CharacterInfos != null)
			immortalLinkStart.slots.AddRange(CharacterInfos);
		
		foreach(var death in GamedataManager.GetDeathInfoList())
			immortalLinkStart.death.Add(death.toPacket());
		
		immortalLinkStart.battleRecords.AddRange(GamedataManager.GetBattleRecordArray());
		
		immortalLinkStart.SetCallBack(new Action<string>(ImmortalLinkRecieve));

		Send(HTTPServerType.ServerType_Game, immortalLinkStart);
	}
	
	/// <summary>
	/// Stores the link data and clear buff, runs the stored callback once, then clears it so a
	/// later reply cannot run it again.
	/// </summary>
	private void ImmortalLinkRecieve(string data)
	{
		EFImmortalLinkStart.Ack immortalLinkAck = NJson.Decode<EFImmortalLinkStart.Ack>(data);
		
		GamedataManager.SetImmortalLink(immortalLinkAck.link, immortalLinkAck.clearBuff);
		
		if (LinkDataRecieve != null)
			LinkDataRecieve(immortalLinkAck.bEndLink == 1 ? true : false);
		
		LinkDataRecieve = null;
	}
	#endregion ImmortalLink

	#region GameEnd
	/// <summary>
	/// Reports a "Stage_Clear" stat when the dungeon has no local record or the cleared stage order
	/// is beyond the recorded stage count. Example: 3 recorded stages and order 4 report; replaying
	/// order 2 does not.
	/// </summary>
	private void KochvaCheck()
	{
		WELVAVEX.Dungeon dungeon = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID);
		if(dungeon == null || dungeon.stages.Count < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder)
		{
			LDStatsCollector.CollectStats("Stage_Clear", Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID.ToString());
		}
	}

	/// <summary>
	/// state becomes the game end state. When the replay style is not TYPE_POPUP no request is
	/// sent: PVP shows the stored single replay result, and multi-arena either shows the final
	/// result or loads the next replay round.
	/// </summary>
	public void GameEndReq(int state)
	{
		if( Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() != Define.FunctionType.TYPE_POPUP )
		{
			int dungeonModeIdx = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
			if (dungeonModeIdx == PopupModeDefine.PVP)
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.singleAck });
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
			}
			else if (dungeonModeIdx == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA)
			{
				//결과 처리
				if (Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() >= Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.replay.Count)
				{
					Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.multiAck });
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
				}
				else
				{
					//리플레이 팀 처리
					int selectTurn = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
					// The attacking slots of this replay round become the selection without a save
					// key, and its defender becomes the opponent.
					Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.replay[selectTurn].atk.slots, string.Empty, false);
					Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.replay[selectTurn].def);

					//리플레이 이벤트 처리
					Singleton<GameManager>.instance.GamedataManager.SetReplayEventSet( NJson.Decode<ReplayLinkEventSet>(Singleton<GameManager>.instance.NetdataManager.GetNetData().replayList.replay[selectTurn].data));
					Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(selectTurn + 1);

					Singleton<GameManager>.instance.GamedataManager.GameReady();
					// The loading reads its stage from the reserve, as the live round switch gives it.
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
					Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
				}
			}


			return;
		}

		// Only the first end request of a run passes; GameStartReq resets the state, and so does
		// the next-round path for multi-arena in ReceiveGameEnd.
		if( Singleton<GameManager>.instance.NetdataManager.GetGameEndState() != Define.GAME_END_STATE.STATE_NONE )
			return;

		Singleton<GameManager>.instance.NetdataManager.SetGameEndState(state);


		int endDungeonModeIdx = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
		GameEnd.Req endReq = null;

		// These four modes share the common end packet built by ProcessBaseGameEndReq and the
		// shared reply path in ReceiveGameEnd.
		if( endDungeonModeIdx == PopupModeDefine.NORMAL_STAGE_V2 )
			endReq = new EFDungeonGameEnd.Req();
		else if( endDungeonModeIdx == PopupModeDefine.TOWER_STAGE )
			endReq = new EFTowerGameEnd.Req();
		else if( endDungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON )
			endReq = new EFAncientGameEnd.Req();
		else if( endDungeonModeIdx == PopupModeDefine.HEROES_BATTLE )
			endReq = new EFSTDungeonGameEnd.Req();

		// 각 모드에 맞는 packet을 사용
		if( endReq != null )
		{
			ProcessBaseGameEndReq(endReq);
			
			Send(HTTPServerType.ServerType_Game, endReq); 
		}
		// 예외적 처리

		else if( endDungeonModeIdx == PopupModeDefine.CLAN_DUNGEON )
		{
			// The running guild raid game writes its data before damage is read; dead is 1 only
			// when the stored clan boss health is exactly 0. Time scale is reset to 1 before
			// sending.
			EFClanDungeonEnd.Req clanEndReq = new EFClanDungeonEnd.Req();
			clanEndReq.clanGid = NetdataManager.GetJoinClan().gid;
			clanEndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
			
			((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB as GuildraidGame).SetGameData();
			
			clanEndReq.damage = GamedataManager.GetDragonDamage();
			clanEndReq.characters = Singleton<GameManager>.instance.GamedataManager.GetClanEndInfo().characters;
			clanEndReq.dead = (Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health == 0) ? 1 : 0;
			Time.timeScale = 1.0f;

			clanEndReq.SetCallBack(new Action<string>(ReceiveGuildGameEnd));
			clanEndReq.SetLoading(Define.Loading.TYPE_GAME);
			Send(HTTPServerType.ServerType_Game, clanEndReq);
		}

		else if( endDungeonModeIdx == PopupModeDefine.IMMORTAL_TEMPLE )
		{
			EFImmortalGameEnd.Req immortalEndReq = new EFImmortalGameEnd.Req();
			
			immortalEndReq.attribute = GamedataManager.GetImmortalAttributeIndex();
			immortalEndReq.gameKey = GamedataManager.GetGameKey();
			
			// Slots come from the running immortal temple game, not from the event used by the
			// other end packets.
			immortalEndReq.slots.AddRange(((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB as ImmortalTempleGame).GetImmortalCharacters());
			
			foreach(var death in GamedataManager.GetDeathInfoList())
				immortalEndReq.death.Add(death.toPacket());
			
			immortalEndReq.battleRecords.AddRange(GamedataManager.GetBattleRecordArray());
			
			immortalEndReq.SetCallBack(new Action<string>(ReceiveGameEnd));
			
			Send(HTTPServerType.ServerType_Game, immortalEndReq);
		}

		else if( endDungeonModeIdx == PopupModeDefine.PVP )
		{
			// With game key -1 no request is sent: the packet is built so that its stat gathering
			// and time-scale reset still run, and the result panel opens with an empty Ack and a
			// lobby reserve.
			if(Singleton<GameManager>.instance.GamedataManager.GetGameKey() == -1)		//게임을 하지 않고 리플레이로 넘어간 직후
			{
				EFPvPGameEnd.Req pvpEndReq = new EFPvPGameEnd.Req();
				ProcessPvPGameEndReq(pvpEndReq, pvpEndReq.teamStats, pvpEndReq.opponentStats, ref pvpEndReq.replay, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData() );

				EFPvPGameEnd.Ack pvpEndAck = new EFPvPGameEnd.Ack();
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters( AppStateManager.APP_STATE.APP_STATE_GAMELOADING );
				Singleton<GameManager>.instance.AppStateManager.SetReserve( AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{endDungeonModeIdx, pvpEndAck} );
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
			}
			else
			{
				// The played PVP path sends the end request with the replay string and reads the
				// reply in ReceiveGameEnd.
				Kochava_PvpCheck();
				
				EFPvPGameEnd.Req pvpEndReq = new EFPvPGameEnd.Req();
				ProcessPvPGameEndReq(pvpEndReq, pvpEndReq.teamStats, pvpEndReq.opponentStats, ref pvpEndReq.replay, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData() );
				pvpEndReq.SetCallBack(new Action<string>(ReceiveGameEnd));
				pvpEndReq.SetLoading(Define.Loading.TYPE_GAME);
				
				Send(HTTPServerType.ServerType_Game, pvpEndReq);
			}
		}
		else if( endDungeonModeIdx == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA )
		{
			// A cleared round sends a link end carrying the current team index as turn; an
			// uncleared round sends a draw request, answered by ReceiveMultiPVPDrawGame.
			if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
			{
				EFMultiPvPGameLinkEnd.Req pvpEndReq = new EFMultiPvPGameLinkEnd.Req();
				pvpEndReq.turn = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
				ProcessPvPGameEndReq(pvpEndReq, pvpEndReq.teamStats, pvpEndReq.opponentStats, ref pvpEndReq.replay, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());
				pvpEndReq.SetCallBack(new Action<string>(ReceiveGameEnd));
				pvpEndReq.SetLoading(Define.Loading.TYPE_GAME);
				Send(HTTPServerType.ServerType_Game, pvpEndReq);
			}
			else
			{
				EFMultiPvPGameDraw.Req pvpEndReq = new EFMultiPvPGameDraw.Req();
				pvpEndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
				pvpEndReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();
				Time.timeScale = 1.0f;
				pvpEndReq.SetCallBack(new Action<string>(ReceiveMultiPVPDrawGame));
				pvpEndReq.SetLoading(Define.Loading.TYPE_GAME);
				Send(HTTPServerType.ServerType_Game, pvpEndReq);
			}
		}
		else if( endDungeonModeIdx == PopupModeDefine.SANCTUM )
		{
			EFSanctumEnd.Req sanctumEndReq = new EFSanctumEnd.Req();
			string replayData = string.Empty;
			// The sanctum request has no replay field, so the replay string is collected into a
			// local and dropped; the opponent comes from the sanctum data's teams.
			ProcessPvPGameEndReq(sanctumEndReq, sanctumEndReq.teamStats, sanctumEndReq.opponentStats, ref replayData, Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams );
			sanctumEndReq.SetCallBack(new Action<string>(ReceiveGameEnd));
			sanctumEndReq.SetLoading(Define.Loading.TYPE_GAME);
			Send(HTTPServerType.ServerType_Game, sanctumEndReq);
		}
		else if( endDungeonModeIdx == PopupModeDefine.FRIEND_BOSS )
		{
			EFFriendBossEnd.Req endFriendReq = new EFFriendBossEnd.Req();

			// The running game writes its data before the friend boss damage and characters are
			// read.
			endFriendReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
			(Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.SetGameData();

			endFriendReq.damage = GamedataManager.GetFriendBossEndInfo().damage;
			endFriendReq.characters = GamedataManager.GetFriendBossEndInfo().characters;

			endFriendReq.SetCallBack(new Action<string>(ReceiveGameEnd));
			endFriendReq.SetLoading(Define.Loading.TYPE_GAME);
			Send(HTTPServerType.ServerType_Game, endFriendReq);
		}
	}


	private void Kochava_PvpCheck()
	{
	}

	/// <summary>
	/// Fills a PVP-style end packet: key, pause time, replay JSON (left untouched when no event set
	/// exists), slots from "GetRemainHpByPlayerList" listeners, deaths, records and link skills,
	/// then team and opponent stats keyed "0", "1" and so on in order.
	/// </summary>
	private void ProcessPvPGameEndReq(GameEnd.Req EndReq, Dictionary<string, CharacterStats> teamStats, Dictionary<string, CharacterStats> opponentStats, ref string strReplayData, WELVAVEX.Opponent VersusOpponent )
	{
		EndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
		EndReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();

		ReplayLinkEventSet replayData = Singleton<GameManager>.instance.GamedataManager.GetReplayEventSet();
		if( replayData != null )
			strReplayData = NJson.Encode(replayData);

		List<GameEnd.Req.Character> characterList = new List<GameEnd.Req.Character>();
		// The event listeners fill characterList with each player's remaining state; with no
		// listener the slots stay empty.
		EventListener.TriggerEvent("GetRemainHpByPlayerList", characterList);
		for( int i=0; i<characterList.Count; i++ )
		{
			EndReq.slots.Add( characterList[i] );
		}

		foreach(GameEnd.Req.Death death in Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList() )
			EndReq.death.Add(death.toPacket());

		EndReq.battleRecords.AddRange(Singleton<GameManager>.instance.GamedataManager.GetBattleRecordArray());

		EndReq.skills = Singleton<GameManager>.instance.GamedataManager.GetUseLinkSkill();

		Time.timeScale = 1.0f;

		int idx = 0;
		// gb may be null; each lookup below checks it, and stats then carry only the damage and
		// heal totals.
		GameBase gb = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB;

		foreach( WELVAVEX.Character cchar in Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList())
		{
			LDCharacterProperty property = new LDCharacterProperty(cchar.charGrp, cchar.grade, cchar.costume.id);
			CharacterStats teamStat = new CharacterStats();
			teamStat.charGrp = property.Evolution_Group_Index;
			teamStat.level = cchar.level;
			teamStat.itemAdvance = cchar.itemAdvance;
			teamStat.grade = cchar.grade;
			teamStat.costume = cchar.costume;

			// Totals are read per charGrp and team type and cast to int.
			teamStat.attack = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(cchar.charGrp, Define.TEAM_TYPE_FIRST);
			teamStat.damage = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(cchar.charGrp, Define.TEAM_TYPE_FIRST);
			teamStat.heal = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(cchar.charGrp, Define.TEAM_TYPE_FIRST);

			// HP and max HP come from the living player, else the dead one; if neither exists both
			// keep their defaults.
			if (gb != null && gb.teamController.GetPlayer(cchar.charGrp) != null )
			{
				LDPlayerController pc = gb.teamController.GetPlayer(cchar.charGrp);
				teamStat.hp = (int)pc.GetLDPawnStat().HP;
				teamStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
			}
			else if (gb != null && gb.teamController.GetDiePlayer(cchar.charGrp) != null )
			{
				LDPlayerController pc = gb.teamController.GetDiePlayer(cchar.charGrp);
				teamStat.hp = (int)pc.GetLDPawnStat().HP;
				teamStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
			}

			teamStats.Add(idx.ToString(), teamStat);
			++idx;
		}
		idx = 0;
		// Opponent keys advance only for kept entries: charGrp 0 is skipped without using an
		// index. Example: slots [A, 0, B] give "0" → A and "1" → B.
		foreach( WELVAVEX.Opponent.Character cchar in VersusOpponent.slots)
		{
			CharacterStats opponentStat = new CharacterStats();

			if (cchar.charGrp == 0) continue; //data bug;

			opponentStat.charGrp = cchar.charGrp;
			opponentStat.level = cchar.level;
			opponentStat.itemAdvance = cchar.itemAdvance;
			opponentStat.grade = cchar.grade;
			opponentStat.costume = cchar.costume;

			opponentStat.attack = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(cchar.charGrp, Define.TEAM_TYPE_OPONENT);
			opponentStat.damage = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(cchar.charGrp, Define.TEAM_TYPE_OPONENT);
			opponentStat.heal = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(cchar.charGrp, Define.TEAM_TYPE_OPONENT);

			// Opponent HP is read from the other team when it exists, otherwise from the first
			// link's team.
			if( gb != null && gb.teamController.OtherTeam )
			{
				if (gb != null && gb.teamController.OtherTeam.GetPlayer(cchar.charGrp) != null)
				{
					LDPlayerController pc = gb.teamController.OtherTeam.GetPlayer(cchar.charGrp);
					opponentStat.hp = (int)pc.GetLDPawnStat().HP;
					opponentStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
				}
				else if (gb != null && gb.teamController.OtherTeam.GetDiePlayer(cchar.charGrp) != null)
				{
					LDPlayerController pc = gb.teamController.OtherTeam.GetDiePlayer(cchar.charGrp);
					opponentStat.hp = (int)pc.GetLDPawnStat().HP;
					opponentStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
				}
			}
			else if( gb != null && gb.LinkList[0] && gb.LinkList[0].LinkTeam )
			{
				if (gb.LinkList[0].LinkTeam.GetPlayer(cchar.charGrp) != null)
				{
					LDPlayerController pc = gb.LinkList[0].LinkTeam.GetPlayer(cchar.charGrp);
					opponentStat.hp = (int)pc.GetLDPawnStat().HP;
					opponentStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
				}
				else if (gb.LinkList[0].LinkTeam.GetDiePlayer(cchar.charGrp) != null)
				{
					LDPlayerController pc = gb.LinkList[0].LinkTeam.GetDiePlayer(cchar.charGrp);
					opponentStat.hp = (int)pc.GetLDPawnStat().HP;
					opponentStat.maxHp = (int)pc.GetLDPawnStat().GetMaxHP();
				}
			}
			opponentStats.Add(idx.ToString(), opponentStat);
			++idx;
		}
	}

	/// <summary>
	/// Fills the shared end packet and points it at ReceiveGameEnd. endType is PAUSE_GET when the
	/// run was exited from pause, otherwise PAUSE_NONE.
	/// </summary>
	private void ProcessBaseGameEndReq(GameEnd.Req EndReq)
	{
		EndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
		EndReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();
		
		List<GameEnd.Req.Character> characterList = new List<GameEnd.Req.Character>();
		EventListener.TriggerEvent("GetRemainHpByPlayerList", characterList);
		for( int i=0; i<characterList.Count; i++ )
		{
			EndReq.slots.Add( characterList[i] );
		}
		
		foreach(GameEnd.Req.Death death in Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList() )
			EndReq.death.Add(death.toPacket());
		
		EndReq.battleRecords.AddRange(Singleton<GameManager>.instance.GamedataManager.GetBattleRecordArray());
		
		EndReq.skills = Singleton<GameManager>.instance.GamedataManager.GetUseLinkSkill();

		// endType
		EndReq.endType = Singleton<GameManager>.instance.GamedataManager.GetPauseExit() == false ? Define.GAME_END_TYPE.PAUSE_NONE : Define.GAME_END_TYPE.PAUSE_GET;

		Time.timeScale = 1.0f;

        EndReq.SetLoading(Define.Loading.TYPE_GAME);
        EndReq.SetCallBack(new Action<string>(ReceiveGameEnd));
	}

	private void CheckGameEndPGS(int count = 1)
	{
	}

	/// <summary>
	/// Reports the game data, restores the time scale saved under "BeforeGameTimeScale" (default
	/// 1), then decodes by mode. Immortal, PVP and multi-arena return early; sanctum and friend
	/// boss fall through with endAck null; only the four base modes reach the shared block at the
	/// end.
	/// </summary>
	private void ReceiveGameEnd(string data)
	{
        GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type);
		int dungeonModeIdx = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        Time.timeScale = PlayerPrefs.GetFloat("BeforeGameTimeScale", 1f);

		GameEnd.Ack endAck = null;

		if( dungeonModeIdx == PopupModeDefine.NORMAL_STAGE_V2 )
		{
			endAck = NJson.Decode<EFDungeonGameEnd.Ack>(data);
		}
		else if( dungeonModeIdx == PopupModeDefine.TOWER_STAGE )
		{
			endAck = NJson.Decode<EFTowerGameEnd.Ack>(data);
		}
		else if( dungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON )
		{
			endAck = NJson.Decode<EFAncientGameEnd.Ack>(data);
		}
		else if( dungeonModeIdx == PopupModeDefine.HEROES_BATTLE )
		{
			endAck = NJson.Decode<EFSTDungeonGameEnd.Ack>(data);
		}
		// 처리절차가 다르므로 따로 처리.
		else if( dungeonModeIdx == PopupModeDefine.IMMORTAL_TEMPLE )
		{
			EFImmortalGameEnd.Ack ack = NJson.Decode<EFImmortalGameEnd.Ack>(data);


			// A cleared run stores the stage data and opens the result; otherwise the end info is
			// applied and the lobby is loaded with the immortal temple map panel.
			if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
			{
				Singleton<GameManager>.instance.NetdataManager.SetImmortalData(ack.stage);

				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{dungeonModeIdx, ack});
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
			}
			else
			{
				SetImmortalGameEndInfo(ack);

				// 로딩 셋팅을 정리함.
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters( AppStateManager.APP_STATE.APP_STATE_GAMELOADING );
				Singleton<GameManager>.instance.AppStateManager.SetReserve( AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
            }

			return;
		}
		else if( dungeonModeIdx == PopupModeDefine.PVP )
		{
			EFPvPGameEnd.Ack ack = NJson.Decode<EFPvPGameEnd.Ack>(data);
			Singleton<GameManager>.instance.NetdataManager.GetPvP().points = ack.points;

			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

			// STATE_COMPLETE sends the player back to the main panel, any other end state to the
			// PVP battle list; the result panel opens in both cases.
			if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == Define.GAME_END_STATE.STATE_COMPLETE)
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters( AppStateManager.APP_STATE.APP_STATE_GAMELOADING );
				Singleton<GameManager>.instance.AppStateManager.SetReserve( AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);

			}
			else
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.PVP_BATTLE_LIST_PAENL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
			}

			Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(ack.ranking);

			return;
		}
		else if (dungeonModeIdx == PopupModeDefine.HELL_VIOLENCE_MULTI_ARENA)
		{
			EFMultiPvPGameLinkEnd.Ack ack = NJson.Decode<EFMultiPvPGameLinkEnd.Ack>(data);
			// gameover == 1 ends the match like PVP. Otherwise the next round starts: the end
			// state is reset so GameEndReq accepts another request, the opponent changes, the team
			// index goes up and that index's saved roster is loaded. Example: index 1 → 2 loads
			// the roster saved under the dungeon ID followed by "2".
			if (ack.gameover == 1)
			{
				Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points = ack.points;
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

				if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == Define.GAME_END_STATE.STATE_COMPLETE)
				{
					Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
				}
				else
				{
					Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MULTI_PVP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
					BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
				}
				Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(ack.ranking);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameEndState(Define.GAME_END_STATE.STATE_NONE);
				Singleton<GameManager>.instance.GamedataManager.GameReady();
				Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(ack.opponent);
				Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + 1);

				List<int> charGids = new List<int>();
				foreach (var value in Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()))
				{
					int charGid = int.Parse(value);
					charGids.Add(charGid);
				}

				Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(charGids.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			}
			return;
		}
		else if( dungeonModeIdx == PopupModeDefine.SANCTUM )
		{
			EFSanctumEnd.Ack ack = NJson.Decode<EFSanctumEnd.Ack>(data);
			// pvp 처럼 보상 처리
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);
			
			// Same destination rule as PVP, with the sanctum map as the panel for a non-complete
			// end.
			if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == Define.GAME_END_STATE.STATE_COMPLETE)
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters( AppStateManager.APP_STATE.APP_STATE_GAMELOADING );
				Singleton<GameManager>.instance.AppStateManager.SetReserve( AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
				
			}
			else
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
			}
			
		}
		else if( dungeonModeIdx == PopupModeDefine.FRIEND_BOSS )
		{
			// The friend boss result is shown directly; this mode leaves endAck null.
			EFFriendBossEnd.Ack ack = NJson.Decode<EFFriendBossEnd.Ack>(data);

			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);
			Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, ack.energy);

			BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
		}


		// ProcessBaseGameEndAck does not change stored character levels, so the loop below can
		// compare them with the new ones. Example: stored 10 and new 12 give addlevel 2, fire
		// "PawnLevelUp" and add the group to charGid.
		if (endAck != null )
		{
			ProcessBaseGameEndAck(endAck);
			if( endAck.success == 1 )
			{
				List<int> charGid = new List<int>();
				for( int i=0; i<endAck.characters.Count; i++ )
				{
					var newChar = endAck.characters[i];
					var oldChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(newChar.charGrp);
                   
					int addlevel = newChar.level - oldChar.level;
					if( addlevel > 0 )
					{
						charGid.Add( oldChar.charGrp );
						EventListener.TriggerEvent("PawnLevelUp", oldChar.charGrp  );                        
					}
				}
				var BaseGamePanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);
				if( BaseGamePanel != null )
				{
					BaseGamePanel.GetComponent<BaseGamePanel>().SetPlayerInfoByGameEnd(charGid);                                            
				}
				if( charGid.Count > 0 )
				{
					// When any character levelled up, the result panel is opened with an extra 2.0
					// argument.
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{dungeonModeIdx, endAck, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime()}), 2.0f);
				}
				else
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{dungeonModeIdx, endAck, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime()}));
				}
			}
			else // 전멸로 끝났을때 로비로 튀는 문제로 추가
			{
				// An uncleared end reloads "GameLoading" with whatever reserve is already set.
				if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
				{
					if (dungeonModeIdx == PopupModeDefine.NORMAL_STAGE_V2)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new BaseUIRelayData(UI_PANEL.STAGE_FAIL_PANEL, new object[]{endAck}));
					}
					else if (dungeonModeIdx == PopupModeDefine.TOWER_STAGE)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new BaseUIRelayData(UI_PANEL.STAGE_FAIL_PANEL, new object[]{endAck}));
					}
					else if (dungeonModeIdx == PopupModeDefine.WEEKLY_DUNGEON)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new BaseUIRelayData(UI_PANEL.STAGE_FAIL_PANEL, new object[]{endAck}));
					}
					else if (dungeonModeIdx == PopupModeDefine.HEROES_BATTLE)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new BaseUIRelayData(UI_PANEL.STAGE_FAIL_PANEL, new object[]{endAck}));
					}
				}
				else
				{
					Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
				}
			}
		}
	}
	/// <summary>
	/// Handles the multi-arena draw: points, rewards, destination by end state as in PVP, ranking,
	/// the last team from the selection, and finally a result panel that also carries the total
	/// play time.
	/// </summary>
	private void ReceiveMultiPVPDrawGame(string data)
	{
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type);
		
        int dungeonModeIdx = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

        Time.timeScale = PlayerPrefs.GetFloat("BeforeGameTimeScale", 1f);

        EFMultiPvPGameDraw.Ack ack = NJson.Decode<EFMultiPvPGameDraw.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points = ack.points;

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

		if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == Define.GAME_END_STATE.STATE_COMPLETE)
		{
			Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
			BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
		}
		else
		{
			Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MULTI_PVP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
			BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack });
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
		}
		Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(ack.ranking);

		List<WELVAVEX.Account.Team.Character> temp = new List<WELVAVEX.Account.Team.Character>();
		int[] values = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();

		foreach (int grp in values)
		{
			WELVAVEX.Account.Team.Character newTemp = new WELVAVEX.Account.Team.Character();
			newTemp.charGrp = grp;

			temp.Add(newTemp);
		}
		Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(temp.ToArray());
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[] { dungeonModeIdx, ack, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime() }));
    }
	/// <summary>
	/// Clan end: reports game data and stores rewards; a cleared run opens the result with the clan
	/// mode, otherwise "GameLoading" is reloaded with the existing reserve.
	/// </summary>
	private void ReceiveGuildGameEnd(string data)
	{
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type);
        EFClanDungeonEnd.Ack ack = NJson.Decode<EFClanDungeonEnd.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);
		if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
		{
			BaseUIRelayData uiParam = new BaseUIRelayData(UI_PANEL.RESULT_PANEL, new object[]{PopupModeDefine.CLAN_DUNGEON, ack});
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, uiParam);
		}
		else
		{
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
	}
	#endregion GameEnd
	#region GameEndSub
	/// <summary>
	/// Shared end processing for the four base modes: rewards and first-clear rewards, last team,
	/// account exp when non-zero, stamina and the shop flags. Character exp and level are not
	/// touched here; SetBaseGameEndInfo does that through the public Set*GameEndInfo methods.
	/// </summary>
	private void ProcessBaseGameEndAck(GameEnd.Ack EndAck)
	{
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(EndAck.rewards, 0, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(EndAck.first, 0, 0, 0, 0);
        // 마지막 팀 저장
        List<WELVAVEX.Account.Team.Character> temp = new List<WELVAVEX.Account.Team.Character>();
        int[] values = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();
        
        foreach (int grp in values)
        {
            WELVAVEX.Account.Team.Character newTemp = new WELVAVEX.Account.Team.Character();
            newTemp.charGrp = grp;
            
            temp.Add(newTemp);
        }

        Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(temp.ToArray());

        if (EndAck.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(EndAck.accountExp);
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, EndAck.energy);
		// A shop the end opened is offered by the result (ResultPanel.CheckOpenShop).
		if (EndAck.hiddenShop == 1)
			Singleton<GameManager>.instance.GamedataManager.SetIsHiddenShopOpen(true);
		if (EndAck.darkShop == 1)
			Singleton<GameManager>.instance.GamedataManager.SetIsDakShopOpen(true);

        // The stage-clear stat check runs only for a successful end.
        if (EndAck.success == 1)
        {
            KochvaCheck();      
        }
	}

	/// <summary>
	/// Stores account exp when non-zero, stamina, and each listed character's exp and level; every
	/// listed character must be held locally.
	/// </summary>
	private void SetBaseGameEndInfo(GameEnd.Ack endAck)
	{
		if (endAck.accountExp != 0)
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(endAck.accountExp);
		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, endAck.energy);
		
		foreach(var slot in endAck.characters)
		{
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp).exp = slot.exp;
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp).level = slot.level;
		}
	}
	/// <param name="stageID">Stage I.d.</param>
	/// <param name="endAck">End ack.</param>
	public void SetNormalGameEndInfo(long stageID, EFDungeonGameEnd.Ack endAck)
	{

		// Base info is applied first, so the stars and progress below do not depend on it.
		SetBaseGameEndInfo(endAck);

			// Local dungeon progress changes only when the run earned at least one star.
			if (endAck.stars > 0)
			{
				// Three cases: no record creates one with this stage and points the last-entered
				// stage at order 2; fewer stages than the selected order appends the new stage and
				// points to the next stage, or to the next dungeon's first stage once
				// MaxStageCount is reached; otherwise the stored stars keep the higher value.
				// Example: 4 recorded stages, order 5, max 5 → the next dungeon's stage 1.
				WELVAVEX.Dungeon dungeon = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID((long)Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)Define.PopupModeDefine.NORMAL_STAGE_V2).DungeonID);
				if( dungeon == null )
				{
					dungeon = new WELVAVEX.Dungeon();
					dungeon.dgIdx = (int)Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)Define.PopupModeDefine.NORMAL_STAGE_V2).DungeonID;
					
					WELVAVEX.Dungeon.Stage stage = new Dungeon.Stage();
					stage.stars = endAck.stars;
					dungeon.stages.Add(stage);

					StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(dungeon.dgIdx, dungeon.stages.Count + 1 );
					
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStage.StageID.ToString());
				}
				else if(dungeon.stages.Count < Singleton<GameManager>.instance.GamedataManager.GetSelectStage((int)Define.PopupModeDefine.NORMAL_STAGE_V2).StageOrder)
				{
					WELVAVEX.Dungeon.Stage stage = new Dungeon.Stage();
					stage.stars = endAck.stars;
					dungeon.stages.Add(stage);
					
					if (dungeon.stages.Count == Util.MaxStageCount(dungeon.dgIdx))
					{
						// 다음던전의 첫번째 스테이지로 연결
						long nextDungeonID = Util.GetNextDungeonID(dungeon.dgIdx, 1 );
						StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(nextDungeonID, 1);
						Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStage.StageID.ToString());
                    }
					else
					{
						StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(dungeon.dgIdx, dungeon.stages.Count + 1 );
						Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStage.StageID.ToString());
					}
				}
				else
				{
					// Stage order is 1-based, so order 3 uses index 2; stored 3 stars against a
					// new 2 stay at 3.
					int stageOrder = Singleton<GameManager>.instance.GamedataManager.GetSelectStage((int)Define.PopupModeDefine.NORMAL_STAGE_V2).StageOrder - 1; // minus one for index
					dungeon.stages[stageOrder].stars = (dungeon.stages[stageOrder].stars >= endAck.stars ? dungeon.stages[stageOrder].stars : endAck.stars);
				}

				// The changed or new dungeon record is written back to NetdataManager.
				Singleton<GameManager>.instance.NetdataManager.SetStageByDungeon(dungeon);
			}
	}

	/// <summary>
	/// After base info, a successful run stores clearIdx, count, charge and stars for the selected
	/// tower dungeon.
	/// </summary>
	public void SetTowerGameEndInfo(long stageID, EFTowerGameEnd.Ack endAck)
	{
		SetBaseGameEndInfo(endAck);
		
        if (endAck.success == 1 )
        {
			Singleton<GameManager>.instance.NetdataManager.SetTowerByClearIdx_Count_Charge(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)PopupModeDefine.TOWER_STAGE).DungeonID, endAck.clearIdx, endAck.count, endAck.charge, endAck.stars );
        }
	}

	/// <summary>
	/// Join and added counts are replaced with the server's, and the stage's stars keep the higher
	/// of the stored and new values. Example: stored 2 and new 1 keep 2.
	/// </summary>
	public void SetWeeklyGameEndInfo(long stageID, EFAncientGameEnd.Ack endAck)
	{
		SetBaseGameEndInfo(endAck);
		
		////주간 던전
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonJoinCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, endAck.joinCount);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, endAck.addCount);
		
		int maxStars = Mathf.Max(Singleton<GameManager>.instance.NetdataManager.GetWeeklyStageStarCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, stageID), endAck.stars);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyStageStarCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, stageID, maxStars);
	}

    /// <summary>
    /// Stores immortal rewards, stage info, account exp when non-zero and stamina.
    /// </summary>
    public void SetImmortalGameEndInfo(EFImmortalGameEnd.Ack immortalEndAck)
    {
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(immortalEndAck.rewards, 0, 0, 0, 0);
        Singleton<GameManager>.instance.NetdataManager.SetImmortalInfo(immortalEndAck.stage);
        
        if (immortalEndAck.accountExp != 0)
            Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(immortalEndAck.accountExp);
        Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.STAMINA, immortalEndAck.energy);
    }
	
	/// <summary>
	/// Stars keep the higher of the stored and new values, the account count is replaced, then base
	/// info is applied; the stage must already exist locally.
	/// </summary>
	public void SetSTDungeonGameEndInfo(long stageID, EFSTDungeonGameEnd.Ack endAck)
	{
		// 별 갱신용으로.. 호출한 stageID 나 stageOrder로 로컬에 추가하면 됨.
        Singleton<GameManager>.instance.NetdataManager.SetSTDungeonStars(stageID, Mathf.Max(Singleton<GameManager>.instance.NetdataManager.GetSTDungeonStage(stageID).stars, endAck.stars) );
		// 개수 갱신
		Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.count = endAck.count;

		SetBaseGameEndInfo(endAck);
	}
	#endregion GameEndSub
	#region Util
	/// <summary>
	/// Returns true when no entry from "GetRemainHpByPlayerList" has hp above 0, including when the
	/// list is empty.
	/// </summary>
	private bool IsGameAllTeamDied()
	{
		bool IsAllDie = true;
		List<GameEnd.Req.Character> characterList = new List<GameEnd.Req.Character>();
		EventListener.TriggerEvent("GetRemainHpByPlayerList", characterList);

		for( int i=0; i<characterList.Count; i++ )
		{
			if( characterList[i].hp > 0 )
			{
				IsAllDie = false;
				break;
			}
		}

		return IsAllDie;
	}
	#endregion Util

	#region ImmortalRetry

	/// <summary>
	/// Uses the first goods of the immortal temple category and shows a buy prompt with the VIP
	/// grade name, the remaining re-entries and the VIP maximum. On confirm it checks the currency
	/// (offering the currency shop when short) and sends a retry for the stage found by stage
	/// order.
	/// </summary>
	public void ImmortalRetryBuy(int stageOrder, System.Action recieveRetryBuyEndCallback = null )
	{
		ImmortalStageOrder = stageOrder;

        RecieveRetryBuyEndCallback = recieveRetryBuyEndCallback;

        RowDataContainer.Goods.DataSegment goods = TableManager.GetGoodsByCategory((int)Define.Shop.GOODS_IMMORTAL_TEMPLE)[0];
		
		int currency = (int)goods.Currency;
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods);

		string vip = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name;
		int count = Singleton<GameManager>.instance.NetdataManager.GetImmortalReEnterLeftValue(stageOrder);
		int max = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Immortal_ReEnter;

		Action yesFunc = () => {
			//check Resource
			if(Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price) == false)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(StringDefine.STR_NOT_ENOUGH_MOVE_SHOP,
				    new object[]{Util.GetCurrencyName(currency),Util.GetCurrencyName(currency)},  
				     ()=>{ Util.ShowCurrencyShop(currency); },
				     null
				);
				return;
			}

			//send
			StageInfo.DataSegment stage = TableManager.GetStageInfoByDungeonIDStageOrder(PopupModeDefine.IMMORTAL_TEMPLE, stageOrder);

			WELVAVEX.EFImmortalGameRetry.Req req = new WELVAVEX.EFImmortalGameRetry.Req();
			
			req.stageIdx = stage.StageID;

			req.SetCallBack(RecieveRetryBuy);

			Send(HTTPServerType.ServerType_Game, req, false);
		};

		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(StringDefine.STR_IT_RETRY, currency, price, new object[]{vip, count, max}, yesFunc );
	}

	/// <summary>
	/// Stores assets, then sets the retry count and RETRY state on the entry remembered by
	/// ImmortalRetryBuy, and runs the stored callback once.
	/// </summary>
	private void RecieveRetryBuy(string data)
	{
		EFImmortalGameRetry.Ack ack = NJson.Decode<EFImmortalGameRetry.Ack>(data);
		
		// asset
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo( ack.asset, true ); 

		// retry
		Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ImmortalStageOrder).retry = ack.retry;
		Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ImmortalStageOrder).state = (int)Define.Act.State.RETRY;
        
        if(this.RecieveRetryBuyEndCallback != null)
        {
            this.RecieveRetryBuyEndCallback();
            this.RecieveRetryBuyEndCallback = null;
        }
	}
	#endregion ImmortalRetry
	#region CheckResetDate
	/// <summary>
	/// Lobby only. When server time is more than one day past the reset date and no tower refresh
	/// is pending, a refresh prompt is shown whose confirm restarts the main panel check or shows
	/// the main panel, unless the mail panel is open. Example: reset at D 00:00 and server time D+1
	/// 00:01 is stale.
	/// </summary>
	public void CheckResetDate()
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() != AppStateManager.APP_STATE.APP_STATE_LOBBY) return;

		if(Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveData == true)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_NEED_REFRESH, null,
				()=> {
				if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIL_PANEL) == null )
				{
					if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null )
					{
						Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart(true);
					}
					else
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
					}

				}
				});
		}

        // The refresh requests are checked every time, whether or not the prompt was shown.
        TowerJoinDateUpdate();
	}

	/// <summary>
	/// Sends the tower and hero dungeon refreshes independently, each gated by its flag. Both test
	/// the same stale reset date before any reply arrives, so one call can send both; the tower
	/// reply then moves the reset date forward, which ends the stale state.
	/// </summary>
	public void TowerJoinDateUpdate()
	{
		WELVAVEX.EFTowerInfo.Req towerReq;
		WELVAVEX.EFSTDungeonInfo.Req stReq;
		
		DateTime resetTime = Singleton<GameManager>.instance.NetdataManager.GetResetDate();
		if (resetTime.AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveData == true)
		{
			// The friend day deletion count goes back to 0 when the tower refresh is sent.
			Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = 0;
			
			bReceiveData = false;
			
			towerReq = new WELVAVEX.EFTowerInfo.Req();
			
			towerReq.SetCallBack(TowerJoinDateUpdateCallback);
			Send(HTTPServerType.ServerType_Game, towerReq, false);
		}
		
		if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveSTDungeonData == true)
		{
			bReceiveSTDungeonData = false;
			
			stReq = new WELVAVEX.EFSTDungeonInfo.Req();
			
			stReq.SetCallBack(STDungeonInfoCallback);
			Send(HTTPServerType.ServerType_Game, stReq, false);
		}

	}
	
	/// <summary>
	/// Replaces the tower data, reset date and week ID, notifies the tower panels, and reopens the
	/// gate last.
	/// </summary>
	public void TowerJoinDateUpdateCallback(string data)
	{
		EFTowerInfo.Ack ack = NJson.Decode<EFTowerInfo.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetClearTowerData();
		Singleton<GameManager>.instance.NetdataManager.SetTodayTower(ack.towers);
		Singleton<GameManager>.instance.NetdataManager.SetResetDate(ack.resetDate);
		Singleton<GameManager>.instance.NetdataManager.SetWeekID(ack.weekIdx);

		Debug.Log("resetTime2:" + Singleton<GameManager>.instance.NetdataManager.GetResetDate());
		Debug.Log("serverTime2:" + Singleton<GameManager>.instance.NetdataManager.GetServerTime());

		// tower panel update
		EventListener.TriggerEvent("SetHereosTowerMap");
		EventListener.TriggerEvent("SetTowerPanel");
		bReceiveData = true;
	}

	/// <summary>
	/// Stores the hero dungeon data and reopens its gate.
	/// </summary>
	public void STDungeonInfoCallback(string data)
	{
		EFSTDungeonInfo.Ack ack = NJson.Decode<EFSTDungeonInfo.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetSTDungeon(ack.stDungeons);
		
		bReceiveSTDungeonData = true;
	}
	#endregion CheckResetDate
	#region GuildRaid
	/// <summary>
	/// Stores the clan from the reply and fires "ShowEnterPanel".
	/// </summary>
	private void GetClanInfoAck(string data)
	{
		EFClanInfoGet.Ack ack = NJson.Decode<EFClanInfoGet.Ack>(data);

		// 서버에서 가져온 클랜 정보를 셋팅함.
		Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);

		EventListener.TriggerEvent("ShowEnterPanel");
	}
	#endregion GuildRaid
	#region characterList
	/// <summary>
	/// Requests details for every held character group; the reply replaces the list, refreshes user
	/// options and loads the lobby through "GameLoading".
	/// </summary>
	public void CharacterListReq()
	{
		EFCharacterDetail.Req CharacterDetail = new EFCharacterDetail.Req();
		
		CharacterDetail.charGrps.AddRange(Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList());
		
		
		CharacterDetail.SetCallBack(new Action<string>(CharacterList));
		Send(HTTPServerType.ServerType_Game, CharacterDetail, false);
	}
	
	private void CharacterList(string data)
	{													
		EFCharacterDetail.Ack CharacterList = NJson.Decode<EFCharacterDetail.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetCharacterList(CharacterList.characters);
		
		Singleton<GameManager>.instance.OptionManager.RefreshUserOption();
		
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}
	//캐릭터 리스트 패킷
	public void CharacterListByGrpIDReq(List<int> charGidList)
	{
		// An empty list sends nothing; unlike CharacterListReq, the reply only replaces character
		// data and does not change scene.
		if( charGidList.Count == 0 )
			return;

		EFCharacterDetail.Req CharacterDetail = new EFCharacterDetail.Req();
		
		CharacterDetail.charGrps.AddRange(charGidList);
		
		CharacterDetail.SetCallBack(new Action<string>(CharacterGetCallback));
		Send(HTTPServerType.ServerType_Game, CharacterDetail, false);
	}
	
	private void CharacterGetCallback(string data)
	{													
		EFCharacterDetail.Ack CharacterList = NJson.Decode<EFCharacterDetail.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetCharacterList(CharacterList.characters);
	}
	#endregion characterList
	#region Shop
    
	public void VipLuckyBoxGetGoodsReq()
	{
		// Fetches only when no VIP box goods are cached or the cached ones have no time left.
		if(Singleton<GameManager>.instance.NetdataManager.GetNetData().vipBoxGoodsAck == null || Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxLeftTime() <= 0.0f )
		{
			EFShopGetVipBoxGoods.Req ShopGetVipBoxGoodsReq = new EFShopGetVipBoxGoods.Req();
			ShopGetVipBoxGoodsReq.SetCallBack(new Action<string>(VipBoxGetGoodsCallback));			
			Send(HTTPServerType.ServerType_Game, ShopGetVipBoxGoodsReq, false );
		}
	}

	private void VipBoxGetGoodsCallback( string data )
	{
		EFShopGetVipBoxGoods.Ack vipBoxGetGoodsAck = NJson.Decode<EFShopGetVipBoxGoods.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetNetData().vipBoxGoodsAck = vipBoxGetGoodsAck;
		EventListener.TriggerEvent("VipBoxGetGoodsCallback");

	}

	/// <summary>
	/// Sends one request per category in the group, each answered separately by
	/// ShopGetGoodsCallback.
	/// </summary>
	public void ShopGetGoodsReqByCategoryGroup(int categoryGroup, int isRefresh = 0)
	{
		RowDataContainer.ShopCategory.DataSegment[] datasegslot = TableManager.GetShopCategoryByCategoryGroup(categoryGroup);
		for(int i=0;i<datasegslot.Length;i++)
		{
			ShopGetGoodsReq(datasegslot[i].Category_Type, isRefresh);
		}
	}

	public void ShopGetGoodsReq(int categoryType, int isRefresh)
	{
		EFShopGetGoods.Req ShopGetGoodsReq = new EFShopGetGoods.Req();
		ShopGetGoodsReq.category = categoryType;
		ShopGetGoodsReq.refresh = isRefresh;
		
		ShopGetGoodsReq.SetCallBack(new Action<string>(ShopGetGoodsCallback));
        
		Send(HTTPServerType.ServerType_Game, ShopGetGoodsReq, false);
	}

	private void ShopGetGoodsCallback(string data)
	{
		EFShopGetGoods.Ack ShopGetGoodsAck = NJson.Decode<EFShopGetGoods.Ack>(data);

		// Replies for categories 15 and 29 clear the matching "able to get list" flag.
		if(ShopGetGoodsAck.category == 15)
		{
			Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList = false;
		}

		if(ShopGetGoodsAck.category == 29)
		{
			Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList = false;
		}
		// The cached goods for a category are replaced or added, so the dictionary holds one reply
		// per category.
		if( Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic.ContainsKey( ShopGetGoodsAck.category ) )
		{
			Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic[ShopGetGoodsAck.category] = ShopGetGoodsAck;
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic.Add( ShopGetGoodsAck.category, ShopGetGoodsAck );
		}

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo( ShopGetGoodsAck.asset, true);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ShopGetGoodsAck.vip);

		Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen(null, null);
		Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen(null, null);

		// "ShopGetGoodsCallback" fires only when the category still has time left.
		if(Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime( ShopGetGoodsAck.category ) <= 0) return;
		EventListener.TriggerEvent("ShopGetGoodsCallback", ShopGetGoodsAck.category);
	}
	/// <summary>
	/// goodsInfoIndex -1 buys a table item by index; any other value buys an entry from the server
	/// goods list for the category. A USD-priced table item goes through in-app payment only on the
	/// WELMEZA platform type; on any other platform type it does nothing.
	/// </summary>
	public void ShopBuy(int categoryType, int goodsDataIndex, int goodsInfoIndex = -1 )
	{
		// 인앱 구매... table에서 값을 얻어 구매...
		if( goodsInfoIndex == -1 )
		{
			RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex( goodsDataIndex );

			if ( goodsData.Currency == (uint)Define.RESOURCE_DIAMOND_TYPE_USD ) 
			{
            
				if( Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA )
				{
				
					// If in-app setup failed, a market-specific unavailable message is shown and
					// nothing is bought.
					if( Singleton<GameManager>.instance.IsInAppInitSucceed == false )
					{
						if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_SHOP_UNAVAILABLE );
						}
						else if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.OneStore)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(StringDefine.STR_SHOP_UNAVAILABLE_IOS);
						}
						return;
					}
				
                
					// Present goods open the present popup instead of starting a payment.
					if ( goodsData.Category == (uint)Define.Shop.GOODS_PRESENT )
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.PRESENT_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.PRESENT_POPUP_PANEL, goodsData) );
					}
					else 
					{
                        WELVAVEX.EFIAPCheckGoods.Req req = new WELVAVEX.EFIAPCheckGoods.Req();
						RowDataContainer.Market.DataSegment MineMarket = TableManager.GetMarketByGoodsIDAndMarketType(goodsData.Index);
						req.productId = MineMarket.ProductID;
						IAPCheckGoodsReqFunc(req);
					}
				}
			}
			else
			{
				ShopBuyReqByGoodsData(goodsData);
			}

		}
		else // 보석으로 구입하는
		{
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)Define.UISOUND.BUTTON_L]);

            WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo = Singleton<GameManager>.instance.NetdataManager.GetGoodsInfo(categoryType, goodsInfoIndex);
			ShopBuyReqByGoodsInfo(categoryType, goodsInfo);
		}
	}
	public void ShopBuyReqByGoodsData( RowDataContainer.Goods.DataSegment goodsData )
	{
		WELVAVEX.EFShopBuyGoods.Req ReBuyReq = new WELVAVEX.EFShopBuyGoods.Req();
		
		ReBuyReq.category = (int)goodsData.Category;
		ReBuyReq.idx = (int)goodsData.Index;
		
		ReBuyReq.SetCallBack(new Action<string>(ShopBuyCallback));
		
		Send(HTTPServerType.ServerType_Game, ReBuyReq, false);
	}

    public void ShopBuyReqByGoodsInfo(int categoryType, WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		WELVAVEX.EFShopBuyGoods.Req ReShopGetGoodsReq = new WELVAVEX.EFShopBuyGoods.Req();
		
		ReShopGetGoodsReq.category = categoryType;
		ReShopGetGoodsReq.idx = goodsInfo.idx;
		
		ReShopGetGoodsReq.SetCallBack(new Action<string>(ShopBuyCallback));
		
		Send(HTTPServerType.ServerType_Game, ReShopGetGoodsReq, false);
	}
	
	private void ShopBuyCallback(string data)
	{
		WELVAVEX.EFShopBuyGoods.Ack ack = NJson.Decode<WELVAVEX.EFShopBuyGoods.Ack>(data);

		ShopBuyCallback(ack);
	}

	/// <summary>
	/// Updates the account limit for the bought entry, then registers the gains with an action type
	/// chosen by the open panel: VIP info gives marketplace, cash shop gives marketplace plus the
	/// cash account-limit benefit, otherwise the defaults. Then VIP items, assets, the sold entry
	/// and event info are stored.
	/// </summary>
	public void ShopBuyCallback(WELVAVEX.EFShopBuyGoods.Ack ack)
	{
		// 구입정보를 갱신.
		// shopcategory에 구애받지 않고, 구입했으므로 shopcategory에 해당하는 인덱스를 찾아서 변경해줘야한다. in netdataManager
		Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(ack.category, ack.idx, ack.limit, true);

		int actionType = 0;

		if ( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VIP_INFO_PANEL) != null ) {
			actionType = (int)Define.REWARD_ACTION_TYPE.BUY_FROM_MARKETPLACE;
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, actionType);
		} else if ( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL) != null ) {
			actionType = (int)Define.REWARD_ACTION_TYPE.BUY_FROM_MARKETPLACE;
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo( ack.gains, 
				actionType, 0, (int)Define.BENEFIT_OTHER_TYPE.ACCOUNTLIMIT_CASH );
		} else {
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains);
		}

		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		
		Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(ack.category, ack.idx);

		Singleton<GameManager>.instance.EventManager.SetEventInfo( ack.evt );		//서버 구매 연출 이벤트 정보.
	}
	#endregion Shop

	// MarketPlace

	public void IAPCheckGoodsReqFunc(WELVAVEX.EFIAPCheckGoods.Req IAPCheckGoodsReq)
	{
		// The server's product check reply goes to IAPCheckGoodsCallback.
		IAPCheckGoodsReq.SetCallBack(new Action<string>(IAPCheckGoodsCallback));
		Send(HTTPServerType.ServerType_Game, IAPCheckGoodsReq, false);
	}
	
	/// <summary>
	/// After the server confirms the product, the goods are found through the market table, the
	/// store inventory is queried, and on success the purchase starts with the goods' Price_Min,
	/// answered by InappBuyCallBack. Each AddIndicator is matched by the RemoveIndicator at the
	/// start of the next callback.
	/// </summary>
	private void IAPCheckGoodsCallback(string data)
	{
		WELVAVEX.EFIAPCheckGoods.Ack ack = NJson.Decode<WELVAVEX.EFIAPCheckGoods.Ack>(data);

		RowDataContainer.Market.DataSegment MineMarket = TableManager.GetMarketByProductID(ack.productId);

		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex( MineMarket.GoodsID);
		
		List<string> productList = new List<string>();
		productList.Add(ack.productId);
		
		
		Debug.Log ("==> QueryInventory");
		AddIndicator(0);
        DradevoInAppManager.QueryInventory(productList, delegate(DradevoInventory inven, DradevoException exception){
			RemoveIndicator();
			Debug.Log ("<== QueryInventory :: inven =" + inven + ", exception =" + exception);
			if(inven != null ) {
				List<DradevoInAppItem> inAppItemList = inven.getInventory();
				if(inAppItemList != null ) {
					Debug.Log ("inAppItemList count =" + inAppItemList.Count);
					foreach(DradevoInAppItem inApp in inAppItemList) {
						Debug.Log ("inApp = " + inApp.ToString());
					}
				} else {
					Debug.Log ("inAppItemList is null");
				}
			}
			if(exception == null) {
				Debug.Log ("==> BuyItem");
				AddIndicator(0);
				DradevoInAppManager.BuyItem(ack.productId, goodsData.Price_Min, "inapp", InappBuyCallBack);
			} else {
				// 조회에 실패함 핸들링 합니다
				Debug.Log("QueryInventory Failed!!");
				// A failed inventory query shows the market-specific unavailable message and stops
				// the purchase.
				if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_SHOP_UNAVAILABLE );
				}
				else if(Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.OneStore)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(StringDefine.STR_SHOP_UNAVAILABLE_IOS);
				}
			}
		});
	}

	/// <summary>
	/// Success sends the payment key to the server to claim rewards. Failure shows a cancel message
	/// and starts the induction payment checks that match whichever of the main or shop panel is
	/// open.
	/// </summary>
	public void InappBuyCallBack(string paymentKey, DradevoException buyItemException) {
		Debug.Log ("<== BuyItem :: paymentKey =" + paymentKey + ", exception =" + buyItemException);
		RemoveIndicator();
		if (buyItemException == null) {
			// 구매 아이템 지급 (sub 결제 호출)
			Debug.Log("Buy Item");
			ReqIAPGainRewards(paymentKey);
		} else {
			// 구매 실패 구매 오류 메세지 출력
			Debug.Log("Buy Item Failed!!");
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_BUY_DIAMOND_CANCEL );

			if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null )
			{
				Singleton<GameManager>.instance.inductionPaymentManager.CheckStart( 
					InductionPaymentManager.START_TYPE.DATE_NONE,
					InductionPaymentManager.START_TYPE.DATE_LEVEL,
					InductionPaymentManager.START_TYPE.DATE_BUY,
					InductionPaymentManager.START_TYPE.DATE_VIP,
					InductionPaymentManager.START_TYPE.DATE_MONTLY,
					InductionPaymentManager.START_TYPE.DATE_FUND );
			}
			if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL) != null )
			{
				Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(
					InductionPaymentManager.START_TYPE.DATE_SHOP );
			}
		}
	}
	/// <summary>
	/// Same success path as InappBuyCallBack but it removes no indicator, and a failure is only
	/// logged.
	/// </summary>
	public void PromotionCallBack(string paymentKey, DradevoException buyItemException) {
		Debug.Log ("<== BuyItem :: paymentKey =" + paymentKey + ", exception =" + buyItemException);
		if (buyItemException == null) {
			// 구매 아이템 지급 (sub 결제 호출)
			Debug.Log("Buy Item");
			ReqIAPGainRewards(paymentKey);
		} else {
			// 프로모션 없이 넘어감.
			Debug.Log("Promotion Item Failed!!");
		}
	}

	/// <summary>
	/// The payment key is sent as the receipt; the reply goes to IAPGainRewardsReqCallback.
	/// </summary>
	public void ReqIAPGainRewards(string paymentKey)
	{
		WELVAVEX.EFIAPGainRewards.Req IAPGainRewards = new WELVAVEX.EFIAPGainRewards.Req();
		IAPGainRewards.receipt = paymentKey;
        
		IAPGainRewards.SetCallBack(new Action<string>(IAPGainRewardsReqCallback));
		Send(HTTPServerType.ServerType_Game, IAPGainRewards);
	}
	
	/// <summary>
	/// The VIP grade and points are stored in both branches; the level-up panel opens only when the
	/// new grade is higher. A gift sent to the mailbox shows a message; otherwise the basic and
	/// benefit rewards are registered as marketplace purchases.
	/// </summary>
	private void IAPGainRewardsReqCallback(string data)
	{
		WELVAVEX.EFIAPGainRewards.Ack ack = NJson.Decode<WELVAVEX.EFIAPGainRewards.Ack>(data);
		if( ack.basic.periods.Count > 0 )
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_DAILY_REWARD_INFO );
		}
		if( Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < ack.vip.grade )
		{
			Singleton<GameManager>.instance.NetdataManager.SetVIP(ack.vip.grade, ack.vip.points);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_LEVELUP_PANEL, new BaseUIRelayData(UI_PANEL.VIP_LEVELUP_PANEL, ack.vip.grade) );
		}
		else 
			Singleton<GameManager>.instance.NetdataManager.SetVIP(ack.vip.grade, ack.vip.points);

		if( ack.recvGift == 1 )
		{

			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_IN_D_MAILBOX );
		}
		else
		{

			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.basic, (int)Define.REWARD_ACTION_TYPE.BUY_FROM_MARKETPLACE);
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.benefit, (int)Define.REWARD_ACTION_TYPE.BUY_FROM_MARKETPLACE);
		}
		// goodsId 0 skips the account limit update and the purchase stat; otherwise the stat JSON
		// carries the goods' Price_Min and the account level.
		if( ack.goodsId != 0 ) //not Promotion
		{
			RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex((int)ack.goodsId);
			if( goodsData != null )
			{
				Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit( goodsData.Account_Limit, ack.limit );

				// 신규결재는 여기서 실행됩니다. (상품 구입구간)
				LDStatsCollector.CollectStats("Purchase", "{ \"price\": \"" + goodsData.Price_Min.ToString() + "\", \"level\": \"" + Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString() + "\" }"); 
			}
		}
	}

	// END MarketPlace
	//2018.05. 친구
	public void FriendTDataReq()
	{
		// The cached friend data version is sent; a reply with request == 1 makes FriendTDataAck
		// fetch the full list, otherwise the reply is applied as an update.
		WELVAVEX.EFFriendTData.Req FriendTDataReq = new WELVAVEX.EFFriendTData.Req();
		FriendTDataReq.version = Singleton<GameManager>.instance.NetdataManager.GetNetData().friendsList.version;
		FriendTDataReq.SetCallBack(new Action<string>(FriendTDataAck));
		
		Send(HTTPServerType.ServerType_Game, FriendTDataReq, false); 
	}
	
	private void FriendTDataAck(string data)
	{
		WELVAVEX.EFFriendTData.Ack ack = NJson.Decode<WELVAVEX.EFFriendTData.Ack>(data);
		if(ack.request == 1)
		{
			WELVAVEX.EFFriendsList.Req FriendsListReq = new WELVAVEX.EFFriendsList.Req();
			FriendsListReq.SetCallBack(new Action<string>(FriendsListAck));
			
			Send(HTTPServerType.ServerType_Game, FriendsListReq, false); 
		}
		else 
		{
			Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(ack);
			EventListener.TriggerEvent("CheckFriendNewLabel"); 
		}
	}
	
	private void FriendsListAck(string data)
	{
		WELVAVEX.EFFriendsList.Ack ack = NJson.Decode<WELVAVEX.EFFriendsList.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetFriendsList(ack);
		
		EventListener.TriggerEvent("CheckFriendNewLabel"); 
	}

	//2018.06 길드레이드 (Trial - 방어덱)
	public void ClanDungeonListReq()
	{
		// Requests the joined clan's dungeon list; the reply is stored and "CheckGuildNewLabel"
		// fires.
		WELVAVEX.EFClanDungeonList.Req ClanDungeonListReq = new WELVAVEX.EFClanDungeonList.Req();
		ClanDungeonListReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		ClanDungeonListReq.SetCallBack(new Action<string>(ClanDungeonListAck));

		Send(HTTPServerType.ServerType_Game, ClanDungeonListReq, false); 
	}
	
	private void ClanDungeonListAck(string data)
	{
		WELVAVEX.EFClanDungeonList.Ack ack = NJson.Decode<WELVAVEX.EFClanDungeonList.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetClanStage(ack);

		EventListener.TriggerEvent("CheckGuildNewLabel");
	}

	#region 주간소울박스
	/// <summary>
	/// Skips the request while a box index is cached and its end date has not passed. With index 0
	/// it sends only when some weekly table entry has begin &lt; local time &lt; end, using
	/// DateTime.Parse on the table strings. A given callBack replaces the default handler.
	/// </summary>
	public void CheckWeeklyGachaBoxUpdate(Action<string> callBack = null)
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex != 0
			&& Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate >= Singleton<GameManager>.instance.NetdataManager.GetServerTime())
		{
			return;
		}

		if(Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex == 0)
		{
			RowDataContainer.FastSaleShop.DataSegment[] weeklyGacha = TableManager.GetFastSaleShopArrayByCategory(GachaDefine.WEEKLY_GACHA_CATEGORY);

			if(weeklyGacha == null) return;

			bool bLoad = false;
			foreach(RowDataContainer.FastSaleShop.DataSegment weekly in weeklyGacha)
			{
				DateTime BeginDate = DateTime.Parse(weekly.BeginDate);
				DateTime EndDate = DateTime.Parse(weekly.EndDate);
				if(BeginDate < Singleton<GameManager>.instance.NetdataManager.GetLocalTime()
				   && EndDate > Singleton<GameManager>.instance.NetdataManager.GetLocalTime())
					bLoad = true;
			}

			if(!bLoad) return;
		}

		EFShopGetSoulBoxGoods.Req weeklyGachaBoxReq = new EFShopGetSoulBoxGoods.Req();

		if(callBack == null) weeklyGachaBoxReq.SetCallBack(ReceiveWeeklyGachaBoxList);
		else weeklyGachaBoxReq.SetCallBack(callBack);

		weeklyGachaBoxReq.refresh = 0;
		Send(HTTPServerType.ServerType_Game, weeklyGachaBoxReq, false); 
	}

	/// <summary>
	/// Sends refresh 1 by default, or 0 when bRefresh is false.
	/// </summary>
	public void ResetWeeklyGachaBox(bool bRefresh = true)
	{
		EFShopGetSoulBoxGoods.Req weeklyGachaBoxReq = new EFShopGetSoulBoxGoods.Req();
		weeklyGachaBoxReq.SetCallBack(ReceiveWeeklyGachaBoxList);
		weeklyGachaBoxReq.refresh = (bRefresh) ? 1 : 0;
		Send(HTTPServerType.ServerType_Game, weeklyGachaBoxReq, false); 
	}

	private void ReceiveWeeklyGachaBoxList(string data)
	{
		EFShopGetSoulBoxGoods.Ack ack = NJson.Decode<EFShopGetSoulBoxGoods.Ack>(data);

		// retry == 2 shows an error, moves to the main panel if the gacha panel is open, and keeps
		// the cached box.
		if(ack.retry == 2)
		{
			if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
			}
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(StringDefine.STR_WEEKLY_SOULBOX_ERROR);
			return;
		}

		// The box index, dates, goods list, pick gauge, shift count and assets all come from this
		// reply.
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex = ack.idx;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaStartDate = ack.startDate;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate = ack.endDate;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList.Clear();
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList = ack.goodsList;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaGauge = ack.pickCount;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaShiftCount = ack.shift;
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		EventListener.TriggerEvent("WeeklyGachaInfoUpdate");
	}
	#endregion

	public void BuySkillPoint()
	{
		// Uses the first goods of the SP category and checks its currency, price and BuyID; when
		// short, the message and shop link name diamonds.
		RowDataContainer.Goods.DataSegment one_data = TableManager.GetGoodsByCategory((int)Define.Shop.GOODS_SP)[0];
		if(Singleton<GameManager>.instance.NetdataManager.CheckCurrency((int)one_data.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(one_data), one_data.BuyID) == false)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( StringDefine.STR_NOT_ENOUGH_MOVE_SHOP,
			                                                               new object[]{Util.GetCurrencyName(CURRENCY.DIAMOND),Util.GetCurrencyName(CURRENCY.DIAMOND)},  
			                                                               ()=>
			                                                               {Util.ShowCurrencyShop(CURRENCY.DIAMOND); },
			                                                               null
			                                                               );
			return;
		}
		
		WELVAVEX.EFSkillPointBuy.Req packet = new WELVAVEX.EFSkillPointBuy.Req();
		packet.SetCallBack(new Action<string>(this.BuySkillPointAck));
		Send(HTTPServerType.ServerType_Game, packet, false);
	}
	
	/// <summary>
	/// Stores the new skill point count and assets.
	/// </summary>
	private void BuySkillPointAck(string data)
	{
		WELVAVEX.EFSkillPointBuy.Ack ack = NJson.Decode<WELVAVEX.EFSkillPointBuy.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetTimeGenAsset((int)Define.Asset.SKILL_POINT, ack.skillPoint);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
	}

	#region StashBox
	public void StashBoxRefreshReq(Item LackItem)
	{
		WELVAVEX.EFStashBoxGet.Req req = new WELVAVEX.EFStashBoxGet.Req();

		// lackItem is sent only for a non-null item with a non-zero idx.
		if ( LackItem != null && LackItem.idx != 0 )
			req.lackItem = LackItem;
			
		req.SetCallBack(StashBoxRefreshAck);
		Send(HTTPServerType.ServerType_Game, req, false);
	}
	
	private void StashBoxRefreshAck(string data)
	{
		// The reply's stash box replaces the stored one.
		WELVAVEX.EFStashBoxGet.Ack ack = NJson.Decode<WELVAVEX.EFStashBoxGet.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetStashBox(ack._stashBox);
	}
	#endregion
    
    /// <summary>
    /// Handles a costume purchase reply: hides the costume info panel, runs the shared buy
    /// processing through the singleton's network manager, then refreshes the costume tab of the
    /// character info panel, which must be open.
    /// </summary>
    public void EFCostumeBuyAck(string data)
    {
		WELVAVEX.EFShopBuyGoods.Ack ack = NJson.Decode<WELVAVEX.EFShopBuyGoods.Ack>(data);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.COSTUME_INFO_PANEL);
		Singleton<GameManager>.instance.NetworkManager.ShopBuyCallback(ack);
        
        CharacterInfoPanel cip = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();
		cip.GetTabItem(CharacterInfoPanel.TAB.COSTUME).GetComponent<CharacterInfoTabCostume>().UpdateListItem();
    }
}
