/*
 * Shows the stage-failure screen with advice items and a way back to the lobby. Init reads the
 * game-end reply from the relay array and the last selected stage, wires the two buttons and fills
 * the grid from the stage's advice arrays. Leaving first passes the end result to NetworkManager
 * through SetEndInfo. It then reserves a loading state that returns to the lobby panel matching
 * the dungeon mode.
 */
using UnityEngine;
using WELVAVEX;
using System.Collections.Generic;

public class StageFailPanel : BasePanel
{
	public GameObject StatisticsButton;
	public GameObject CloseButton;
	
	public UIGrid Grid;
	public GameObject StageFailReforgePref;
	public GameObject StageFailCharacterPref;
	public GameObject StageFailAttributePref;
	public GameObject StageFailMakePref;
	public GameObject StageFailTrainningPref;
	public GameObject StageFailJewelPref;
	public GameObject StageFailPackagePref;
	private WELVAVEX.GameEnd.Ack endAck;
	private RowDataContainer.StageInfo.DataSegment stageData;

	public override void Init( UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		// The relay value must be an object array whose first element is the end reply; SetEndInfo
		// later casts that reply to a mode-specific type.
		object[] relayValue = data.relayValue as object[];
		endAck = (relayValue[0] as WELVAVEX.GameEnd.Ack);
		this.stageData = GameManager.instance.GamedataManager.GetLastSelectDungeonStageData ().StageData;

		UIEventListener.Get(this.StatisticsButton).onClick = this.StatisticsButtonClick; 
		UIEventListener.Get(this.CloseButton).onClick = this.ExitClick;

		SetGrid();
	}

	private void SetGrid()
	{
		// Clears items left from any earlier fill before new ones are added.
		Util.RemoveAllChild(Grid.gameObject, false);

		bool packageOn = false;
		// Advice type 9 adds a single package item, placed first, but only when stage-fail offers
		// exist. The loop stops at the first such match.
		for (int i=0;i<stageData.AdviceType.Length;i++)
		{
			if(stageData.AdviceType[i] == 9)
			{
				List<RowDataContainer.InductionPayment.DataSegment> list =  GameManager.instance.inductionPaymentManager.GetInductionPaymentList (new InductionPaymentManager.START_TYPE[]{ InductionPaymentManager.START_TYPE.DATE_STAGE_FAIL });
				if(list != null && list.Count > 0)
				{
					packageOn = true;
					StageFailItem stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailPackagePref ).GetComponent<StageFailPackageItem>();
					// AdviceValue1 and AdviceValue2 are read at the same index as AdviceType, so
					// they need at least as many entries.
					stageFailItem.Set(stageData.AdviceType[i],stageData.AdviceValue1[i],stageData.AdviceValue2[i], endAck, stageData);
					break;
				}
			}
		}
		for (int i=0;i<stageData.AdviceType.Length;i++)
		{
			// When a package is shown, only the first two advice entries are used, so the grid
			// holds at most three items. Without a package, every entry is considered.
			if (packageOn && i>=2)
			{
				break;
			}
			StageFailItem stageFailItem = null;
			// Types missing from this switch, such as 0, 9 or 10, create nothing here.
			switch(stageData.AdviceType[i])
			{
			case 1:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailTrainningPref ).GetComponent<StageFailTrainningItem>();
				break;
			case 2:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailReforgePref ).GetComponent<StageFailReforgeItem>();
				break;
			case 3:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailMakePref ).GetComponent<StageFailMakeItem>();
				break;
			case 4:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailAttributePref ).GetComponent<StageFailAttributeItem>();
				break;
			case 5:
			case 6:
			case 7:
			case 8:
			case 12:
			case 13:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailCharacterPref ).GetComponent<StageFailCharacterItem>();
				break;
			case 11:
				stageFailItem = NGUITools.AddChild( Grid.gameObject, StageFailJewelPref ).GetComponent<StageFailJewelItem>();
				break;
			}
			if(stageData.AdviceType[i]!=0 && stageFailItem != null)
			{
				stageFailItem.Set(stageData.AdviceType[i],stageData.AdviceValue1[i],stageData.AdviceValue2[i], endAck, stageData);
			}
		}
		Grid.Reposition();
	}

	public static void SetEndInfo(WELVAVEX.GameEnd.Ack _endAck, RowDataContainer.StageInfo.DataSegment _stageData)
	{
		// Only dungeon modes 1, 1001, 3001 and 3101 pass end info, and any other mode does
		// nothing. Each branch casts the reply to that mode's acknowledgement type.
		int dungeonMode = GameManager.instance.GamedataManager.GetDungeonMode();
		if (dungeonMode == 1)
		{
			GameManager.instance.NetworkManager.SetNormalGameEndInfo(_stageData.StageID, (_endAck as WELVAVEX.EFDungeonGameEnd.Ack));
		}
		else if (dungeonMode == 1001)
		{
			GameManager.instance.NetworkManager.SetTowerGameEndInfo(_stageData.StageID, (_endAck as WELVAVEX.EFTowerGameEnd.Ack));
		}
		else if (dungeonMode == 3001)
		{
			if( ((_endAck as WELVAVEX.EFAncientGameEnd.Ack).success) != 0) //성공했을때
				GameManager.instance.NetworkManager.SetWeeklyGameEndInfo(_stageData.StageID, (_endAck as WELVAVEX.EFAncientGameEnd.Ack));
		}
		else if (dungeonMode == 3101)
		{
			GameManager.instance.NetworkManager.SetSTDungeonGameEndInfo(_stageData.StageID, (_endAck as WELVAVEX.EFSTDungeonGameEnd.Ack));
		}
	}

	private void ExitClick(GameObject go)
	{
		// SetEndInfo runs before the mode check. A mode outside the four below still calls it, but
		// then neither passes info nor leaves the panel.
		SetEndInfo(this.endAck, this.stageData);
		int dungeonMode = GameManager.instance.GamedataManager.GetDungeonMode();
		if (dungeonMode == 1)
		{
			//로비로 돌아가기
			GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[]{
					"Lobby",
					UI_PANEL.STAGE_MAP_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY
				});
			GameManager.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (dungeonMode == 1001)
		{
			//로비로 돌아가기
			object myTowerType = TableManager.GetDailyStageByValue(this.stageData.DungeonID).Attribute;
			// The tower mode also passes null and the tower's attribute as extra load arguments.
			// The attribute is looked up in the daily stage table by the stage's dungeon id.
			GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[]{
					"Lobby",
					UI_PANEL.HEROES_TOWER_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					myTowerType
				});
			GameManager.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (dungeonMode == 3001)
		{
			//로비로 돌아가기
			GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[]{
					"Lobby",
					UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY
				});
			GameManager.instance.SceneManager.LoadLevel("GameLoading");
		}
		else if (dungeonMode == 3101)
		{
			//로비로 돌아가기
			GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[]{
					"Lobby",
					UI_PANEL.HEROES_BATTLE_MAIN_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY
				});
			GameManager.instance.SceneManager.LoadLevel("GameLoading");
		}
	}

	public override void OnEscape ()
	{
		// Escape leaves exactly as the close button does; ExitClick never reads its button
		// argument.
		ExitClick(null);
	}

	private void StatisticsButtonClick(GameObject go)
	{
		// An open auto-play panel is hidden before the battle statistics panel is shown.
		if (GameManager.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
		{
			GameManager.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
		}
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL);
	}
}
