/*
 * Runs the heroes battle screen for the current week. It fills the stage entries from the week's
 * daily stage table, shows the first stage's boss as a 3D model with its class, type, attribute
 * and position, and keeps the reset timer and remaining entry count up to date. Init draws the
 * panel and starts a coroutine that refreshes this text once a second. Selecting an entry
 * highlights it and, if entries remain, stores the dungeon and stage in GamedataManager and opens
 * the stage enter panel.
 */
using UnityEngine;
using System.Collections;

public class HeroesBattleMainPanel : BasePanel {
	
	public GameObject Character3DRoot;
	public GameObject Character3DPrefab;
	private Common_3dCharacter Common3dChar;
	
	public UILabel CharacterName;
	public UISprite Type;
	public UILabel TypeValue;
	public UISprite Attridute;
	public UILabel AttriduteValue;
	public UISprite Position;
	public UILabel PositionValue;
	
	public HeroesBattleList[] heroesBattleList = new HeroesBattleList[5];
	
	public UILabel countLabel;
	public UILabel resetTimeLabel;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");		
		ShowPanel();
		
		StartCoroutine("UpdatePerSecond");
	}
	
	void ShowPanel()
	{
		RowDataContainer.DailyStage.DataSegment[] dailyStageList = TableManager.GetDailyStageByWeekAndType(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), DAILY_STAGE_TYPE.HEROES_BATTLE);
		// With no heroes battle stage this week, the panel backs out through the asset panel's
		// back action and draws nothing.
		if(dailyStageList.Length == 0)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SelectBack();
			return;
		}
		
		// Only the first daily stage row is used, and its Value is the dungeon ID. Each list entry
		// takes the stage at its own index, and any extra entries are hidden; for example, 3
		// stages with 5 entries fill entries 0 to 2 and hide 3 and 4.
		RowDataContainer.StageInfo.DataSegment[] tempStageInfo = TableManager.GetStageInfoByDungeonID(dailyStageList[0].Value);
		for(int i = 0; i < heroesBattleList.Length; i++)
		{
			if(i <= tempStageInfo.Length - 1)
			{
				heroesBattleList[i].Set(tempStageInfo[i], i + 2);
			}
			else
			{
				heroesBattleList[i].gameObject.SetActive(false);
			}
		}
		
		UpdateResetTime();
		
		// The model shows the first stage's boss at a fixed grade of 6, while the other Character
		// fields keep their defaults.
		RowDataContainer.LinkInfo.DataSegment bossLinkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(tempStageInfo[0].StageID, (int)MONSTER_GRADE.BOSS);
		LDCharacterProperty charData = new LDCharacterProperty(bossLinkInfo.MonsterGroupID, bossLinkInfo.Monster_Rank, 0);
		WELVAVEX.Character charInfo = new WELVAVEX.Character();
		charInfo.charGrp = charData.Evolution_Group_Index;
		charInfo.grade = 6;
		SetCharacter(charInfo);
	}

	/// <summary>
	/// Restarts itself by name after each one-second wait, so the loop runs until it is stopped by
	/// that name or the GameObject is deactivated.
	/// </summary>
	IEnumerator UpdatePerSecond()
	{
		yield return new WaitForSeconds(1);
		UpdateResetTime();
		StartCoroutine("UpdatePerSecond");
	}
	
	void UpdateResetTime()
	{
		// The reset time shown is one day after the stored reset date.
		resetTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_4",false), Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1)));
		countLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_3",false), Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount().ToString());
	}
	
	void SetCharacter(WELVAVEX.Character charInfo)
	{
		LDCharacterProperty charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
		
		// Both branches call Set3dCharacter with the same arguments; the first one also creates
		// the model under Character3DRoot.
		if(null == Common3dChar) {
			GameObject obj = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
			Common3dChar = obj.GetComponent<Common_3dCharacter>();
			
			Common3dChar.Set3dCharacter(
				Common_3dCharacter.Type.NONE_TITLE, 
				charData.Evolution_Group_Index, 
				charInfo.grade, 
				charInfo.costume.id, 
				charInfo.level, 
				charInfo.spirit, 
				null
			);
		}
		else
		{
			Common3dChar.Set3dCharacter(
				Common_3dCharacter.Type.NONE_TITLE, 
				charData.Evolution_Group_Index, 
				charInfo.grade, 
				charInfo.costume.id, 
				charInfo.level, 
				charInfo.spirit, 
				null
			);
		}
		
		CharacterName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_Sparring_Dungeon_UI_2", false), charData.ClassName);
		Type.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero);
		TypeValue.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
		AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute);
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);
	}
	
	public void SelectList(GameObject go)
	{
		for(int i = 0; i < heroesBattleList.Length; i++)
		{
			// Highlights only the selected entry through its SelectSprite child; this happens even
			// when no entries remain.
			heroesBattleList[i].transform.FindChild("SelectSprite").gameObject.SetActive(heroesBattleList[i].gameObject == go);
		}
		
		// Entering requires a positive remaining count; otherwise only the retry message is shown.
		if(Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount() > 0)
		{
			Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(go.GetComponent<HeroesBattleList>().stageInfo.DungeonID));
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(go.GetComponent<HeroesBattleList>().stageInfo);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, new BaseUIRelayData(UI_PANEL.STAGE_MAP_ENTER_PAENL, go.GetComponent<HeroesBattleList>().stageInfo));
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Hero_Sparring_Dungeon_Retry");
		}
	}
}
