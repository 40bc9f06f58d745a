/*
 * Runs the friends screen with four tabs: the friend list, received requests, sent requests with
 * recommendations and search, and an empty invite tab. ShowPanel rebuilds the chosen tab from
 * NetdataManager's friend data, and every server reply that changes that data returns to it. The
 * heart (CP) send and receive actions, the data refresh and the search each send a packet. Each
 * callback updates the shared friend data, refreshes the affected rows, and recomputes the heart
 * button and tab badges. A coroutine restarts itself every second to count down to the next reset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WELVAVEX;
using TextInterpretor;

public class FriendMainPanel : BasePanel
{	
	/// <summary>
	/// Tab values index tabButton and tabGroup. SelectTab parses a button's GameObject name into
	/// this enum, so the buttons must be named "0" to "3".
	/// </summary>
	public enum TAB
	{
		MY_FRIEND,
		FRIEND_APPROVE,
		FRIEND_REQUEST,
		FRIEND_INVITE,
		
		MAX
	};
	
	/// <summary>
	/// Both arrays are sized by MAX, giving one button and one content group per tab.
	/// </summary>
	public GameObject[] tabButton = new GameObject[(int)TAB.MAX];
	public GameObject[] tabGroup = new GameObject[(int)TAB.MAX];
	public UILabel friendCountLabel;
	public UILabel friendTimeLabel;
	public UILabel friendDescLabel;
	public UIButton heartButton;
	public UILabel heartButtonLabel;
	
	public UIScrollView friendScrollView;
	public GameObject friendListItemPrefab;
	public UIGrid friendGrid;
	public UILabel friendEmptyLabel;
	
	public UILabel approveCountLabel;
	public UIScrollView approveScrollView;
	public UIGrid approveGrid;
	public GameObject approveListItemPrefab;
	public UILabel approveEmptyLabel;
	
	public UILabel requestCountLabel;
	public UIScrollView requestScrollView;
	public UIGrid requestGrid;
	public GameObject requestListItemPrefab;
	public UILabel requestEmptyLabel;
	
	public UIScrollView recommendScrollView;
	public UIGrid recommendGrid;
	public GameObject recommendListItemPrefab;
	/// <summary>
	/// This is the upper bound on rows that GetRecommendFriendAck places in recommendGrid.
	/// </summary>
	public const int RECOMMEND_MAX_COUT = 10;
	
	/// <summary>
	/// The field is static, so the last tab chosen survives between openings of the panel, and Init
	/// reopens on it.
	/// </summary>
	public static TAB curTab = TAB.MY_FRIEND;
	
	public GameObject refreshGroup;
	public GameObject recommendGroup;
	
	public UIInput findInput;

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
		
		// Passing true refetches recommendations when the remembered tab is the request tab.
		ShowPanel(curTab, true);
	}
	
	/// <summary>
	/// Waits one second, updates the countdown, then starts itself again by name, giving a
	/// per-second loop with no fixed end.
	/// </summary>
	private IEnumerator UpdatePerSecond()
	{
		yield return new WaitForSeconds(1.0f);
		UpdateTime();
		StartCoroutine("UpdatePerSecond");
	}
	
	void UpdateTime()
	{
		// The target is one day after the reset date. With a reset at 00:00 and a server time of
		// 15:30:10 that day, next-day 00:00 minus 15:30:10 gives 8:29:50, so the label gets "8",
		// "29" and "50". Only Hours, Minutes and Seconds are printed, so whole days in the span
		// are dropped.
		TimeSpan time = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1)-Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		friendTimeLabel.text = LDStringParser.Format(TableManager.ParseUICode("Friend_UI_21"), time.Hours.ToString(), time.Minutes.ToString(), time.Seconds.ToString());
	}
	
	void ShowPanel(TAB tab, bool recommendFriend = false)
	{
		curTab = tab;
		
		// All groups are hidden first, so only the selected tab's group stays active.
		for (int idx = 0; idx < (int)TAB.MAX; ++idx) 
		{
			tabGroup[idx].SetActive(false);
		}
		tabButton[(int)tab].GetComponent<UIToggle>().value = true;
		
		tabGroup[(int)tab].SetActive(true);
		switch(tab)
		{
		case TAB.MY_FRIEND:
			{
				// The count is shown as current/maximum, for example "12/30", with the maximum
				// read from the fixed-constant table.
				friendCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_COUNT_MAX").Value.ToString();
				friendDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Friend_UI_5"), TableManager.GetFixCByParameter("CP_HOLD_MAX").Value.ToString("0"));
				SetHeartButton();
				
				// The list is rebuilt from scratch: old rows are removed and one row is added per
				// entry in the friend data.
				NGUITools.RemoveAllChild(friendGrid.gameObject);
				foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
				{
					FriendListItem item = NGUITools.AddChild(friendGrid.gameObject, friendListItemPrefab).GetComponent<FriendListItem>();
					item.Set(friend);
				}
				friendScrollView.ResetPosition();
				friendGrid.Reposition();
				
				// The empty message shows only when the rebuild added no rows.
				friendEmptyLabel.gameObject.SetActive(friendGrid.transform.childCount == 0);
				break;
			}
		case TAB.FRIEND_APPROVE:
			{
				approveCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_CONSENT_COUNT_MAX").Value.ToString();
				
				NGUITools.RemoveAllChild(approveGrid.gameObject);
				foreach(FriendBase friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Values)
				{
					FriendApproveListItem item = NGUITools.AddChild(approveGrid.gameObject, approveListItemPrefab).GetComponent<FriendApproveListItem>();
					item.Set(friend);
				}
				approveScrollView.ResetPosition();
				approveGrid.Reposition();
				
				approveEmptyLabel.gameObject.SetActive(approveGrid.transform.childCount == 0);
				break;
			}
		case TAB.FRIEND_REQUEST:
			{
				requestCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_REQUEST_COUNT_MAX").Value.ToString();
				
				NGUITools.RemoveAllChild(requestGrid.gameObject);
				foreach(FriendBase friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.Values)
				{
					FriendRequestItem item = NGUITools.AddChild(requestGrid.gameObject, requestListItemPrefab).GetComponent<FriendRequestItem>();
					item.Set(friend);
				}
				requestScrollView.ResetPosition();
				requestGrid.Reposition();
				
				requestEmptyLabel.gameObject.SetActive(requestGrid.transform.childCount == 0);
				
				refreshGroup.SetActive(true);
				recommendGroup.SetActive(false);
				
				// With recommendFriend true the grid is cleared and refilled by
				// GetRecommendFriendAck. Otherwise the existing recommendations are kept and
				// pruned.
				if(recommendFriend)
				{
					NGUITools.RemoveAllChild(recommendGrid.gameObject);
					EFGetRecommendFriend.Req packet = new EFGetRecommendFriend.Req();
					packet.SetCallBack(GetRecommendFriendAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
				}
				else
				{
					// Walks from the last child to the first, because detaching a row would shift
					// the indices of children not yet visited.
					for(int idx = recommendGrid.transform.childCount - 1; idx >= 0; --idx)
					{
						FriendRecommendItem item = recommendGrid.GetChild(idx).GetComponent<FriendRecommendItem>();
						
						// A row holds either recommendation data or a search result, and its uid
						// is taken from whichever is set.
						string fUid = string.Empty;
						if(item.data != null)
						{
							fUid = item.data.uid.ToString();
						}
						else if(item.findFriend != null)
						{
							fUid = item.findFriend.uid.ToString();
						}
						
						// A user who is already a friend, who has been sent a request, or who has
						// sent one no longer belongs among the recommendations. Such a row is
						// detached from the grid and destroyed.
						if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(fUid) ||
							Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.ContainsKey(fUid) ||
							Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.ContainsKey(fUid))
						{
							recommendGrid.RemoveChild(item.transform);
							item.transform.parent = null;
							ResourceManager.Destroy(item.gameObject);
						}
					}

					recommendScrollView.ResetPosition();
					recommendGrid.Reposition();
				}
				
				break;
			}
		case TAB.FRIEND_INVITE:
			{
				break;
			}
		}
		
		// Runs for every tab so the badges match the data just shown.
		UpdateTabNewLabel();
		
		// Shows the current countdown value at once, before the per-second loop takes over.
		UpdateTime();
		StartCoroutine("UpdatePerSecond");
	}
	
	public void UpdateTabNewLabel()
	{
		// The friend-list tab gets a badge when at least one friend has a CP state other than
		// NONE. The loop stops at the first such friend.
		Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[0]);
		foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
		{
			FRIEND_CP_STATE state = Util.GetFriendCPState(friend);
			if(state != FRIEND_CP_STATE.NONE)
			{
				Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[0], 0.8f, 70f, 20f, 0, false);
				break;
			}
		}
		
		// The approve tab's badge tracks whether any friend requests have been received.
		if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Count > 0)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[1], 0.8f, 70f, 20f, 0, false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[1]);
		}
	}
	
	/// <summary>
	/// Sending takes priority. If any friend can be sent hearts, the label reads Friend_UI_23;
	/// otherwise, if any can be received from, it reads Friend_UI_24. With neither, the button is
	/// disabled and its label left unchanged.
	/// </summary>
	public void SetHeartButton()
	{
		heartButton.isEnabled = true;
		foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
		{
			FRIEND_CP_STATE state = Util.GetFriendCPState(friend);
			if(state == FRIEND_CP_STATE.SEND_AND_RECEIVE ||
				state == FRIEND_CP_STATE.SEND)
			{
				heartButtonLabel.text = TableManager.ParseUICode("Friend_UI_23", true);
				return;
			}
		}

		foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
		{
			FRIEND_CP_STATE state = Util.GetFriendCPState(friend);
			if(state == FRIEND_CP_STATE.SEND_AND_RECEIVE ||
				state == FRIEND_CP_STATE.RECEIVE)
			{
				heartButtonLabel.text = TableManager.ParseUICode("Friend_UI_24", true);
				return;
			}
		}

		heartButton.isEnabled = false;
	}
	
	/// <summary>
	/// Sends the client's stored friend data version with the request.
	/// </summary>
	public void UpdateFriendTData()
	{
		EFFriendTData.Req packet = new EFFriendTData.Req();
		packet.version = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().version;
		packet.SetCallBack(FriendTDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
	}
	
	void FriendTDataAck(string data)
	{
		var ack = NJson.Decode<EFFriendTData.Ack>(data);
		// When ack.request is 1, the full friends list is requested and FriendsListAck redraws.
		// Otherwise the ack is applied through UpdateFriendTData and the tab is redrawn at once.
		// Both paths call ShowPanel without recommendFriend, so recommendations are pruned rather
		// than refetched.
		if(ack.request == 1)
		{
			EFFriendsList.Req packet = new EFFriendsList.Req();
			packet.SetCallBack(FriendsListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(ack);
			ShowPanel(curTab);
		}
	}
	
	void FriendsListAck(string data)
	{
		var ack = NJson.Decode<EFFriendsList.Ack>(data);
		// The stored friend data is replaced before the redraw so ShowPanel reads the new lists.
		Singleton<GameManager>.instance.NetdataManager.SetFriendsList(ack);
		ShowPanel(curTab);
	}
	
	void GetRecommendFriendAck(string data)
	{
		var ack = NJson.Decode<EFGetRecommendFriend.Ack>(data);
		// Skips friends, users with a pending request in either direction, and the player's own
		// account. Filling stops once the grid holds RECOMMEND_MAX_COUT rows, and callers clear
		// the grid before sending, so at most 10 rows result.
		foreach(EFGetRecommendFriend.Ack.Data d in ack.iList)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(d.uid.ToString()))
			{
				continue;
			}

			if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.ContainsKey(d.uid.ToString()))
			{
				continue;
			}

			if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.ContainsKey(d.uid.ToString()))
			{
				continue;
			}

			if(d.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
			{
				continue;
			}

			if(recommendGrid.transform.childCount >= RECOMMEND_MAX_COUT)
			{
				break;
			}
			
			FriendRecommendItem item = NGUITools.AddChild(recommendGrid.gameObject, recommendListItemPrefab).GetComponent<FriendRecommendItem>();
			item.Set(d);
		}
		
		recommendScrollView.ResetPosition();
		recommendGrid.Reposition();
		
		// Restores the refresh controls and hides the search-result group that FriendFindAck may
		// have shown.
		refreshGroup.SetActive(true);
		recommendGroup.SetActive(false);
	}
	
	public void SelectTab(GameObject go)
	{
		// Passing true refetches recommendations whenever the request tab is selected.
		ShowPanel((TAB)int.Parse(go.name), true);
	}
	
	public void SelectHeart()
	{
		// Mirrors SetHeartButton's priority: if any friend can be sent hearts, all are sent in one
		// request and receiving is not attempted.
		bool sendCP = false;
		foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
		{
			FRIEND_CP_STATE state = Util.GetFriendCPState(friend);
			if(state == FRIEND_CP_STATE.SEND_AND_RECEIVE ||
				state == FRIEND_CP_STATE.SEND)
			{
				sendCP = true;
			}
		}
		
		if(sendCP)
		{
			EFFriendCPAllSend.Req packet = new EFFriendCPAllSend.Req();
			packet.SetCallBack(FriendCPAllSendAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
			
			return;
		}
		
		// Before receiving, projects the heart balance as current FRIEND_HEART plus
		// SEND_COMMUNITY_POINT_DEFAULT per receivable friend. Take a balance of 90, three
		// receivable friends, a default of 5 and a MAX_ACCOUNT_CP of 100: 90 + 15 = 105 exceeds
		// the cap, so a message is shown and nothing is sent.
		int accountCp = (int)Singleton<GameManager>.instance.NetdataManager.GetCurrency((int)CURRENCY_TYPE.FRIEND_HEART);
		foreach(Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
		{
			FRIEND_CP_STATE state = Util.GetFriendCPState(friend);
			if(state == FRIEND_CP_STATE.SEND_AND_RECEIVE ||
				state == FRIEND_CP_STATE.RECEIVE)
			{
				accountCp += (int)TableManager.GetFixCByParameter("SEND_COMMUNITY_POINT_DEFAULT").Value;
			}
		}

		if(accountCp > (int)TableManager.GetFixCByParameter("MAX_ACCOUNT_CP").Value)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_max_cp");
			return;
		}
		
		EFFriendCPAllRecv.Req packet2 = new EFFriendCPAllRecv.Req();
		packet2.SetCallBack(FriendCPAllRecvAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet2, false);
	}
	
	void FriendCPSendAck(string data)
	{
		var ack = NJson.Decode<EFFriendCPSend.Ack>(data);
		// The day's send counter comes from the server. The matching friend's sendDate is then
		// updated and its row refreshed.
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;
		if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(ack.uid.ToString()))
		{
			Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[ack.uid.ToString()];
			friend.sendDate = ack.sendDate;
			
			// Rows are found by GameObject name, so each FriendListItem must be named with its
			// friend's uid.
			FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
			item.Set(friend);
			
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		}
		SetHeartButton();
		UpdateTabNewLabel();
	}
	
	void FriendCPAllSendAck(string data)
	{
		var ack = NJson.Decode<EFFriendCPAllSend.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;
		// Only uids listed in ack.success are updated. The sound plays once for the whole batch,
		// even if none matched.
		foreach(long uid in ack.success)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(uid.ToString()))
			{
				Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[uid.ToString()];
				friend.sendDate = ack.sendDate;
				
				FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
				item.Set(friend);
			}
		}
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		SetHeartButton();
		UpdateTabNewLabel();
	}
	
	void FriendCPRecvAck(string data)
	{
		var ack = NJson.Decode<EFFriendCPRecv.Ack>(data);
		// The heart balance is updated from the ack's asset info before the day counter and the
		// friend entry.
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;
		if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(ack.uid.ToString()))
		{
			Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[ack.uid.ToString()];
			// Clears the friend's pending receive count and stamps the receive date from the
			// server.
			friend.recvCnt = 0;
			friend.recvDate = ack.recvDate;
			
			FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
			item.Set(friend);
			
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		}
		SetHeartButton();
		UpdateTabNewLabel();
	}
	
	void FriendCPAllRecvAck(string data)
	{
		var ack = NJson.Decode<EFFriendCPAllRecv.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;
		foreach(long uid in ack.success)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(uid.ToString()))
			{
				Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[uid.ToString()];
				friend.recvCnt = 0;
				friend.recvDate = ack.recvDate;
				
				FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
				item.Set(friend);
			}
		}
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		SetHeartButton();
		UpdateTabNewLabel();
	}
	
	public void SelectRefresh()
	{
		// The grid is cleared first so GetRecommendFriendAck fills it from empty.
		NGUITools.RemoveAllChild(recommendGrid.gameObject);
		EFGetRecommendFriend.Req packet = new EFGetRecommendFriend.Req();
		packet.SetCallBack(GetRecommendFriendAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
	}
	
	public void FriendFindInputOnSubmit()
	{
		// Truncates the input to USER_MAX_NAME_LEN characters. With a limit of 12, a 15-character
		// entry keeps its first 12.
		if(findInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
		{
			findInput.value = findInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
		}
	}
	
	public void SelectFind()
	{
		// The query is rejected when IsErrorLengthByApply flags its length. A search for the
		// player's own nickname is rejected by exact string comparison. Both checks run before any
		// packet is sent.
		if(TableManager.IsErrorLengthByApply(findInput.value, 1))
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count");
			return;
		}
		
		if(findInput.value.Equals(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Search_Myself");
			return;
		}
		
		EFFriendFind.Req packet = new EFFriendFind.Req();
		packet.nick = findInput.value;
		packet.SetCallBack(FriendFindAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
	}
	
	void FriendFindAck(string data)
	{
		var ack = NJson.Decode<EFFriendFind.Ack>(data);
		// bFlag 1 means a user was found. The recommendation grid is then replaced by that single
		// result, and the search group is shown in place of the refresh controls.
		if(ack.bFlag == 1)
		{
			NGUITools.RemoveAllChild(recommendGrid.gameObject);

			FriendRecommendItem item = NGUITools.AddChild(recommendGrid.gameObject, recommendListItemPrefab).GetComponent<FriendRecommendItem>();
			item.Set(ack.friend);
			
			recommendScrollView.ResetPosition();
			recommendGrid.Reposition();
	
			refreshGroup.SetActive(false);
			recommendGroup.SetActive(true);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Search_Error");
		}
	}
}
