/*
 * Shows the defeat popup for a dungeon stage and sends the player back to the lobby. Init takes
 * the server's end response from the relay data and the last selected stage, fills in the title
 * and retry cost, and wires up the buttons. CharacterClick and ExitClick both branch on the
 * current dungeon mode. Each passes endAck to the NetworkManager as that mode's response type,
 * reserves a GameLoading state naming the lobby panel to open, and then loads the GameLoading
 * scene.
 */
using UnityEngine;
using System;
using TextInterpretor;
using WELVAVEX;

/// <summary>
/// 공통으로 사용되는 게임 패배 팝업.
/// </summary>
public class BaseFailResultPanel : BasePanel
{
	//타이틀
	public UILabel	stageNameLabel;

	//조력자
	public GameObject CharacterButton;
	public UILabel CharacterLabel;

	//하단버튼
	public UISprite retryCurrencyIconSprite;
	public UILabel	retryCurrencyCountLabel;

	//나가기
	public GameObject exitButton;

	public GameObject cancleButton;

	//업그레이드 버튼
	public GameObject itemUpgradeButton;

	//제작 버튼
	public GameObject itemProductButton;

	//스킬 강화 버튼
	public GameObject skillUpgradeButton;

	/// <summary>
	/// Kept as the base response type; each game-mode branch casts it with as to its own response
	/// type, which yields null when the stored response is of another type.
	/// </summary>
	protected GameEnd.Ack endAck;
	protected RowDataContainer.StageInfo.DataSegment stageData;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// There is no null check here: data and relayValue must be set, and relayValue must be an
		// object[] whose first item is the end response.
		var values = data.relayValue as object[];

		endAck = values[0] as GameEnd.Ack;

		stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		SetTitle();
		SetBotButton();

		UIEventListener.Get(CharacterButton).onClick = CharacterClick;
		UIEventListener.Get(exitButton).onClick = ExitClick;
		// Cancel and exit share one handler, so closing the popup takes the same mode-based return
		// as exiting.
		UIEventListener.Get(cancleButton).onClick = ExitClick;

		CharacterLabel.text = LDStringParser.Format(TableManager.ParseUICode(CharacterLabel.text, false));

		// The helper button is shown only while CheckMainQuest returns false.
		CharacterButton.SetActive(Singleton<GameManager>.instance.QuestManager.CheckMainQuest() == false);

		//강화 버튼 도움말 추가.
		Singleton<GameManager>.instance.UIManager.RegistHelpPopup(itemUpgradeButton, 4);

		//제작 버튼 도움말 추가.
		Singleton<GameManager>.instance.UIManager.RegistHelpPopup(itemProductButton, 5);

		//스킬 강화 버튼 도움말 추가.
		Singleton<GameManager>.instance.UIManager.RegistHelpPopup(skillUpgradeButton, 13);
		
		Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL);
	}

	protected virtual void SetTitle()
	{
		stageNameLabel.text = stageData.StageName;
	}

	/// <summary>
	/// 조력자 획득 버튼.
	/// </summary>
	/// <param name="go">Go.</param>
	protected virtual void CharacterClick(GameObject go)
	{
		// When the character content is not usable the method returns before storing any end info
		// or changing scenes.
		if(ContentOpenManager.IsUseableContennt(ContentOpenManager.ConentType.CONTENT_CHARACTER, true) == false)
			return;

		int gameMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

		if (gameMode == (int)GAME_TYPE.NORMAL)
		{
			Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(stageData.StageID, endAck as EFDungeonGameEnd.Ack);
		}
		else if (gameMode == (int)GAME_TYPE.TOWER)
		{
			Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, endAck as EFTowerGameEnd.Ack);
		}
		else if (gameMode == (int)GAME_TYPE.ANCIENT)
		{
			// In the ancient mode the end info is stored only when the response's success field is
			// non-zero; the scene change below happens either way.
			if ((endAck as EFAncientGameEnd.Ack).success != 0)
				Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(stageData.StageID, endAck as EFAncientGameEnd.Ack);
		}
		else if (gameMode == (int)GAME_TYPE.ST_DUNGEON)
		{
			Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(stageData.StageID, endAck as EFSTDungeonGameEnd.Ack);
		}

		// The reserved array gives the scene name, the panel to open there and the load type; this
		// path opens the lobby on the character list rather than on the mode's own map.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[3] {"Lobby", UI_PANEL.CHARACTER_LIST_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY});
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}

	protected virtual void ExitClick(GameObject go)
	{
		// Same mode dispatch as CharacterClick, but each mode returns to its own lobby panel; a
		// mode outside these four leaves the popup open and loads nothing.
		int gameMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

		//클리어 전투 진행 후 나갈경우.
		if (gameMode == (int)GAME_TYPE.NORMAL)
		{
			Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(stageData.StageID, endAck as EFDungeonGameEnd.Ack);

			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[3] {"Lobby", UI_PANEL.STAGE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY});
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (gameMode == (int)GAME_TYPE.TOWER)
		{
			Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, endAck as EFTowerGameEnd.Ack);

			// The tower return also needs the attribute of the daily stage for this dungeon. It is
			// passed as the fifth reserve item, with the fourth left null.
			object dayAttribute = TableManager.GetDailyStageByValue(stageData.DungeonID).Attribute;

			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[5] {"Lobby", UI_PANEL.HEROES_TOWER_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, dayAttribute});
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (gameMode == (int)GAME_TYPE.ANCIENT)
		{
			if ((endAck as EFAncientGameEnd.Ack).success != 0)
				Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(stageData.StageID, endAck as EFAncientGameEnd.Ack);
			
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[3] {"Lobby", UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY});
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (gameMode == (int)GAME_TYPE.ST_DUNGEON)
		{
			Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(stageData.StageID, endAck as EFSTDungeonGameEnd.Ack);

			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[3] {"Lobby", UI_PANEL.HEROES_BATTLE_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY});
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
	}

	protected virtual void SetBotButton()
	{
		// The retry cost shown is the stage's energy spend.
		retryCurrencyCountLabel.text = stageData.EnergySpend.ToString();
	}

	/// <summary>
	/// 안드로이드 전용. 에스케이프 버튼 기능 정의
	/// </summary>
	public override void OnEscape()
	{
		// Back/escape takes the same path as the exit and cancel buttons.
		ExitClick(null);
	}
}
