/*
 * Shows the end-of-battle result screen for every game mode and sends the player on from it. Init
 * reads the mode id and the server's end-game ack from the relay data and stores the ack in the
 * field for that mode. It resets every animated group through InitAnimation, starts the victory or
 * defeat title sequence, and fills in the stage name, rewards, records or scores and the button
 * row. The title sequence runs on tweens and timers; when it finishes it calls ShowEtcObj, which
 * reveals only the groups the setup step turned on and then slides the buttons in one at a time.
 * The button handlers use dungeonMode and the stored ack to record end-of-game data, retry,
 * advance, open statistics or reserve the next lobby panel before loading the loading scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ResultPanel : BasePanel
{

	/// <summary>
	/// Final scale of each reward item. It is passed to the reward builder and is also the end
	/// value of the item pop-in tween in SetRewardScrollItemAni, so the two agree.
	/// </summary>
	private float commonItemSize = 0.85f;
	/// <summary>
	/// NGUI inline color tags. SetRecordGroup wraps each label segment in one of these and closes
	/// it with "[-]", so one label can carry several colors.
	/// </summary>
	private string whiteColorToString = "[FFFFFF]";
	private string grayColorToString = "[A2A2A2]";
	private string redColorToString = "[FF683F]";
	private string skyColorToString = "[83FFE6]";
	private string greenColorToString = "[8FFF35]";


	public GameObject TitleGroup;

	//별 Obj
	public UIGrid StarGrid;
	public UISprite TitleSparkSprite;
	//베틀 승리 또는 패배
	public GameObject TitleBgGroup;
	public GameObject TitleBgEffGroup;
	public UILabel TitleLabel;
	public UILabel TitleAniLabel;
	//베틀 승리, 베틀 패배 꾸미기
	public GameObject TitleDecoGroup;
	public GameObject[] TitleDecoWings;
	//베틀 패배
	public GameObject FailTitleGroup;
	public GameObject FailTitleBgGroup;
	public GameObject FailTitleBgEffGroup;
	public UILabel FailTitleLabel;
	//스테이지 or 지역 이름
	public ResultStageNameGroup StageNameGroup;
	//정찰석 or 정찰석 조각 등등
	public GameObject RewardGroup;
	public UIGrid RewardGrid;
	public GameObject RewardCommon_ItemObj;
	//최초보상
	public GameObject MaterialGroup;
	public UISprite MaterialIcon;
	public UILabel MaterialLabel;
	//기록
	public GameObject RecordGroup;
	public UILabel FinalStepLabel;
	public UILabel RankLabel;
	public UILabel TopRecordLabel;
	public UILabel RenewalLabel;
	//Guild Info
	public GameObject GuildDungeonInfoGroup;
	public UILabel GD_NewScoreLabel;
	public UILabel GD_LastScoreLabel;
	public UILabel GD_BestScoreLabel;
	public UILabel GD_RankLabel;
	public UILabel GD_GoldLabel;
	//PvP Info
	public GameObject PvPInfoGroup;
	public UILabel PvP_PointLabel;
	public UILabel PvP_PointChangeLabel;
	public UILabel PvP_RankLabel;
	public UILabel PvP_RankChangeLabel;
	//FriendBoss Info
	public GameObject FriendBossInfoGroup;
	public UILabel FB_ScoreLabel;
	public UILabel FB_NextScoreLabel;
	public GameObject FB_NextRewardItemRoot;

	//Button
	public UIGrid ButtonGrid;
	public GameObject ExitButton;
	public GameObject StatisticsButton;
	public GameObject RetryButton;
	public UILabel RetryCurrencyLabel;
	public GameObject NextButton;
	public GameObject ReplayShareButton;

	//For Team Character Result
	public GameObject[] TeamResultGroups;

	public GameObject RetryGoods;


	/// <summary>
	/// Mode id from slot 0 of the relay data. Every switch in this panel branches on it, comparing
	/// against both Mode_Dungeon_Server and Mode_Server values cast to int.
	/// </summary>
	private int dungeonMode;

	/// <summary>
	/// Init assigns only the ack field that matches dungeonMode, and the rest stay null.
	/// SetMultiPvPInfo, SetButtonList and StatisticsButtonClick rely on this to tell the multi PvP
	/// link-end ack from the draw ack. GameEndAck is shared by the normal, weekly, tower and
	/// team-select modes and is cast to each mode's own ack subtype where it is read.
	/// </summary>
	WELVAVEX.GameEnd.Ack GameEndAck;	
	WELVAVEX.EFImmortalGameEnd.Ack ImmortalEndAck;
	WELVAVEX.EFClanDungeonEnd.Ack ClanDungeonEndAck;
	WELVAVEX.EFClanDungeonSkip.Ack ClanDungeonSkipAck;
	WELVAVEX.EFPvPGameEnd.Ack PvPEndAck;
	WELVAVEX.EFMultiPvPGameLinkEnd.Ack MultiPVPEndAck;
	WELVAVEX.EFMultiPvPGameDraw.Ack MultiPVPDrawAck;
	WELVAVEX.EFFriendBossEnd.Ack friendBossEndAck;
	WELVAVEX.EFSanctumEnd.Ack SanctumEndAck;

	/// <summary>
	/// Stage row of the last selected dungeon stage, loaded in every Init branch. It feeds the
	/// stage name, the tower next-stage and exit lookups, and the friend boss reward query.
	/// </summary>
	RowDataContainer.StageInfo.DataSegment stageData;

	/// <summary>
	/// Set by the first ExitButtonClick, so any later call from the button or from OnEscape returns
	/// at once instead of reserving and loading a second time.
	/// </summary>
	bool bExit = false;


	/// <summary>
	/// Stars begin their drop at seven times normal size and shrink to scale 1 as they land.
	/// </summary>
	float StarStartScale = 7f;

	/// <summary>
	/// relayValue must be an object array whose slot 0 is the int mode id and whose slot 1 is the
	/// end-game ack for that mode. A mode with no case leaves the panel with no title or buttons
	/// set up.
	/// </summary>
	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
		Singleton<GameManager>.instance.OptionManager.GameEndVibrate();
		object[] inValue = data.relayValue as object[];

		dungeonMode = (int)inValue [0];

		// If the in-game panel is still open, its player info is reset before the result screen
		// takes over.
		GameObject uiObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);
		if(uiObject!=null)
		{
			BaseGamePanel basePanel = uiObject.GetComponent<BaseGamePanel>();
			basePanel.SetPlayerInfoByGameEnd(null);
		}
		Singleton<SoundManager>.instance.StopBGMSound();

		// Every branch keeps the same order. It calls InitAnimation before the info setters
		// because InitAnimation deactivates every info group, and the setters turn back on only
		// the groups that mode uses. ShowEtcObj later reveals whichever groups are active, so
		// calling a setter before InitAnimation would leave its group hidden.
		switch( dungeonMode )
		{
		//일반던전
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		{			
			GameEndAck = inValue[1] as WELVAVEX.GameEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);

			//승리 연출 시작
			InitAnimation();
			// The star count comes from the normal dungeon ack subtype. It drives how many stars
			// StarDropAniStart activates.
			StartVictoryAni((GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack).stars);

			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			//재료 스테이지 처리
			SetMaterialFind();
			
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();
			
			//버튼화면 설정
			SetButtonList();

			break;
		}
		//클랜던전	스킵
		case (int)Mode_Dungeon_Server.Mode_ClanDungeonSkip:
		{			
			// The clan dungeon skip ack has its own type. SetGuildSkipDungeonInfo reads its
			// rewards as a list of reward sets rather than a single set.
			ClanDungeonSkipAck = inValue[1] as WELVAVEX.EFClanDungeonSkip.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);

			//승리 연출 시작
			InitAnimation();
			// There are no stars for this mode. A count of zero makes StarDropAniStart play the
			// spark and go straight to the end of the title sequence.
			StartVictoryAni(0);

			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);

			//보상 연출
			SetGuildSkipDungeonInfo();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//PvP
		case (int)Mode_Server.Mode_PVP:
		{
			PvPEndAck = inValue[1] as WELVAVEX.EFPvPGameEnd.Ack;

			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			//승패 연출 시작
			InitAnimation();

			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			// The fail title text is set too, because the outcome checked below decides whether
			// the victory or the fail title group plays.
			FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03", true);

			// Only bWinner equal to 1 counts as a win. Any other value plays the fail title.
			if( PvPEndAck.bWinner == 1 )
			{
				StartVictoryAni(0);
			}
			else
			{
				FailTitleAniStart();
			}

			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);

			//스코어 연출 
			SetPvPInfo ();
		
			//버튼화면 설정
			SetButtonList();

			break;
		}
		//MultiPVP
		case (int)Mode_Dungeon_Server.Mode_MultiPVP:
		{
			// countWinner is the number of team results equal to 1. For example, results [1, 0, 1]
			// give 2 and the victory title, while [1, -1, 0] give 1 and the fail title.
			int countWinner = 0;
			
			// The payload can be a link-end ack or a draw ack. Whichever type matches is stored,
			// and the other field stays null for the later checks.
			if(inValue[1] is WELVAVEX.EFMultiPvPGameLinkEnd.Ack)
			{
				MultiPVPEndAck = inValue[1] as WELVAVEX.EFMultiPvPGameLinkEnd.Ack;
				for(int i= 0; i< MultiPVPEndAck.retList.Count; i++ )
				{
					if( MultiPVPEndAck.retList[i] == 1 )
						countWinner++;
				}
			}
			else if(inValue[1] is WELVAVEX.EFMultiPvPGameDraw.Ack)
			{
				MultiPVPDrawAck = inValue[1] as WELVAVEX.EFMultiPvPGameDraw.Ack;
				for(int i= 0; i< MultiPVPDrawAck.retList.Count; i++ )
				{
					if( MultiPVPDrawAck.retList[i] == 1 )
						countWinner++;
				}
			}
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			//승패 연출 시작
			InitAnimation();
			
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03", true);
			
			if( countWinner >= 2 )
			{
				StartVictoryAni(0);
			}
			else
			{
				FailTitleAniStart();
			}
			
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			
			//스코어 연출 
			SetMultiPvPInfo ();
			
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//Weekly Dungeon
		case (int)Mode_Dungeon_Server.Mode_Weekly:
		{			
			GameEndAck = inValue[1] as WELVAVEX.GameEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			//승리 연출 시작
			InitAnimation();
			// Weekly dungeon stars are read from the EFAncientGameEnd subtype of GameEndAck.
			StartVictoryAni((GameEndAck as WELVAVEX.EFAncientGameEnd.Ack).stars);
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();
			//버튼화면 설정
			SetButtonList();

			break;
		}
		//명장의 시련
		case (int)Mode_Dungeon_Server.Mode_ImmortalTemple:
		{
			ImmortalEndAck = inValue[1] as WELVAVEX.EFImmortalGameEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			//승리 연출 시작
			InitAnimation();
			// The immortal temple always shows the victory title with no stars. The record group
			// below shows the run's step, time and ranking instead.
			StartVictoryAni(0);
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			//기록연출
			SetRecordGroup();
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//타워오브 히어로
		case (int)Mode_Dungeon_Server.Mode_ToH:
		{
			GameEndAck = inValue[1] as WELVAVEX.GameEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			//승리 연출 시작
			InitAnimation();
			// Tower stars come from the EFTowerGameEnd subtype. Like the normal dungeon, this mode
			// also shows the material group and the shop prompts.
			StartVictoryAni((GameEndAck as WELVAVEX.EFTowerGameEnd.Ack).stars);
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			//재료 스테이지 처리
			SetMaterialFind();
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//GuildDungeon
		case (int)Mode_Dungeon_Server.Mode_Guild:
		{
			ClanDungeonEndAck = inValue[1] as WELVAVEX.EFClanDungeonEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			
			//승리 연출 시작
			InitAnimation();
			// The guild dungeon shows the victory title with no stars and fills the guild score
			// group from ClanDungeonEndAck.
			StartVictoryAni(0);
			
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);

			//보상 연출
			SetGuildDungeonInfo();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//FriendBoss
		case (int)Mode_Dungeon_Server.Mode_FriendBoss:
		{
			friendBossEndAck = inValue[1] as WELVAVEX.EFFriendBossEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1",true);
			
			//승리 연출 시작
			InitAnimation();
			// Friend boss results show both the reward grid and the friend boss score group. Both
			// are filled below from friendBossEndAck.
			StartVictoryAni(0);
			
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();

			//보상 연출
			SetFriendBossInfo();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//TeamSelect Dungeon
		case (int)Mode_Dungeon_Server.Mode_STDungeon:
		{			
			GameEndAck = inValue[1] as WELVAVEX.GameEnd.Ack;
			
			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2",true);
			//승리 연출 시작
			InitAnimation();
			// Team-select dungeon stars come from the EFSTDungeonGameEnd subtype.
			StartVictoryAni((GameEndAck as WELVAVEX.EFSTDungeonGameEnd.Ack).stars);
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);
			//재료 스테이지 처리
			SetMaterialFind();
			//첫 클리어 보상 혹은 일반 보상		
			SetRewardScrollView();
			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		//Spitit Sanctum
		case (int)Mode_Dungeon_Server.Mode_Sanctum:
		{
			SanctumEndAck = inValue[1] as WELVAVEX.EFSanctumEnd.Ack;

			stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			//승패 연출 시작
			InitAnimation();
			
			// 배틀 승리 텍스트설정 
			TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2", true);
			FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03", true);
			
			// The sanctum outcome is read from info.bWin. No reward, record or score group is
			// filled for this mode, so only the stage name and buttons follow the title.
			if( SanctumEndAck.info.bWin == 1 )
			{
				StartVictoryAni(0);
			}
			else
			{
				FailTitleAniStart();
			}
			
			//스테이지 이름
			StageNameGroup.Set(dungeonMode, stageData);

			//버튼화면 설정
			SetButtonList();
			
			break;
		}
		}
	}

	/// <summary>
	/// Runs once the title sequence ends, from a timer in StarDropAniEnd or FailTitleAniStart. The
	/// shop and friend-stage prompts are queued first. Each info group is then shown only if the
	/// mode's setup activated it, and its scale is restored from the 0.001 set by InitAnimation
	/// before its own tweens replay.
	/// </summary>
	private void ShowEtcObj()
	{
		CheckOpenShop ();

		StageNameGroup.gameObject.SetActive(true);
		StartTween(StageNameGroup.gameObject);

		// The reward group also gets the per-item pop-in, which waits for the group's own position
		// tween to finish.
		if(RewardGroup.activeSelf)
		{
			RewardGroup.transform.localScale = Vector3.one;
			StartTween(RewardGroup);
			SetRewardScrollItemAni();
		}
		if(MaterialGroup.activeSelf)
		{
			MaterialGroup.transform.localScale = Vector3.one;
			StartTween(MaterialGroup);
		}
		if(RecordGroup.activeSelf)
		{
			RecordGroup.transform.localScale = Vector3.one;
			StartTween(RecordGroup);

		}
		if(GuildDungeonInfoGroup.activeSelf)
		{
			GuildDungeonInfoGroup.transform.localScale = Vector3.one;
			StartTween(GuildDungeonInfoGroup);
		}
		if(PvPInfoGroup.activeSelf)
		{
			PvPInfoGroup.transform.localScale = Vector3.one;
			StartTween(PvPInfoGroup);
		}
		if(FriendBossInfoGroup.activeSelf)
		{
			FriendBossInfoGroup.transform.localScale = Vector3.one;			
			StartTween(FriendBossInfoGroup);
		}

		// The buttons are shrunk to 0.001 so they stay invisible until StartButtonAni restores
		// each one in turn.
		ButtonGrid.gameObject.SetActive(true);
		for(int i= 0; i< ButtonGrid.GetChildList().Count; i++)
		{
			ButtonGrid.GetChildList()[i].localScale = Vector3.one * 0.001f;
		}
		StartCoroutine(DelayFrameStartButtonAni());
	}
	
	/// <summary>
	/// Waits until the end of the frame in which ShowEtcObj activated ButtonGrid and shrank its
	/// children. Only then does the first button tween read the button positions.
	/// </summary>
	IEnumerator DelayFrameStartButtonAni()
	{
		yield return new WaitForEndOfFrame();
		StartButtonAni(0);
	}

	/// <summary>
	/// The material group starts hidden and is shown only when the game data holds a material
	/// target with a non-zero item id.
	/// </summary>
	void SetMaterialFind()
	{
		MaterialGroup.SetActive(false);
		if( Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null &&
			Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0 )
		{
			MaterialGroup.SetActive(true);
			Singleton<GameManager>.instance.UIManager.SetIcon( MaterialIcon,  Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.Image );
			// The label shows the owned count over the needed count. For example, 3 owned toward a
			// need of 10 reads "3/10".
			MaterialLabel.text =	Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID( Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID ).ToString() 
									+ "/" + Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.needCount.ToString();
		}
	}

	/// <summary>
	/// Used only for the immortal temple, and reads ImmortalEndAck. It fills the final step,
	/// ranking and best record labels with color-tagged segments.
	/// </summary>
	void SetRecordGroup()
	{
		RecordGroup.SetActive(true);

		// The renewal badge's parent is shown only when this run's maxLink equals the stage's
		// recorded maxLvl.
		RenewalLabel.transform.parent.gameObject.SetActive(ImmortalEndAck.maxLink == ImmortalEndAck.stage.maxLvl);
		RenewalLabel.text = TableManager.ParseUICode("Immortal_UI_13",true) + "!!!";
		
		// lapTime is a number of seconds. For example, 125 seconds gives TotalMinutes 2.08,
		// truncated to 2, and Seconds 5, so the text reads 2 plus the minute unit and 5 plus the
		// second unit.
		TimeSpan lapTime = new TimeSpan(0, 0, ImmortalEndAck.lapTime);
		string lapTimeText = ((int)lapTime.TotalMinutes).ToString()+TableManager.ParseUICode("VIP_UI_9",true)+ " " + lapTime.Seconds.ToString()+TableManager.ParseUICode("VIP_UI_10",true);
		
		// Built as a gray heading, an empty red segment, the reached step formatted through
		// Immortal_UI_32, and the lap time in white parentheses.
		FinalStepLabel.text = 	grayColorToString + TableManager.ParseUICode("Immortal_UI_10",true)  + " [-]" +
								redColorToString + "" + "[-]" +  TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32",false) ,ImmortalEndAck.maxLink.ToString() )+ whiteColorToString +
								"( " + lapTimeText + " )" + "[-]";
		// The ranking uses the "###,##0" format plus an ordinal suffix, so 1234 shows as "1,234"
		// followed by its suffix. The change is always drawn green with a ▲ prefix.
		RankLabel.text = grayColorToString + TableManager.ParseUICode("Immortal_UI_11",true) + " [-]" +
								 skyColorToString + ImmortalEndAck.ranking.ToString("###,##0") +  Util.GetOrdinal(ImmortalEndAck.ranking) + "[-] " +greenColorToString + "( ▲" +ImmortalEndAck.change.ToString("###,##0") + Util.GetOrdinal(ImmortalEndAck.change) +" )[-]";

		// The best record comes from ImmortalEndAck.stage. It uses the same minute and second
		// split and label layout as the current run.
		TimeSpan bestTime = new TimeSpan(0, 0, ImmortalEndAck.stage.lapTime);
		string bestTimeText = ((int)bestTime.TotalMinutes).ToString()+TableManager.ParseUICode("VIP_UI_9",true)+ " " + bestTime.Seconds.ToString()+TableManager.ParseUICode("VIP_UI_10",true);
		
		
		TopRecordLabel.text = grayColorToString + TableManager.ParseUICode("Immortal_UI_12",true) + " [-]" +
								redColorToString  + "" + "[-]" +  TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32",false) ,ImmortalEndAck.stage.maxLvl.ToString() )+ whiteColorToString +
								"( " + bestTimeText + " )" + "[-]";
	}

	/// <summary>
	/// Fills the guild dungeon score group from ClanDungeonEndAck: best score, last score and
	/// ranking with its ordinal suffix.
	/// </summary>
	void SetGuildDungeonInfo()
	{
		GuildDungeonInfoGroup.SetActive(true);

		GD_BestScoreLabel.text = ClanDungeonEndAck.best.ToString();
		GD_LastScoreLabel.text = ClanDungeonEndAck.last.ToString();
		GD_RankLabel.text = ClanDungeonEndAck.ranking.ToString() + Util.GetOrdinal(ClanDungeonEndAck.ranking);
		
		// The new-record label shows when best is not greater than last, meaning this run reached
		// the best score. For example, best 500 and last 500 shows it, while best 600 and last 500
		// hides it.
		if(ClanDungeonEndAck.best <= ClanDungeonEndAck.last) // 갱신이면
			GD_NewScoreLabel.gameObject.SetActive(true);
		else
			GD_NewScoreLabel.gameObject.SetActive(false);

		// The guild coin amount is the count of the first reward asset. When there are no assets,
		// the label shows 0.
		if(ClanDungeonEndAck.rewards.assets.Count > 0) { 
			GD_GoldLabel.text = Util.GetCurrencyName((int)Currency.Guild_Coin) + " " + ClanDungeonEndAck.rewards.assets[0].count.ToString();
		}else {
			GD_GoldLabel.text = Util.GetCurrencyName((int)Currency.Guild_Coin) + " " + 0; 
		}
	}

	/// <summary>
	/// Does the same as SetGuildDungeonInfo for the skip ack. There, rewards is a list, so the coin
	/// amount is the first asset of the first reward set, and both counts are checked before
	/// indexing.
	/// </summary>
	void SetGuildSkipDungeonInfo()
	{
		GuildDungeonInfoGroup.SetActive(true);
		
		GD_BestScoreLabel.text = ClanDungeonSkipAck.best.ToString();
		GD_LastScoreLabel.text = ClanDungeonSkipAck.last.ToString();
		GD_RankLabel.text = ClanDungeonSkipAck.ranking.ToString() + Util.GetOrdinal(ClanDungeonSkipAck.ranking);
		
		if(ClanDungeonSkipAck.best <= ClanDungeonSkipAck.last) // 갱신이면
			GD_NewScoreLabel.gameObject.SetActive(true);
		else
			GD_NewScoreLabel.gameObject.SetActive(false);
		
		if(ClanDungeonSkipAck.rewards.Count > 0 && ClanDungeonSkipAck.rewards[0].assets.Count > 0) { 
			GD_GoldLabel.text = Util.GetCurrencyName((int)Currency.Guild_Coin) + " " + ClanDungeonSkipAck.rewards[0].assets[0].count.ToString();
		}else {
			GD_GoldLabel.text = Util.GetCurrencyName((int)Currency.Guild_Coin) + " " + 0; 
		}
	}


	void SetPvPInfo()
	{
		// The PvP score group is hidden when the replay style is replay-first, so a watched replay
		// shows no point or rank change.
		PvPInfoGroup.SetActive((Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_ReplayFirst) ? false : true);
		//승점
		PvP_PointLabel.text = PvPEndAck.points.ToString();
		// Only a positive gain gets the ▲ prefix. A gain of 0 falls to the else branch and is
		// drawn red as ▼0.
		if( PvPEndAck.gainPoints > 0 )
		{
			PvP_PointChangeLabel.text = "▲"+Mathf.Abs(PvPEndAck.gainPoints).ToString();
		}
		else
		{
			PvP_PointChangeLabel.color = Color.red;
			PvP_PointChangeLabel.text = "▼"+Mathf.Abs(PvPEndAck.gainPoints).ToString();
		}
		PvP_RankLabel.text = PvPEndAck.ranking.ToString()+ " " + Util.GetOrdinal(PvPEndAck.ranking);
		// A stored PvP ranking of 0 means there is no earlier rank to compare against, so no
		// change is shown.
		if( Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking() == 0 )
		{
			PvP_RankChangeLabel.text = string.Empty;
		}
		else
		{
			if( PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking() == 0 )
			{
				PvP_RankChangeLabel.text = string.Empty;
			}
			else
			{
				// The difference is new rank minus stored rank, and zero was handled above. A
				// positive value means the rank number grew, shown red with ▼. For example, a
				// stored 10 and a new 13 shows ▼3, while a stored 10 and a new 7 shows ▲3.
				if( PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking() >= 0 )
				{
					PvP_RankChangeLabel.color = Color.red;
					PvP_RankChangeLabel.text ="▼"+Mathf.Abs(PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()).ToString();
				}
				else if( PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking() < 0 )
				{
					PvP_RankChangeLabel.text = "▲"+Mathf.Abs(PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()).ToString();
				}
			}
		}
	}

	/// <summary>
	/// Reads points, gain and ranking from whichever multi PvP ack is non-null. It uses the same
	/// display rules as SetPvPInfo, but the group is always shown and the comparison uses the
	/// stored multi PvP ranking.
	/// </summary>
	void SetMultiPvPInfo()
	{
		PvPInfoGroup.SetActive(true);

		int points = (MultiPVPEndAck != null) ? MultiPVPEndAck.points : MultiPVPDrawAck.points;
		int gainPoints = (MultiPVPEndAck != null) ? MultiPVPEndAck.gainPoints : MultiPVPDrawAck.gainPoints;
		int ranking = (MultiPVPEndAck != null) ? MultiPVPEndAck.ranking : MultiPVPDrawAck.ranking;
		
		PvP_PointLabel.text = points.ToString();
		if( gainPoints > 0 )
		{
			PvP_PointChangeLabel.text = "▲"+Mathf.Abs(gainPoints).ToString();
		}
		else
		{
			PvP_PointChangeLabel.color = Color.red;
			PvP_PointChangeLabel.text = "▼"+Mathf.Abs(gainPoints).ToString();
		}
		PvP_RankLabel.text = ranking.ToString()+ " " + Util.GetOrdinal(ranking);
		if( Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking() == 0 )
		{
			PvP_RankChangeLabel.text = string.Empty;
		}
		else
		{
			if( ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking() == 0 )
			{
				PvP_RankChangeLabel.text = string.Empty;
			}
			else
			{
				if( ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking() >= 0 )
				{
					PvP_RankChangeLabel.color = Color.red;
					PvP_RankChangeLabel.text ="▼"+Mathf.Abs(ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()).ToString();
				}
				else if( ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking() < 0 )
				{
					PvP_RankChangeLabel.text = "▲"+Mathf.Abs(ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()).ToString();
				}
			}
		}
	}

	/// <summary>
	/// Shows this run's damage as the score, then the next reward tier and that tier's rewards
	/// under FB_NextRewardItemRoot.
	/// </summary>
	void SetFriendBossInfo()
	{
		FriendBossInfoGroup.SetActive(true);

		//Score
		FB_ScoreLabel.text = Singleton<GameManager>.instance.GamedataManager.GetFriendBossEndInfo().damage.ToString("###,##0")+TableManager.ParseUICode("PVP_UI_26",true);

		// sum stays 0 unless the account UID, as a string, is a key in the boss's joins. In that
		// case it takes this run's damage, and sum selects the next reward tier.
		long sum = 0;

		if(friendBossEndAck.boss.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()))
			sum = Singleton<GameManager>.instance.GamedataManager.GetFriendBossEndInfo().damage;

		//NextReward
		Util.RemoveAllChild(FB_NextRewardItemRoot, false);

		// rankReward is the next friend boss rank reward tier for this stage and damage sum. When
		// it is null, the label shows the max-reward text and no reward items are added.
		RowDataContainer.RankReward.DataSegment rankReward = TableManager.GetRankRewardByFriendBossNextReward((int)RowDataContainer.Reward.RewardCategory.FriendBossRank,(int)stageData.StageID,sum); 
		FB_NextScoreLabel.text = rankReward != null ? TextInterpretor.LDStringParser.Format (TableManager.ParseUICode ("Friend_Dungeon_Result_03", false), rankReward.Min.ToString ()) : TableManager.ParseUICode ("F_Dungeon_MaxReward_01", true);

		if(rankReward != null)
		{
			RowDataContainer.Reward.DataSegment[] reward = TableManager.GetRewardByRewardIndex(rankReward.RewardID);

			for(int i= 0; i< reward.Length; i++)
			{
				// Proof rewards are shown as a currency item. Every other reward type goes through
				// SetNormalRewardBox, which adds an item only for box rewards.
				if(reward[i].Type == (int)Currency.Proof)
				{
					GameObject newObj = NGUITools.AddChild(FB_NextRewardItemRoot, RewardCommon_ItemObj);
					newObj.GetComponent<Common_Item>().SetCurrency(reward[i].Type ,(int)reward[i].Count , reward[i].Value ,ICON_SPRITE_SIZE.SMALL_SPRITE , false , false , false); 
					UIEventListener.Get (newObj).onPress = Common_Item.AssetInfoOnPress;
				}
				else if( reward[i].Type != (int)Currency.Proof )
				{
					SetNormalRewardBox( reward[i].Value );
				}
			}
		}			
	}

	/// <summary>
	/// Looks up the box rows for the reward's item id and shows the item of the first box row only.
	/// It returns without adding anything when the id is not a box or the item row is missing.
	/// </summary>
	void SetNormalRewardBox( int RewardDataValue )
	{
		RowDataContainer.Box.DataSegment[] BoxData = TableManager.GetBoxByItemID( RewardDataValue );
		if( BoxData == null ) // 박스자체 아이템이 아닌경우임
		{
			return ;
		}
		RowDataContainer.ItemList.DataSegment itemData = TableManager.GetItemListByItemID( BoxData[0].ItemId );
		if( itemData == null ) return;
		GameObject newObj = NGUITools.AddChild(FB_NextRewardItemRoot, RewardCommon_ItemObj);
			
		newObj.GetComponent<Common_Item>().SetItemData(itemData, 0, false);
		UIEventListener.Get (newObj).onPress = Common_Item.AssetInfoOnPress;
	}


	/// <summary>
	/// Activates the reward group and fills RewardGrid from the ack of the current mode. Each item
	/// is wired to Common_Item.AssetInfoOnPress.
	/// </summary>
	void SetRewardScrollView()
	{
		RewardGroup.SetActive(true);
		switch( dungeonMode )
		{
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		case (int)Mode_Dungeon_Server.Mode_ToH:
		case (int)Mode_Dungeon_Server.Mode_Weekly:
		case (int)Mode_Dungeon_Server.Mode_STDungeon:
		{
			RowDataContainer.StageItem.DataSegment firstClearStageItemData = Singleton<GameManager>.instance.GamedataManager.GetFirstClearStageItemData();

			// Regular rewards are added first, then first-clear rewards with the trailing true
			// flag. Both calls receive the first-clear stage item data.
			Util.AddChilGameReward(GameEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj , commonItemSize ,  null , new UIEventListener.BoolDelegate(Common_Item.AssetInfoOnPress),null, null ,firstClearStageItemData );
			Util.AddChilGameReward(GameEndAck.first, RewardGrid.gameObject, RewardCommon_ItemObj , commonItemSize , null , new UIEventListener.BoolDelegate(Common_Item.AssetInfoOnPress) ,null , null ,firstClearStageItemData , true);
			// Both reward lists go to CheckShowGetDirection. The immortal and friend boss cases
			// pass null for the first-clear list.
			Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(GameEndAck.rewards, GameEndAck.first);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_ImmortalTemple:
		{
			Util.AddChilGameReward(ImmortalEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj , commonItemSize ,  null , new UIEventListener.BoolDelegate(Common_Item.AssetInfoOnPress));
			Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(ImmortalEndAck.rewards, null);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_FriendBoss:
		{
			Util.AddChilGameReward(friendBossEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj , commonItemSize ,  null , new UIEventListener.BoolDelegate(Common_Item.AssetInfoOnPress));
			Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(friendBossEndAck.rewards, null);
			break;
		}
		}

		// Repositions the grid after all items are added, so the layout covers the regular and
		// first-clear rewards together.
		RewardGrid.Reposition();
	}
	

	/// <summary>
	/// Hides every button and team result row, wires the click handlers, then turns on the buttons
	/// the mode uses. The grid is repositioned last, after visibility is final.
	/// </summary>
	void SetButtonList()
	{
		NextButton.SetActive (false);
		RetryButton.SetActive (false);
		StatisticsButton.SetActive (false);
		ExitButton.SetActive (false);
		ReplayShareButton.SetActive (false);

		for (int i = 0; i < TeamResultGroups.Length; i++) 
		{
			TeamResultGroups[i].SetActive(false);
		}

		UIEventListener.Get (NextButton).onClick = NextDungeonButtonClick;
		UIEventListener.Get (RetryButton).onClick = RetryButtonClick;
		UIEventListener.Get (StatisticsButton).onClick = StatisticsButtonClick;
		UIEventListener.Get (ExitButton).onClick = ExitButtonClick;
		UIEventListener.Get (ReplayShareButton).onClick = ReplayShareButtonClick;
		
		switch(dungeonMode)
		{
		//클랜던전 스킵
		case (int)Mode_Dungeon_Server.Mode_ClanDungeonSkip:
		{
			ExitButton.SetActive(true);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		case (int)Mode_Dungeon_Server.Mode_ToH:
		{
			NextButton.SetActive(true);
			RetryButton.SetActive(true);
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);

			// Retry stays visible only when CheckMainQuest returns false and the tutorial allows
			// the result retry button. Exit uses the same tutorial check, so while that button is
			// blocked, both Retry and Exit are hidden.
			RetryButton.SetActive( ( !Singleton<GameManager>.instance.QuestManager.CheckMainQuest() && Singleton<GameManager>.instance.TutorialManager.IsUseableButton( TUTORIAL_CHECK_BUTTON.RESULT_RETRY_BUTTON ) ) );
			RetryButton.transform.FindChild("ZeroEnergy").gameObject.SetActive (false);
			RetryGoods.SetActive(false);

			ExitButton.SetActive( Singleton<GameManager>.instance.TutorialManager.IsUseableButton( TUTORIAL_CHECK_BUTTON.RESULT_RETRY_BUTTON ) );

			RowDataContainer.StageInfo.DataSegment temp = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
			RowDataContainer.StageInfo.DataSegment nextStage = TableManager.GetNextStageInfoByDungeonIDStageOrder( temp.DungeonID, temp.StageOrder ) ;
			// The retry cost label shows the energy the last stage spends. RetryDungeon checks the
			// same EnergySpend value before starting.
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( RetryCurrencyLabel,(int)Currency.Energy, temp.EnergySpend );
			// When the stage has no next stage in order, the Next button is hidden.
			if( nextStage == null ) 
			{
				NextButton.SetActive(false);
			}
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_ImmortalTemple:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Guild:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			break;
		}
		case (int)Mode_Server.Mode_PVP:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			// Replay sharing is offered only to a clan member whose game key is REPLAY_KEY.
			ReplayShareButton.SetActive(Singleton<GameManager>.instance.NetdataManager.IsJoinClan() &&
			                                 Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_KEY);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_MultiPVP:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			ReplayShareButton.SetActive(Singleton<GameManager>.instance.NetdataManager.IsJoinClan() &&
			                                 Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_KEY);

			#region MultiPVP팀별승리여부
			// Result index i maps to TeamResultGroups[i], so the array needs at least as many
			// entries as retList. Each row's label is numbered from 1. A value of 1 shows the
			// victory group, -1 shows the no-game group, and any other value shows the fail group.
			if(MultiPVPEndAck != null)
			{
				for(int i= 0; i< MultiPVPEndAck.retList.Count; i++)
				{
					TeamResultGroups[i].SetActive(true);
					TeamResultGroups[i].transform.Find("Label").GetComponent<UILabel>().text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19",false),(i+1).ToString());

					if(MultiPVPEndAck.retList[i] == 1)
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(true);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
					}
					else if(MultiPVPEndAck.retList[i] == -1)
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(true);
					}
					else
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(true);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// This is the draw ack version of the loop above, with the same index mapping and
				// value rules.
				for(int i= 0; i< MultiPVPDrawAck.retList.Count; i++)
				{
					TeamResultGroups[i].SetActive(true);
					TeamResultGroups[i].transform.Find("Label").GetComponent<UILabel>().text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19",false),(i+1).ToString());
					
					if(MultiPVPDrawAck.retList[i] == 1)
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(true);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
					}
					else if(MultiPVPDrawAck.retList[i] == -1)
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(true);
					}
					else
					{
						TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
						TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(true);
						TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
					}
				}
			}

			break;
			#endregion
		}
		case (int)Mode_Dungeon_Server.Mode_Weekly:
		case (int)Mode_Dungeon_Server.Mode_STDungeon:		
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			RetryButton.SetActive(true);
			// The weekly and team-select retry button shows its ZeroEnergy child in place of the
			// energy icon and cost label. RetryGoods stays hidden.
			RetryButton.transform.FindChild("ZeroEnergy").gameObject.SetActive (true);
			RetryButton.transform.FindChild("Icon").gameObject.SetActive (false);
			RetryButton.transform.FindChild("EnergyLabel").gameObject.SetActive (false);
			
			RetryGoods.SetActive(false);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_FriendBoss:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);

			//Retry
			RetryButton.SetActive(true);
			RetryButton.transform.FindChild("Icon").gameObject.SetActive (false);
			RetryButton.transform.FindChild("EnergyLabel").gameObject.SetActive (false);
			RetryButton.transform.FindChild("Icon").gameObject.SetActive (false);
			RetryButton.transform.FindChild("ZeroEnergy").gameObject.SetActive (true);
			// The friend boss retry label is moved to a fixed offset. RetryGoods is shown with the
			// Price_Min of the TimesCurrency_FB goods row.
			RetryButton.transform.FindChild("Label").transform.localPosition = Variable.GetVector3(-65, 15, 0);

			RetryGoods.SetActive(true);

			int goodTableIndex = (int)RowDataContainer.Goods.CurrencyAsCategory.TimesCurrency_FB;

			RetryGoods.transform.FindChild("GoodsCountLabel").GetComponent<UILabel>().text = TableManager.GetGoodsByIndex(goodTableIndex).Price_Min.ToString();
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Sanctum:
		{
			StatisticsButton.SetActive(true);
			ExitButton.SetActive(true);
			break;
		}
		}

		
		ButtonGrid.Reposition();
	}

	public override void OnEscape ()
	{
		// The back key goes through ExitButtonClick, so it takes the same exit route and the same
		// once-only bExit guard as the Exit button.
		ExitButtonClick(null);
	}


	/// <summary>
	/// Only the normal dungeon and the tower are handled, matching the modes in which SetButtonList
	/// shows Next. The auto-play panel is hidden first.
	/// </summary>
	void NextDungeonButtonClick(GameObject go)
	{
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL)!=null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
		}
		switch(dungeonMode)
		{
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		{
			// The end-game info is recorded before leaving the scene, using the selected stage id
			// and the dungeon ack subtype.
			Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);
			RowDataContainer.StageInfo.DataSegment nextStage = TableManager.GetNextStageInfoByDungeonIDStageOrder(	Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).DungeonID ,				 																									Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageOrder);
			// If there is no next stage, the handler returns and the result screen stays as it is.
			if( nextStage == null ) 
				return;
			
			BaseUIRelayData relayData = new BaseUIRelayData(UI_PANEL.STAGE_MAP_PANEL, null);
			Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(relayData); //재료확인후 unpop하기
			
			// The selected dungeon is reset from nextStage.DungeonID as well as the stage itself.
			RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(nextStage.DungeonID);
			Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(dungeonInfo);
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData (nextStage);
			
			Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = null; //재료 확인 패스
			
			// The reserve array holds the scene name, the panel to open there and the load type.
			// The loading scene is then loaded to carry it out.
			object[] reserveInfo = {
				"Lobby",
				UI_PANEL.TEAM_SELECT_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_ToH:
		{
			Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as WELVAVEX.EFTowerGameEnd.Ack);
			// For the tower, the next stage is the following stage order in the same dungeon. The
			// selected dungeon is left unchanged.
			RowDataContainer.StageInfo.DataSegment nextStage = TableManager.GetStageInfoByDungeonIDStageOrder(	stageData.DungeonID, stageData.StageOrder + 1);
			if( nextStage == null ) 
				return;
					
			Singleton<GameManager>.instance.GamedataManager.SetSelectStageData (nextStage);

			Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = null; //재료 확인 패스
			object[] reserveInfo = {
				"Lobby",
				UI_PANEL.TEAM_SELECT_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY,
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}
		}
	}

	public void RetryButtonClick(GameObject go)
	{
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL)!=null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
		}
		RetryDungeon ();
	}

	/// <summary>
	/// Public and also reached from RetryButtonClick. The five modes listed first need enough
	/// energy for the last stage's EnergySpend, or an energy message is shown and nothing starts.
	/// </summary>
	public void RetryDungeon()
	{
		if(dungeonMode == (int)Mode_Dungeon_Server.Mode_Dungeon || dungeonMode == (int)Mode_Dungeon_Server.Mode_ToH  || dungeonMode == (int)Mode_Dungeon_Server.Mode_FriendBoss || dungeonMode == (int)Mode_Dungeon_Server.Mode_Weekly  ||  dungeonMode == (int)Mode_Dungeon_Server.Mode_STDungeon)
		{
			if( !Singleton<GameManager>.instance.NetdataManager.CheckCurrency( (int)Currency.Energy, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__energy_count");
				return;
			}
		}

		switch (dungeonMode)
		{
			case (int)Mode_Dungeon_Server.Mode_Dungeon:
				{
					// The normal dungeon records its end-game info, then requests a new game with
					// the current team.
					Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);
					Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_Dungeon, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
					break;
				}
			case (int)Mode_Dungeon_Server.Mode_ToH:
				{
					Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as WELVAVEX.EFTowerGameEnd.Ack);
					Dictionary<long, WELVAVEX.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
					RowDataContainer.StageInfo.DataSegment temp = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
					// If tower entries remain for this stage, the game starts at once. Otherwise
					// the player may buy a reset.
					int towerRemainJoinCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(stageData.DungeonID, temp.StageID);
					if (towerRemainJoinCount > 0)//참여카운트가 남아있으면
					{
						Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_ToH, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
					}
					else // 1인 경우는 재입장 기회가 없는것이기 때문에 CannotGame UI 보여준다.
					{

						// Resets left is the VIP TOH_Re_Enter allowance minus the charges already
						// used on this stage. With no record for the dungeon or stage, the full
						// allowance counts. For example, an allowance of 3 with 1 charge used
						// leaves 2.
						int ResetLeftCount = (!towerDic.ContainsKey(stageData.DungeonID) || !towerDic[stageData.DungeonID].stages.ContainsKey(temp.StageID)) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter : (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - (towerDic[stageData.DungeonID].stages[temp.StageID].charge));
						if (ResetLeftCount > 0)//초기화 횟수가 있을경우			
						{
							int bCurrency = TableManager.GetGoodsByCategory((int)Mode_Server.Mode_ToH)[0].Currency;
							int currentTime = (towerDic.ContainsKey(stageData.DungeonID) && towerDic[stageData.DungeonID].stages.ContainsKey(temp.StageID)) ? towerDic[stageData.DungeonID].stages[temp.StageID].charge : 0;
							// The cost is the first tower goods row's Price_Min plus that price
							// scaled by GetPriceRate for the next charge (used charges plus one)
							// divided by 10000.
							int val = TableManager.GetGoodsByCategory((int)Mode_Server.Mode_ToH)[0].Price_Min + (TableManager.GetPriceRate(8, currentTime + 1) / 10000) * TableManager.GetGoodsByCategory((int)Mode_Server.Mode_ToH)[0].Price_Min;
							Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
							"Tower_Cannot_Enter",
							bCurrency,
							val
							, null,
							() => {
								// Accepting the buy popup sends a tower enter-buy request for the
								// last stage. Its reply goes to towerSkipCallBack, which starts
								// the game.
								WELVAVEX.EFTowerEnterBuy.Req req1 = new WELVAVEX.EFTowerEnterBuy.Req();
								req1.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
								req1.SetCallBack(towerSkipCallBack);
								Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req1);
							}
							);


						}
						else
						{
							// With no resets left, only the lack-of-entries message is shown.
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack");			
						}
					}
					break;
				}
			case (int)Mode_Dungeon_Server.Mode_FriendBoss:
				{
					// The boss is stored as the selected friend dungeon first, because the
					// remaining-time and join-count checks below read from that selection.
					Singleton<GameManager>.instance.NetdataManager.SetSelectedFriendDungeonData(friendBossEndAck.boss);

					if (friendBossEndAck.boss.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()))
					{
						// A player whose join entry shows 2 or more entries gets the
						// lack-of-entries message, and nothing starts.
						if (friendBossEndAck.boss.joins[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()].num >= 2)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack");
							break;
						}
					}

					// When 60 seconds or less remain on the boss, entry is refused with the
					// boss-ended message.
					if (Singleton<GameManager>.instance.NetdataManager.GetRemainSecondsFromSelectedDungeonData() <= 60)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_boss_end");
					}
					else
					{
						bool isRetry = Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() > 0;

						// Any earlier join makes this a paid retry. That selects the retry goods
						// rows instead of the enter rows.
						List<RowDataContainer.Goods.DataSegment> ltSpendCurrencys = new List<RowDataContainer.Goods.DataSegment>(TableManager.GetGoodsByCategory(isRetry ? (int)RowDataContainer.Goods.CurrencyAsCategory.TimesCurrency_FBRetry : (int)RowDataContainer.Goods.CurrencyAsCategory.TimesCurrency_FBEnter));

						// Checks each goods row's price against the player's currency. The first
						// shortfall shows that currency's name and aborts before the game start
						// request.
						Action isEnterAction = () =>
						{
							foreach (RowDataContainer.Goods.DataSegment data in ltSpendCurrencys.ToArray())
							{
								string currencyName = Util.GetCurrencyName(data.Currency);
								if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(data.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(data)))
								{
									Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[] { currencyName });
									return;
								}
							}
							// 참여 성공
							Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_FriendBoss, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
						};

						if (isRetry)
						{
							// A retry asks for confirmation first, showing the C_GEM price from
							// the retry rows. The entry action runs only on accept, while a first
							// entry runs it directly.
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Friend_Dungeon_Retry", new object[] { Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ltSpendCurrencys.Find(x => x.Currency == (int)Currency.C_GEM)).ToString() }, isEnterAction);
						}
						else
						{
							isEnterAction();
						}
					}
					break;
				}
			case (int)Mode_Dungeon_Server.Mode_Weekly:
				// Weekly end-game info is recorded only when success is non-zero.
				if(((GameEndAck as WELVAVEX.EFAncientGameEnd.Ack).success != 0)){ // 승리했을때
					Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Weekly).StageID, GameEndAck as WELVAVEX.EFAncientGameEnd.Ack);
				}

				// The ticket price comes from the first TimesCurrency_AD goods row, through
				// GetGoodsPrice.
				RowDataContainer.Goods.DataSegment currencyData = TableManager.GetGoodsByCategory((int)RowDataContainer.Goods.CurrencyAsCategory.TimesCurrency_AD)[0];
				int currency = currencyData.Currency;
				int moneyIndex = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(currencyData);
				RowDataContainer.DungeonInfo.DataSegment selectDungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
				int leftTotalValue = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(selectDungeonData.DungeonID);
				int ableRejoinCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(selectDungeonData.DungeonID);


				// With no entries left, the game does not start. A buy popup is offered when
				// rejoins remain, otherwise the lack-of-entries message is shown. On accept, the
				// buy request's reply goes to WeeklyTicketBuyCallBack.
				if (leftTotalValue <= 0) // 1인 경우는 재입장 기회가 없는것이기 때문에 CannotGame UI 보여준다.
				{

					if (ableRejoinCount > 0)
					{
						Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry"
						, currency
						, moneyIndex
						, new object[] { ableRejoinCount.ToString() }, () =>
						{
							WELVAVEX.EFAncientGameTicketBuy.Req tempReq = new WELVAVEX.EFAncientGameTicketBuy.Req();
							tempReq.dgIdx = (int)selectDungeonData.DungeonID;
							tempReq.SetCallBack(WeeklyTicketBuyCallBack);
							Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq);
						}
						);
					}
					if (ableRejoinCount <= 0)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack");
					}
					break;
				}

				Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_Weekly, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
				break;
			case (int)Mode_Dungeon_Server.Mode_STDungeon:
				{
					Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_STDungeon).StageID, GameEndAck as WELVAVEX.EFSTDungeonGameEnd.Ack);	
					// The team-select dungeon records its end-game info first, then shows a
					// message instead of starting when its remaining count is zero or less.
					if( Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount() <= 0 )
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Hero_Sparring_Dungeon_Retry");
						return;
					}
					Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_STDungeon, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList()); 
					break;
				}
		}
	}
	
	/// <summary>
	/// Handles the weekly ticket buy reply. It applies the added count, VIP data and assets from
	/// the decoded ack, then requests the weekly game with the current team.
	/// </summary>
	void WeeklyTicketBuyCallBack(string data)
	{
		WELVAVEX.EFAncientGameTicketBuy.Ack result = NJson.Decode<WELVAVEX.EFAncientGameTicketBuy.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(result.dgIdx, result.addCount);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(result.vip);		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(result.asset);
		Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_Weekly, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
	}
	
	/// <summary>
	/// Handles the tower enter-buy reply. It stores the new charge count, sets today's entry count
	/// for the stage back to 0 and applies the assets before restarting the tower game.
	/// </summary>
	void towerSkipCallBack(string data)
	{
		WELVAVEX.EFTowerEnterBuy.Ack result = NJson.Decode<WELVAVEX.EFTowerEnterBuy.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCharge(	Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, result.charge);
		Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCount(			Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0);
		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(result.assets); // 카운트 빈곳 채우고
		
		Singleton<GameManager>.instance.NetworkManager.GameStartReq((int)Mode_Dungeon_Server.Mode_ToH, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList());
	}



	void StatisticsButtonClick(GameObject go)
	{		
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL)!=null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
		}
		// The record handed to the statistics panel. It stays null for most modes, is the multi
		// PvP ack when one was stored, and replay-first mode overrides it below.
		object replayRecord = null;
		
		if(MultiPVPEndAck != null)
		{
			replayRecord = MultiPVPEndAck;
		}
		if(MultiPVPDrawAck != null)
		{
			replayRecord = MultiPVPDrawAck;
		}


		// In replay-first style, the record comes from the replay data instead of this game's ack.
		// It is the player's own PvP or multi PvP replay history for REPLAY_KEY, or GetReplayData
		// for REPLAY_YOURKEY.
		if( (int)Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == (int)GameBase.ReplayFuncStyle.Style_ReplayFirst)
		{
			if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Server.Mode_PVP && Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_KEY )
			{
				replayRecord = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayPVPHistory;
			}
			else if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Server.Mode_PVP && Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_YOURKEY)
			{
				replayRecord = Singleton<GameManager>.instance.NetdataManager.GetReplayData();
			}
			else if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Dungeon_Server.Mode_MultiPVP && Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_KEY )
			{
				replayRecord = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayMultiPVPHistory;
			}
			else if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Dungeon_Server.Mode_MultiPVP && Singleton<GameManager>.instance.GamedataManager.GetGameKey() == GameBase.REPLAY_YOURKEY)
			{
				replayRecord = Singleton<GameManager>.instance.NetdataManager.GetReplayData();
			}
		}

		// The statistics panel opens over the result panel with whatever record was chosen, which
		// may be null.
		BaseUIRelayData relayData = new BaseUIRelayData( UI_PANEL.BATTLE_STATS_PANEL, replayRecord );
		Singleton<GameManager>.instance.UIManager.ShowPanel ( UI_PANEL.BATTLE_STATS_PANEL, relayData );
	}
	
	
	public void  ExitButtonClick(GameObject go)
	{
		if(bExit)
			return;

		bExit = true;

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL)!=null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
		}

		object[] reserveInfo;

		BaseUIRelayData relayData;
		switch(dungeonMode)
		{
		case (int)Mode_Dungeon_Server.Mode_ClanDungeonSkip:
		{
			// A skipped clan dungeon has no battle scene to leave, so only the result panel is
			// hidden.
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.RESULT_PANEL);
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		{
			Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);		
			// When a material target is pending, a page is popped from the panel stack. The lobby
			// then opens the character info panel with the character, tab and part type last used
			// there.
			if(Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null && 
			   Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
			{	
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				reserveInfo = new object[] {
					"Lobby",
					UI_PANEL.CHARACTER_INFO_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					new object[] { CharacterInfoPanel.lastCharProperty, CharacterInfoPanel.lastTab, CharacterInfoPanel.lastPartType }
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			else
			{
				reserveInfo = new object[] {
					"Lobby",
					UI_PANEL.STAGE_MAP_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}	
		case (int)Mode_Dungeon_Server.Mode_ToH:
		{
			Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as WELVAVEX.EFTowerGameEnd.Ack);

			// The daily stage's Attribute for this dungeon is passed as the fifth reserve value
			// when returning to the tower panel.
			int replayMapType = TableManager.GetDailyStageByValue(stageData.DungeonID).Attribute;
			if(Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null && 
			   Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
			{	
				
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				reserveInfo = new object[] {
					"Lobby",
					UI_PANEL.CHARACTER_INFO_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					new object[] { CharacterInfoPanel.lastCharProperty, CharacterInfoPanel.lastTab, CharacterInfoPanel.lastPartType }
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			else
			{
				reserveInfo = new object[] {
					"Lobby",
					UI_PANEL.HEROES_TOWER_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					replayMapType
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}	
		case (int)Mode_Dungeon_Server.Mode_ImmortalTemple:
		{
			// The immortal record is stored before returning to the temple map.
			Singleton<GameManager>.instance.NetworkManager.SetImmortalGameEndInfo(ImmortalEndAck);
			
			reserveInfo = new object[] {
				"Lobby",
				UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Guild:
		{
			reserveInfo = new object[] {
				"Lobby",
				UI_PANEL.GUILD_DUNGEON_ENTER_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");

			
			break;
		}
		case (int)Mode_Server.Mode_PVP:
		{
			// In replay-first style, the popped page's panel and relay value decide where PvP
			// returns. In other styles, no reserve is set here before the load.
			if ((int)Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == (int)GameBase.ReplayFuncStyle.Style_ReplayFirst)
			{
				relayData = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				reserveInfo = new object[] { 
					"Lobby",
					relayData.panel,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					relayData.relayValue
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
						
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_MultiPVP:
		{
			if ((int)Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == (int)GameBase.ReplayFuncStyle.Style_ReplayFirst)
			{
				// As for the arena: the popped page's panel and relay value say where to return.
				relayData = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				reserveInfo = new object[] { 
					"Lobby",
					relayData.panel,
					GameLoadingPanel.LoadType.TYPE_LOBBY,
					null,
					relayData.relayValue
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, reserveInfo);
			}
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Weekly:
		{
			// Weekly end-game info is recorded only for a successful run, as in RetryDungeon,
			// before returning to the weekly map.
			if(((GameEndAck as WELVAVEX.EFAncientGameEnd.Ack).success != 0)){ // 승리했을때
				Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Weekly).StageID, GameEndAck as WELVAVEX.EFAncientGameEnd.Ack);
			}

			object[] temp = {
				"Lobby",
				UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, temp);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_FriendBoss:
		{		
			// A friend-boss game that was not cleared and ended from the pause menu's main button
			// (END_TYPE_EXIT) goes to the main panel. Every other outcome returns to the friend-boss
			// panel.
			if(!(Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
			{
				if(Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == NetworkManager.GAME_END_TYPE.END_TYPE_EXIT)
				{
					object[] temp = {
						"Lobby",
						UI_PANEL.MAIN_PANEL,
						GameLoadingPanel.LoadType.TYPE_LOBBY
					};
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, temp);

				}
				else
				{			
					object[] temp = {
						"Lobby",
						UI_PANEL.FRIENDBOSS_MAIN_PANEL,
						GameLoadingPanel.LoadType.TYPE_LOBBY
					};
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, temp);

				}
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			}
			else // 끝까지 클리어 한 경우
			{

				object[] temp = {
					"Lobby",
					UI_PANEL.FRIENDBOSS_MAIN_PANEL,
					GameLoadingPanel.LoadType.TYPE_LOBBY
				};
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, temp);
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			}
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_STDungeon:
		{
			// The team-select dungeon records its end-game info and returns to the heroes battle
			// main panel.
			Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_STDungeon).StageID, GameEndAck as WELVAVEX.EFSTDungeonGameEnd.Ack);
			object[] temp = {
				"Lobby",
				UI_PANEL.HEROES_BATTLE_MAIN_PANEL,
				GameLoadingPanel.LoadType.TYPE_LOBBY
			};
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, temp);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}
		case (int)Mode_Dungeon_Server.Mode_Sanctum:
		{
			// 서버 정보 전달
			Singleton<GameManager>.instance.GamedataManager.SetSpiritSanctumOpInfoByGameEndAck(SanctumEndAck.info);
			
			//맵상황/보상 초기화 및 스탯 비교를 위해 다시 불러온다
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			break;
		}
		}
		
		// The replay style is reset to none after every exit path, so later screens no longer
		// treat the game as a replay.
		Singleton<GameManager>.instance.GamedataManager.SetReplayFuncStyle(GameBase.ReplayFuncStyle.Style_None);

	}
	/// <summary>
	/// Sends a replay share message to the player's clan channel, limited to one message per 60
	/// seconds of server time.
	/// </summary>
	public void ReplayShareButtonClick(GameObject go)
	{
		REPLAY_SHARE_INFO relayInfo = new REPLAY_SHARE_INFO();
		// The share info is filled only in replay-first style, from the PvP or multi PvP replay
		// history with both players' nicknames.
		if( (int)Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == (int)GameBase.ReplayFuncStyle.Style_ReplayFirst)
		{
			if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Server.Mode_PVP)
			{
				relayInfo.historyKey = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayPVPHistory.historyKey;
				relayInfo.dungeonType = (int)Mode_Server.Mode_PVP;
				relayInfo.uid = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
				relayInfo.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
				relayInfo.opNick = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayPVPHistory.opNick;
			}
			else if(Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == (int)Mode_Dungeon_Server.Mode_MultiPVP)
			{
				relayInfo.historyKey = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayMultiPVPHistory.historyKey;
				relayInfo.dungeonType = (int)Mode_Dungeon_Server.Mode_MultiPVP;
				relayInfo.uid = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
				relayInfo.nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
				// Each branch takes opNick from its own replay history.
				relayInfo.opNick = Singleton<GameManager>.instance.NetdataManager.GetNetData().replayMultiPVPHistory.opNick;
			}
		}	
		// The cooldown compares server time with the stored time of the last share. For example, a
		// share 45 seconds after the last one shows the delay message instead.
		if((Singleton<GameManager>.instance.NetdataManager.GetServerTime()-Singleton<GameManager>.instance.NetdataManager.GetNetData().replayShareTime).TotalSeconds > 60)
		{
			WELVAVEX.EFClanChannelMsg.Req req = new WELVAVEX.EFClanChannelMsg.Req ();
			req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;		
			req.iMsgType = 3;
			// The share info is encoded as JSON, turned into UTF-8 bytes and sent as a Base64
			// string in the message.
			byte[] temp = System.Text.Encoding.UTF8.GetBytes(NJson.Encode(relayInfo).ToCharArray());
			req.msg = System.Convert.ToBase64String(temp);			
			Singleton<GameManager>.instance.NetworkManager.SendWeb(req);
			
			// The button is disabled and the share time is stored, which starts the next 60-second
			// wait.
			ReplayShareButton.GetComponent<UIButton>().isEnabled = false;	
			Singleton<GameManager>.instance.NetdataManager.GetNetData().replayShareTime = Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Replay_Delay");
		}
	}

	/// <summary>
	/// Queues the prompts for the normal dungeon and the tower, in a fixed order: hidden shop (type
	/// 1), dark shop (type 2), then friend stage found (type 3, normal dungeon only). The queue is
	/// then handled one prompt at a time.
	/// </summary>
	void CheckOpenShop()
	{
		switch(dungeonMode)
		{
		case (int)Mode_Dungeon_Server.Mode_Dungeon:
		case (int)Mode_Dungeon_Server.Mode_ToH:
			List<CheckNotiData> checkNotiDataList = new List<CheckNotiData>();
			if( Singleton<GameManager>.instance.GamedataManager.GetHiddenShopOpenStatus() )
			{
				CheckNotiData checkNotiData = new CheckNotiData();
				checkNotiData.CheckNotiType = 1;
				checkNotiDataList.Add(checkNotiData);
			}
			if( Singleton<GameManager>.instance.GamedataManager.GetDarkShopOpenStatus() )
			{
				CheckNotiData checkNotiData = new CheckNotiData();
				checkNotiData.CheckNotiType = 2;
				checkNotiDataList.Add(checkNotiData);
			}
			// A friend stage prompt is queued only when the normal dungeon ack reports a positive
			// friendStage.
			if(dungeonMode == (int)Mode_Dungeon_Server.Mode_Dungeon && (GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack).friendStage > 0)
			{
				CheckNotiData checkNotiData = new CheckNotiData();
				checkNotiData.CheckNotiType = 3;
				checkNotiDataList.Add(checkNotiData);
			}
			ProcessCheckNotiDataList( checkNotiDataList );
			break;
		}
	}

	/// <summary>
	/// Takes the head of the queue and removes it before showing its prompt. Each shop prompt's
	/// decline callback calls this method again with the rest of the queue, so the prompts appear
	/// one after another. An empty queue does nothing.
	/// </summary>
	void ProcessCheckNotiDataList(List<CheckNotiData> checkNotiDataList)
	{
		if(checkNotiDataList.Count > 0)
		{
			if( checkNotiDataList[0].CheckNotiType == 1 )
			{
				checkNotiDataList.RemoveAt(0);
				if(dungeonMode == (int)Mode_Dungeon_Server.Mode_Dungeon)
				{
					// Accepting the hidden shop records the end-game info and reserves the shop
					// panel with its extra value. It then loads the loading scene and clears the
					// queue so no later prompt is handled.
					Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen( delegate() {
						Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);
						
						object[] tempReserve = {
							"Lobby",
							UI_PANEL.SHOP_PANEL,
							GameLoadingPanel.LoadType.TYPE_LOBBY
							,null,
							10
						};
						Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, tempReserve);
						Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
						
						checkNotiDataList.Clear();
					} ,delegate() {
						ProcessCheckNotiDataList(checkNotiDataList);
					}
					);
				}
				else if(dungeonMode == (int)Mode_Dungeon_Server.Mode_ToH)
				{
					Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen( 
						() => {
							Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as WELVAVEX.EFTowerGameEnd.Ack);
							
							object[] tempReserve = {
								"Lobby",
								UI_PANEL.SHOP_PANEL,
								GameLoadingPanel.LoadType.TYPE_LOBBY
								,null,
								10
							};
							Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, tempReserve);
							Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
						} , 
						() =>{
							ProcessCheckNotiDataList(checkNotiDataList);
						}
					);
				}
			}
			else if( checkNotiDataList[0].CheckNotiType == 2 )
			{
				checkNotiDataList.RemoveAt(0);
				if(dungeonMode == (int)Mode_Dungeon_Server.Mode_Dungeon)
				{
					// The dark shop prompt works like the hidden shop prompt, but reserves the
					// shop panel with a different extra value.
					Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen( 
						() => {
							Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);
							
							object[] tempReserve = {
								"Lobby",
								UI_PANEL.SHOP_PANEL,
								GameLoadingPanel.LoadType.TYPE_LOBBY
								,null,
								24
							};
							Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, tempReserve);
							Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
						} ,
						delegate() {
							ProcessCheckNotiDataList(checkNotiDataList);
						}
					);
				}
				else if(dungeonMode == (int)Mode_Dungeon_Server.Mode_ToH)
				{
					Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen( 
						() => {
							Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as WELVAVEX.EFTowerGameEnd.Ack);
							
							object[] tempReserve = {
								"Lobby",
								UI_PANEL.SHOP_PANEL,
								GameLoadingPanel.LoadType.TYPE_LOBBY
								,null,
								24
							};
							Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, tempReserve);
							Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
						} ,
						() => {
							ProcessCheckNotiDataList(checkNotiDataList);
						}
					);
				}
			}
			else if( checkNotiDataList[0].CheckNotiType == 3 )
			{
				// The friend stage prompt is always last. It records the normal dungeon end info,
				// shows the found popup with the friendStage id and clears the queue.
				checkNotiDataList.RemoveAt(0);
				if(dungeonMode == (int)Mode_Dungeon_Server.Mode_Dungeon)
				{
					Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(Mode_Dungeon_Server.Mode_Dungeon).StageID, GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack);
				}

				Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.FRIENDBOSS_FOUND_POPUP_PANEL, (long)(GameEndAck as WELVAVEX.EFDungeonGameEnd.Ack).friendStage);

				checkNotiDataList.Clear();
			}
		}
	}

	//　Animation Process.
	#region 애니메이션 처리

	void InitAnimation()
	{
		// Puts every animated element into its starting state. Both title groups and the star grid
		// are hidden, and all labels are fully transparent.
		TitleGroup.SetActive(false);
		FailTitleGroup.SetActive(false);

		StarGrid.gameObject.SetActive(false);

		// The title background, decoration and wings start at zero scale, so their scale tweens
		// grow them in.
		TitleBgGroup.transform.localScale = Vector3.zero;
		TitleDecoGroup.transform.localScale = Vector3.zero;		
		foreach(GameObject go in TitleDecoWings)
			go.transform.localScale = Vector3.zero;
		TitleBgEffGroup.SetActive(false);

		TitleSparkSprite.transform.localScale = Vector3.one;

		TitleGroup.transform.localPosition = Vector3.zero;
		TitleLabel.alpha = 0f;
		TitleAniLabel.alpha = 0f;
		FailTitleLabel.alpha = 0f;

		StageNameGroup.gameObject.SetActive(false);

		RewardGroup.SetActive(false);
		// Each info group is deactivated and shrunk to 0.001. A setter reactivates its group, and
		// ShowEtcObj later restores the scale to one for active groups.
		RewardGroup.transform.localScale = Vector3.one * 0.001f;
		MaterialGroup.SetActive(false);
		MaterialGroup.transform.localScale = Vector3.one * 0.001f;

		RecordGroup.SetActive(false);
		RecordGroup.transform.localScale = Vector3.one * 0.001f;

		GuildDungeonInfoGroup.SetActive(false);
		GuildDungeonInfoGroup.transform.localScale = Vector3.one * 0.001f;

		PvPInfoGroup.SetActive(false);
		PvPInfoGroup.transform.localScale = Vector3.one * 0.001f;

		FriendBossInfoGroup.SetActive(false);
		FriendBossInfoGroup.transform.localScale = Vector3.one * 0.001f;

		ButtonGrid.gameObject.SetActive(false);
	}

	/// <summary>
	/// Defeat timeline. The background tween plays first. After that tween's duration, the effect
	/// circle, fail sound and label appear. After a further 0.25 seconds, the whole group tween
	/// plays and ShowEtcObj reveals the rest. Each timer callback returns early when bDestroy is
	/// set.
	/// </summary>
	void FailTitleAniStart()
	{
		FailTitleGroup.SetActive(true);
		
		StartTween(FailTitleBgGroup);

		Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj ) {

			if(bDestroy)
				return;

			FailTitleBgEffGroup.SetActive (true);
			StartTween( FailTitleBgEffGroup.transform.FindChild("smothCircle").gameObject );
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.FailSound]);
			FailTitleLabel.alpha = 1f;

			Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj1) {

				if(bDestroy)
					return;

				StartTween(FailTitleGroup);
				ShowEtcObj();
				
			} , "TitleDecoAniEnd" , 0.25f ); 

		} , "FailTitleAniStart" , FailTitleBgGroup.GetComponent<TweenScale>().duration
		); //ZoomAni
	}

	/// <summary>
	/// Victory timeline. The background and decoration tweens start together, and the star drop
	/// begins after the background TweenScale's duration.
	/// </summary>
	void StartVictoryAni(int starCount)
	{
		TitleGroup.SetActive(true);
		
		TitleBgScaleAniStart();
		TitleDecoAniStart();

		Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj ) {

			if(bDestroy)
				return;

			StarDropAniStart(starCount);
			
		} , "StartVictoryAni" , TitleBgGroup.GetComponent<TweenScale>().duration
		); //ZoomAni
	}

	/// <summary>
	/// Activates the grid and hides every star, then activates the first starCount stars. A count
	/// of zero plays the spark and goes straight to StarDropAniEnd.
	/// </summary>
	void StarDropAniStart(int starCount)
	{
		StarGrid.gameObject.SetActive(true);
		
		for(int i= 0; i< StarGrid.transform.childCount; i++)
		{
			StarGrid.transform.GetChild(i).gameObject.SetActive (false);
		}		
		if(starCount == 0)
		{
			StartTween( TitleSparkSprite.gameObject );
			StarDropAniEnd();
		}
		for(int i = 0; i < starCount; i++)
		{
			StarGrid.transform.GetChild(i).gameObject.SetActive (true);
		}
		StarGrid.Reposition();

		// The branch is picked by GetChildList's count, not by starCount directly. With three
		// stars, each fades in from alpha 0 and shrinks from StarStartScale. The first slides in
		// from 250 units to the left, the second scales in place after 0.15 seconds, and the third
		// slides in from the right after 0.30 seconds. Each landing plays the spark and star
		// sound, and the last one ends the sequence.
		if(StarGrid.GetChildList().Count == 3)
		{		
			for(int i= 0; i < StarGrid.GetChildList().Count; i++)
			{
				StarGrid.GetChildList()[i].localScale = Vector3.one;
				StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0f;
			}
			
			float scaleTime = 0.15f;
			float scaleTime2 = 0.15f;
			float scaleTime3 = 0.15f;
			
			Vector3 startScale = Vector3.one * StarStartScale;
			Vector3 endScale = Vector3.one;
			TweenScale tempScale = TweenScale.Begin( StarGrid.GetChildList()[0].gameObject , 0.1f , endScale );
			tempScale.from = startScale;
			
			Vector3 startPos = StarGrid.GetChildList()[0].localPosition + Variable.GetVector3(-250 , 0 , 0);
			Vector3 endPos = StarGrid.GetChildList()[0].localPosition;
			TweenPosition tempPos = TweenPosition.Begin( StarGrid.GetChildList()[0].gameObject , scaleTime , endPos );
			tempPos.from = startPos;
			tempPos.onFinished.Clear();
			tempPos.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
			} ));
			
			TweenAlpha tempAlpha = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject , scaleTime , 1f );
			tempAlpha.from = 0f;
			
			
			startScale = Vector3.one * StarStartScale;
			endScale = Vector3.one;
			TweenScale tempScale2 = TweenScale.Begin( StarGrid.GetChildList()[1].gameObject , scaleTime2 , endScale );
			tempScale2.from = startScale;
			tempScale2.delay = scaleTime;
			tempScale2.onFinished.Clear();
			tempScale2.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
			} ));		
			
			TweenAlpha tempAlpha2 = TweenAlpha.Begin(StarGrid.GetChildList()[1].gameObject , scaleTime2 , 1f );
			tempAlpha2.from = 0f;
			tempAlpha2.delay = scaleTime;
			
			startScale = Vector3.one * StarStartScale;
			endScale = Vector3.one;
			TweenScale tempScale3 = TweenScale.Begin( StarGrid.GetChildList()[2].gameObject , 0.1f , endScale );
			tempScale3.from = startScale;
			tempScale3.delay = scaleTime + scaleTime2;
			
			startPos = StarGrid.GetChildList()[2].localPosition + Variable.GetVector3(250 , 0 , 0);
			endPos = StarGrid.GetChildList()[2].localPosition;
			TweenPosition tempPos2 = TweenPosition.Begin( StarGrid.GetChildList()[2].gameObject , scaleTime3 , endPos );
			tempPos2.from = startPos;
			tempPos2.delay = scaleTime + scaleTime2;
			tempPos2.onFinished.Clear();
			// Only the third star's landing calls StarDropAniEnd, about 0.45 seconds after the
			// drop starts.
			tempPos2.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
				StarDropAniEnd();
			} ));
			
			TweenAlpha tempAlpha3 = TweenAlpha.Begin(StarGrid.GetChildList()[2].gameObject , scaleTime3 , 1f );
			tempAlpha3.from = 0f;
			tempAlpha3.delay = scaleTime + scaleTime2;
		}
		else if(StarGrid.GetChildList().Count == 2)
		{
			// The two-star version: the first star slides in from the left, and the second comes
			// from the right after 0.15 seconds. The second star's position tween ends the
			// sequence.
			for(int i= 0; i < StarGrid.GetChildList().Count; i++)
			{
				StarGrid.GetChildList()[i].localScale = Vector3.one;
				StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0f;
			}
			
			float scaleTime = 0.15f;
			float scaleTime2 = 0.15f;
			
			Vector3 startScale = Vector3.one * StarStartScale;
			Vector3 endScale = Vector3.one;
			TweenScale tempScale = TweenScale.Begin( StarGrid.GetChildList()[0].gameObject , 0.1f , endScale );
			tempScale.from = startScale;
			
			Vector3 startPos = StarGrid.GetChildList()[0].localPosition + Variable.GetVector3(-250 , 0 , 0);
			Vector3 endPos = StarGrid.GetChildList()[0].localPosition;
			TweenPosition tempPos = TweenPosition.Begin( StarGrid.GetChildList()[0].gameObject , scaleTime , endPos );
			tempPos.from = startPos;
			tempPos.onFinished.Clear();
			tempPos.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
			} ));
			
			TweenAlpha tempAlpha = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject , scaleTime , 1f );
			tempAlpha.from = 0f;
			
			
			startScale = Vector3.one * StarStartScale;
			endScale = Vector3.one;
			TweenScale tempScale2 = TweenScale.Begin( StarGrid.GetChildList()[1].gameObject , 0.1f , endScale );
			tempScale2.from = startScale;
			tempScale2.delay = scaleTime;
			
			startPos = StarGrid.GetChildList()[1].localPosition + Variable.GetVector3(250 , 0 , 0);
			endPos = StarGrid.GetChildList()[1].localPosition;
			TweenPosition tempPos2 = TweenPosition.Begin( StarGrid.GetChildList()[1].gameObject , scaleTime2 , endPos );
			tempPos2.from = startPos;
			tempPos2.delay = scaleTime;
			tempPos2.onFinished.Clear();
			tempPos2.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
				StarDropAniEnd();
			} ));
			
			TweenAlpha tempAlpha3 = TweenAlpha.Begin(StarGrid.GetChildList()[1].gameObject , scaleTime2 , 1f );
			tempAlpha3.from = 0f;
			tempAlpha3.delay = scaleTime;
		}
		else if(StarGrid.GetChildList().Count == 1)
		{
			// The one-star version: the star only shrinks and fades in place over 0.15 seconds,
			// and its scale tween ends the sequence.
			for(int i= 0; i < StarGrid.GetChildList().Count; i++)
			{
				StarGrid.GetChildList()[i].localScale = Vector3.one;
				StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0f;
			}
			
			float scaleTime = 0.15f;
			
			Vector3 startScale = Vector3.one * StarStartScale;
			Vector3 endScale = Vector3.one;
			TweenScale tempScale = TweenScale.Begin( StarGrid.GetChildList()[0].gameObject , scaleTime , endScale );
			tempScale.from = startScale;
			tempScale.onFinished.Clear();
			tempScale.onFinished.Add( new EventDelegate( delegate(){
				
				if(bDestroy)
					return;

				StartTween( TitleSparkSprite.gameObject );
				NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.StarSound]);
				StarDropAniEnd();
			} ));
			
			TweenAlpha tempAlpha = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject , scaleTime , 1f );
			tempAlpha.from = 0f;
		}	
	}

	/// <summary>
	/// Plays the wings, the effect circles and the title label tweens with the victory sound. After
	/// 0.25 seconds, the whole title group tween plays and ShowEtcObj reveals the info groups and
	/// buttons.
	/// </summary>
	void StarDropAniEnd()
	{
		foreach(GameObject go in TitleDecoWings)
			StartTween(go);
		TitleBgEffGroup.SetActive (true);
		StartTween( TitleBgEffGroup.transform.FindChild("smothCircle").gameObject );
		StartTween( TitleBgEffGroup.transform.FindChild("focus_effect").gameObject );

		TitleLabel.alpha = 1f;
		TitleAniLabel.alpha = 1f;
		StartTween(TitleAniLabel.gameObject);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.HallOfVictorySound]);

		Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj ) {

			if(bDestroy)
				return;

			StartTween(TitleGroup);
			ShowEtcObj();
			
		} , "StarDropAniEnd" , 0.25f ); //ZoomAni
	}

	void TitleBgScaleAniStart()
	{
		StartTween(TitleBgGroup);
	}

	void TitleDecoAniStart()
	{
		StartTween(TitleDecoGroup);
	}

	/// <summary>
	/// Animates button i and chains to i plus one, stopping when i equals the child count. Each
	/// button's label stays hidden while the button slides up 200 units over 0.15 seconds, and the
	/// next button starts when that tween's duration has passed.
	/// </summary>
	void StartButtonAni(int i)
	{
		int listCount = ButtonGrid.GetChildList().Count;
		if(i == listCount)
			return;
		
		ButtonGrid.GetChildList()[i].localScale = Vector3.one;	
		ButtonGrid.GetChildList()[i].transform.FindChild("Label").gameObject.SetActive(false);
		
		Vector3 startPos = ButtonGrid.GetChildList()[i].localPosition + Variable.GetVector3(0, -200, 0);
		Vector3 endPos = ButtonGrid.GetChildList()[i].localPosition;
		
		TweenPosition tempPos = TweenPosition.Begin(ButtonGrid.GetChildList()[i].gameObject , 0.15f , endPos );
		tempPos.from = startPos;
		
		// The button is placed at its start position right away, so it does not show at its final
		// spot before the tween's first update.
		ButtonGrid.GetChildList()[i].localPosition = startPos;
		Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj ) {
			if(bDestroy)
				return;

			ButtonGrid.GetChildList()[i].transform.FindChild("Label").gameObject.SetActive(true);
			StartButtonAni(i+1);
		} , "StartButtonAni" + i.ToString() , tempPos.duration );
	}
	/// <summary>
	/// Every reward item is shrunk to 0.001. Once the reward group's own position tween has run its
	/// duration, each item scales from 2 down to commonItemSize over 0.3 seconds.
	/// </summary>
	void SetRewardScrollItemAni()
	{
		for(int i= 0; i< RewardGrid.GetChildList().Count; i++)
		{
			RewardGrid.GetChildList()[i].localScale = Vector3.one * 0.001f;
		}
		Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj ) {
			
			
			if(bDestroy)
				return;

			for(int i= 0; i< RewardGrid.GetChildList().Count; i++)
			{
				TweenScale tempScale = TweenScale.Begin(RewardGrid.GetChildList()[i].gameObject, 0.3f , Vector3.one * commonItemSize);
				// Items appear one after another. The delay is 0.7 seconds plus 0.1 per index, so
				// the third item (index 2) starts at 0.9 seconds, and a reward sound timer fires
				// at the same delay.
				tempScale.delay = 0.7f + 0.1f * i;
				
				tempScale.from = Vector3.one * 2f;

				Singleton<GameManager>.instance.timeModulator.CreateTimer( delegate(string obj1) {						

					if(bDestroy)
						return;

					NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)eUISound.RewardItemSound]);
				} , "RewardItemScaleEnd" + i.ToString() , tempScale.delay , false , false );
			}
		} , "SetRewardScrollItemPosAni" , RewardGroup.GetComponent<TweenPosition>().duration
		);
	}


	/// <summary>
	/// Restarts every UITweener on the object from its beginning and plays it forward. This is why
	/// the same groups can be reanimated each time the panel opens.
	/// </summary>
	void StartTween(GameObject go)
	{
		UITweener[] tweens = go.GetComponents<UITweener>();
		foreach(UITweener tweener in tweens)
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}
	#endregion
}
