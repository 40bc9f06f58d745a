/*
 * Shows the weekly dungeon schedule. SetScroll builds one list entry for each daily-stage row
 * returned for type 3, and keeps the entry whose Available_Day equals the server week ID as
 * todayScrollItem. Init then uses that entry's dungeon for the title, the reset countdown, the
 * stage buttons and the entry-count labels, so SetScroll must run first and must find a match.
 * Stage buttons carry their stage ID in their GameObject name, and StageButtonClick parses it back
 * to select the dungeon and stage. Update refreshes the entry-count labels about once a second.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;

public class WeeklyDungeonMapPanel : BasePanel
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject scrollListItemPref;

	public UILabel dayInfoTitleLabel;
	public UILabel dayInfoDescLabel;
	public UISprite dayInfoIcon;
	public UILabel leftTimeLabel;

	public GameObject[] stageButtonRoot;
	public GameObject stageButtonPref;

	public UILabel leftInfoLabel;
	public UILabel vipInfoLabel;

	/// <summary>
	/// Set by SetScroll. Init and Update both dereference it, so at least one daily-stage row must
	/// match the current week ID.
	/// </summary>
	private WeeklyDungeonScrollItem todayScrollItem;

	/// <summary>
	/// Time.time of the last count refresh. It starts at 0, so the first refresh happens once
	/// Time.time passes one second.
	/// </summary>
	private float LastUpdateTime;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		SetScroll();
		SetTitle(todayScrollItem.dungeonData.DungeonID, todayScrollItem.dayOfWeek);
		SetStageButton(todayScrollItem.dungeonData.DungeonID);


		SetEnterLeftCountGroup(todayScrollItem.dungeonData.DungeonID);
	}

	private void SetTitle(long dungeonID, int dayOfWeek)
	{
		RowDataContainer.DungeonInfo.DataSegment data = TableManager.GetDungeonInfoByDungeonID(dungeonID);

		Singleton<GameManager>.instance.UIManager.SetIcon(dayInfoIcon, data.Thumbnail);
		dayInfoTitleLabel.text = TableManager.ParseUICode("DAY_OF_WEEK_" + dayOfWeek.ToString(), true);
		dayInfoDescLabel.text = data.Name;

		// Counts down to one day after the reset date. For example, if GetResetDate returns
		// today's midnight and server time is 18:30, the span is 5:30:00, which is 19800 seconds.
		TimeSpan leftTimeSpan = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

		// Removes any timer already registered under this key before a new one is created under
		// the same key, so reopening the panel does not leave an earlier countdown behind.
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyDungeonMapPanelLeftTime");
		TimerLayer layer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj) => {
			if(bDestroy)
				SetScroll();
		}, "WeeklyDungeonMapPanelLeftTime", (float)leftTimeSpan.TotalSeconds, false, false);

		(layer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty);
	}

	private void SetScroll()
	{
		RowDataContainer.DailyStage.DataSegment[] dailyStageData = TableManager.GetDailyStageByType(3);
		if(dailyStageData == null)
			return;

		// Clears earlier entries so a repeated call rebuilds the list instead of appending to it.
		Util.RemoveAllChild(grid.gameObject, false);

		for(int i = 0; i < dailyStageData.Length; i++)
		{
			// Rows whose Value resolves to no dungeon are skipped and get no entry.
			RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dailyStageData[i].Value);
			if(dungeonData == null)
				continue;

			GameObject go = NGUITools.AddChild(grid.gameObject, scrollListItemPref);
			go.name = dungeonData.DungeonID.ToString();
			go.GetComponent<WeeklyDungeonScrollItem>().Set(dungeonData, dailyStageData[i].Available_Day);
			// Every entry starts unselected.
			go.GetComponent<WeeklyDungeonScrollItem>().SelectSpriteActive(false);

			// If several rows match the week ID, the last one matched becomes todayScrollItem.
			if(Singleton<GameManager>.instance.NetdataManager.GetWeekID() == dailyStageData[i].Available_Day)
			{
				todayScrollItem = go.GetComponent<WeeklyDungeonScrollItem>();
			}
		}

		scrollView.ResetPosition();
		grid.Reposition();
	}

	private void SetStageButton(long dungeonID)
	{
		List<RowDataContainer.StageInfo.DataSegment> stageList = new List<RowDataContainer.StageInfo.DataSegment>();
		stageList.AddRange(TableManager.GetStageInfoByDungeonID(dungeonID));

		for(int i=0; i<stageButtonRoot.Length; i++)
		{
			Util.RemoveAllChild(stageButtonRoot[i], false);
		}

		// Fills min(roots, stages) slots. For example, with 5 roots and 3 stages, roots 3 and 4
		// stay empty; stages beyond the root count are not shown.
		for(int i=0; i<stageButtonRoot.Length && i<stageList.Count; i++)
		{
			GameObject go = NGUITools.AddChild(stageButtonRoot[i], stageButtonPref);
			UIEventListener.Get(go).onClick = StageButtonClick;
			// StageButtonClick reads this name back with long.Parse, so it must stay the bare
			// stage ID.
			go.name = stageList[i].StageID.ToString();
			go.GetComponent<WeeklyStageButton>().SetStageButton(stageList[i]);
		}
	}

	private void StageButtonClick(GameObject go)
	{
		RowDataContainer.StageInfo.DataSegment stageData = TableManager.GetStageInfoByStageID(long.Parse(go.name));
		// Dungeon and stage selection are stored before the entry panel opens, and the panel also
		// receives the stage row directly.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData( TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(stageData);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, new BaseUIRelayData(UI_PANEL.STAGE_MAP_ENTER_PAENL, stageData));
	}

	private void SetEnterLeftCountGroup(long dungeonID)
	{
		// joinCount is only written to the debug log.
		int joinCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyDungeonJoinCount(dungeonID);

		int leftCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dungeonID);
		int rejoinableCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dungeonID);

		// The remaining-entry count and the rejoinable count fill the two placeholders of the
		// remaining-ticket text.
		leftInfoLabel.text = LDStringParser.Format(TableManager.ParseUICode("Tower_Remain_Ticket", false), new object[]{leftCount.ToString(), rejoinableCount.ToString()});
		vipInfoLabel.text = LDStringParser.Format(TableManager.ParseUICode("Ancient_Dungeon_UI_4", false), new object[]{Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetWeeklyReEnterBuyAbleCount(dungeonID)});
		Debug.Log("joinCountForDebug: " + joinCount.ToString() + "   remainCount: " + leftCount.ToString() + "   rejoinAbleCount: " + rejoinableCount.ToString());
	}

	public void SelectQuestion()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(16);
	}

	void Update()
	{
		// Throttles the label refresh to intervals longer than one second instead of every frame.
		if(Time.time - LastUpdateTime > 1f)
		{
			LastUpdateTime = Time.time;
			SetEnterLeftCountGroup(todayScrollItem.dungeonData.DungeonID);		
		}
	}
}
