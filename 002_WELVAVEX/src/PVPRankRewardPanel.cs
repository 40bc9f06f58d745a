using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WELVAVEX;
using TextInterpretor;

/// <summary>
/// Panel with three tabs: the current top-ranker list with the player's own row, and the weekly and
/// daily reward tables with a countdown.
/// </summary>
public class PVPRankRewardPanel : BasePanel {

	public GameObject rankGroup;

	public GameObject myRankRoot;
	public UIScrollView rankScrollView;
	public UIGrid rankGrid;
	public GameObject pvpUserListItemPrefab;
	
	public GameObject rewardGroup;
	public GameObject rankRewardRoot;
	public GameObject rewardPref;

	public UILabel timeLabel;

	enum Tab {
		CURRENT_RANK,
		WEEKLY_REWARD,
		DAILY_REWARD,
	}

	Tab curTab;

	EFTopRankerList.RankType viewRankType;

	List<RowDataContainer.RankReward.DataSegment> rankRewardList = new List<RowDataContainer.RankReward.DataSegment>();

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		// The rank type to view is passed in as the relay value; without it viewRankType stays at
		// the enum's default value.
		if (data != null && data.relayValue is WELVAVEX.EFTopRankerList.RankType)
		{
			viewRankType = (WELVAVEX.EFTopRankerList.RankType)((int)data.relayValue);
		}

		ShowPanel(Tab.CURRENT_RANK);

		// Started by name so UpdatePerSecond can restart itself by the same name each second.
		StartCoroutine("UpdatePerSecond");
	}

	public override void OnEscape ()
	{
		CloseClick ();
	}
	
	void ShowPanel(Tab tab)
	{
		curTab = tab;
		// The reward list is emptied on every tab change, so a late reward reply for an old tab
		// finds whatever the new tab loaded.
		rankRewardList.Clear();
		
		switch(tab)
		{
		case Tab.CURRENT_RANK:
			rankGroup.SetActive(true);
			rewardGroup.SetActive(false);
			
			NGUITools.RemoveAllChild(rankGrid.gameObject);
			
			EFTopRankerList.Req req = new EFTopRankerList.Req();
			req.rankType = (int)viewRankType;
			req.SetCallBack(TopRankerListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			break;
		case Tab.WEEKLY_REWARD:
			rankGroup.SetActive(false);
			// Both groups stay hidden until GameRankDataAckReward shows the reward group, so the
			// list is not drawn before the player's rank is known.
			rewardGroup.SetActive(false);

			// Weekly rewards use class 91, type 1 for both single and multi mode; any other rank
			// type leaves the list empty.
			switch (viewRankType) {
			case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
				rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(91, 1);
				break;
			case EFTopRankerList.RankType.ePVP_MULTI_MODE:
				rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(91, 1);
				break;
			}

			EFGameRankData.Req req2 = new EFGameRankData.Req();
			req2.rankType = (int)viewRankType;
			req2.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
			req2.SetCallBack(GameRankDataAckReward);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req2);

			break;
		case Tab.DAILY_REWARD:
			rankGroup.SetActive(false);
			rewardGroup.SetActive(false);
			
			// Daily rewards use class 6 for single mode and class 16 for multi mode.
			switch (viewRankType) {
			case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
				rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(6, 1);
				break;
			case EFTopRankerList.RankType.ePVP_MULTI_MODE:
				rankRewardList = TableManager.GetRankRewardByRewardClassNRankType(16, 1);
				break;
			}

			EFGameRankData.Req req3 = new EFGameRankData.Req();
			req3.rankType = (int)viewRankType;
			req3.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
			req3.SetCallBack(GameRankDataAckReward);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req3);
			break;
		}

		UpdateTrainingTime();
	}

	void GameRankDataAckReward(string data)
	{
		EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);

		rankGroup.SetActive (false);
		rewardGroup.SetActive (true);

		// selectIndex stays -1 when no reward range holds the player's rank; for example rank 7
		// matches a row with Min 6 and Max 10.
		int selectIndex = -1;
		for(int j=0 ; j<rankRewardList.Count ; j++)
		{
			if(rankRewardList[j].Min <= ack.ranking && ack.ranking <= rankRewardList[j].Max)
			{
				selectIndex = j;
				break;
			}
		}

		string titleDesc = TableManager.ParseUICode("Immortal_UI_26");
		string summaryDesc = ack.ranking.ToString() + Util.GetOrdinal(ack.ranking) + "\n" + ack.value.ToString() + TableManager.ParseUICode("PVP_UI_26");
		
		Util.RemoveAllChild(rankRewardRoot);
		// Five pooled item objects are created; the wrap content reuses them across all
		// rankRewardList.Count rows through OnInitializeItemRank.
		for (int i = 0; i < 5; i++)
		{
			NGUITools.AddChild(rankRewardRoot, rewardPref);
		}
		
		rankRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItemRank;
		rankRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(rankRewardList.Count);

		// The tooltip marking the player's reward row is shown only for a ranked player whose rank
		// falls inside a table range.
		if(ack.ranking != 0 && selectIndex != -1)
		{
			rankRewardRoot.GetComponent<EFUIWrapContent>().SetToolTip(Common_RankDescTooltip.FollowPosType.RIGHT, selectIndex, titleDesc, summaryDesc , 320, 0, 78);
		}
		else
		{
			rankRewardRoot.GetComponent<EFUIWrapContent>().DestoryToolTip();
		}

		rankRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		rankRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
		rankRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
		rankRewardRoot.GetComponent<EFUIWrapContent>().InitToolTip();
	}

	public void OnInitializeItemRank(GameObject go, int wrapIndex, int realIndex) {
		// Pooled items past the end of the list are hidden instead of filled.
		if (realIndex < rankRewardList.Count) {
			go.SetActive(true);
			go.GetComponent<PVPRewardListItem>().Set(rankRewardList[realIndex]);
		}
		else {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Waits one second, refreshes the countdown and starts itself again, so it runs until the
	/// panel's coroutines stop.
	/// </summary>
	IEnumerator UpdatePerSecond() {
		
		yield return new WaitForSeconds(1.0f);
		
		UpdateTrainingTime();
		
		StartCoroutine("UpdatePerSecond");
	}

	void UpdateTrainingTime() {

		switch (curTab)
		{
		case Tab.WEEKLY_REWARD:
			{
				// Both tabs count down to the same PvP end date; the weekly one shows days, hours
				// and minutes, the daily one only hours, minutes and seconds, so days beyond the
				// first are not shown there.
				TimeSpan CureentTime = Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
				timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_4"), CureentTime.Days.ToString(), CureentTime.Hours.ToString(), CureentTime.Minutes.ToString());
				
				if (ContentOpenManager.IsUseableContennt(10))
				{
					timeLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
				}
			}
			break;
		case Tab.DAILY_REWARD:
			{
				TimeSpan CureentTime = Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
				timeLabel.text = LDStringParser.Format(TableManager.ParseUICode("PVP_UI_5"), CureentTime.Hours.ToString(), CureentTime.Minutes.ToString(), CureentTime.Seconds.ToString());
				
				if (ContentOpenManager.IsUseableContennt(10))
				{
					timeLabel.text += LDStringParser.Format(TableManager.ParseUICode("PVP_Notice_UI_01"));
				}
			}
			break;
		}
	}

	public void SelectTab(GameObject go)
	{		
		// The tab button's GameObject name must be the integer value of a Tab member, or
		// Int32.Parse throws.
		ShowPanel ((Tab)Int32.Parse (go.name));
	}

	public void SelectClose()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PVP_RANK_REWARD_PANEL);
	}

	void TopRankerListAck(string data)
	{
		EFTopRankerList.Ack ack = NJson.Decode<EFTopRankerList.Ack>(data);
		
		NGUITools.RemoveAllChild(rankGrid.gameObject);

		bool isMyRank = false;
		for(int i=0 ; i<ack.list.Count ; i++)
		{
			EFTopRankerList.WeeklyRank data1 = (EFTopRankerList.WeeklyRank)ack.list[i];
			
			PVPUserListItem UI = NGUITools.AddChild(rankGrid.gameObject, pvpUserListItemPrefab).GetComponent<PVPUserListItem>();
			UI.Set(data1 ,(int)viewRankType);

			// The player's own row is found by matching nicknames.
			if(data1.nick.Equals(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
			{
				isMyRank = true;

				EFGameRankData.Ack gameRankData = new EFGameRankData.Ack();
				gameRankData.rankType = (int)viewRankType;
				gameRankData.ranking = (int)data1.ranking;
				gameRankData.value = data1.value;

				NGUITools.RemoveAllChild(myRankRoot);
				PVPUserListItem UI2 = NGUITools.AddChild(myRankRoot, pvpUserListItemPrefab).GetComponent<PVPUserListItem>();
				UI2.SetGameRankData(gameRankData);
			}
		}

		rankScrollView.ResetPosition();
		rankGrid.Reposition();

		// When the player is not among the top rankers, the player's own rank is fetched
		// separately for the row under the list.
		if(!isMyRank)
		{
			EFGameRankData.Req req = new EFGameRankData.Req();
			req.rankType = (int)viewRankType;
			req.key = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
			req.SetCallBack(GameRankDataAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	void GameRankDataAck(string data)
	{
		EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);
		
		NGUITools.RemoveAllChild(myRankRoot);
		PVPUserListItem UI = NGUITools.AddChild(myRankRoot, pvpUserListItemPrefab).GetComponent<PVPUserListItem>();
		UI.SetGameRankData(ack);
	}
}
