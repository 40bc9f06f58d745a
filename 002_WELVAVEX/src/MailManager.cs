/*
 * Keeps client-side copies of three mailboxes (mail, gifts and guild mail) and keeps them in step
 * with the game server through request/reply callbacks. CheckMailInfo fetches the per-box counts.
 * ReceiveMailInfo then refetches only the boxes whose counts changed and answers the rest from the
 * cache. Read, delete, accept and delete-all each store one pending callback, update the local
 * lists from the reply's category and idx, and raise the RefreshMailList or UpdateMailInfo events.
 * Each gift list refresh also sets a timer that re-checks the counts at the earliest gift date,
 * and accepting all gifts runs as a chain of single accept requests.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;
using UnityEngine;

#region MailManager

/// <summary>
/// MailManager 멤버
/// </summary>		
public class MailManager
{
	/// <summary>
	/// Cached inbox per category: MailList holds category 1, GiftList category 2 and GuildList
	/// category 3. These match the category codes sent in list, read and delete requests and the
	/// ones GetMail switches on.
	/// </summary>
	public List<WELVAVEX.EFMailBoxList.Ack.Inbox> MailList = new List<WELVAVEX.EFMailBoxList.Ack.Inbox>();
	public List<WELVAVEX.EFMailBoxList.Ack.Inbox> GiftList = new List<WELVAVEX.EFMailBoxList.Ack.Inbox>();
	public List<WELVAVEX.EFMailBoxList.Ack.Inbox> GuildList = new List<WELVAVEX.EFMailBoxList.Ack.Inbox>();

	/// <summary>
	/// Each category has one pending completion callback. Each Get*List or CheckMailInfo call
	/// overwrites it, and it is set to null right after it runs, so only the latest caller is
	/// answered.
	/// </summary>
	System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> MailEndAction;
	System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> GiftEndAction;
	System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> GuildMailEndAction;

	/// <summary>
	/// Single-slot callbacks for read, delete, gift accept and delete-all; a second request sent
	/// before the reply replaces the earlier callback.
	/// </summary>
	System.Action ReadCallBack;
	System.Action DeleteMailCallBack;
	System.Action RewardGiftCallBack;
	System.Action AllMailDeleteCallBack;

	/// <summary>
	/// Last known summary per box. ReceiveMailInfo compares its total and unReadCnt with the
	/// server's to decide whether the full list must be fetched again.
	/// </summary>
	public WELVAVEX.EFMailBoxInfo.Ack.mail mailInfo = new WELVAVEX.EFMailBoxInfo.Ack.mail();
	public WELVAVEX.EFMailBoxInfo.Ack.mail giftInfo = new WELVAVEX.EFMailBoxInfo.Ack.mail();
	public WELVAVEX.EFMailBoxInfo.Ack.mail guildInfo = new WELVAVEX.EFMailBoxInfo.Ack.mail();
   /// <summary>
   /// MailManager 생성자
   /// </summary>
   public MailManager(){
 
   }

	void SetGiftList(WELVAVEX.EFMailBoxList.Ack.Inbox[] giftArray)
	{
		// Replaces the cached gifts with the array's entries; an empty array leaves the list empty
		// and no timer is created below.
		GiftList.Clear();
		GiftList.AddRange(giftArray);

		// 가장 빠른 선물 시간에 맞춰 타이머를 걸고 그때 메일 정보를 다시 확인한다
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "MailTimer");
		// The earlier MailTimer was removed just above, so each refresh replaces the gift timer
		// instead of adding another.
		if (GiftList.Count>0)
		{
			// Linear scan for the earliest date; for example, dates 10:05, 10:02 and 10:07 leave
			// check_date at 10:02.
			DateTime check_date = GiftList[0].date;
			for (int i = 1; i < GiftList.Count; i++)
			{
				if (GiftList[i].date < check_date)
				{
					check_date = GiftList[i].date;
				}
			}
			// The delay is the earliest gift date minus the server time, in seconds; a gift dated
			// 90 s ahead fires CheckGiftList after 90 s, which re-requests the box summary at that
			// moment.
			Singleton<GameManager>.instance.timeModulator.CreateTimer((strTimerID) =>
			{
				CheckGiftList();
			}, "MailTimer", (float)(check_date - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds);
		}
	}

	/// <summary>
	/// Timer target. It calls CheckMailInfo without callbacks, which also sets any end actions
	/// still waiting from an earlier call to null.
	/// </summary>
	void CheckGiftList()
	{
		if (giftInfo != null)
		{
			CheckMailInfo();
		}
	}

	/// <summary>
	/// Sends the box summary request. The three actions are stored first so that ReceiveMailInfo
	/// can either hand them the cached lists or pass them on to a list fetch.
	/// </summary>
	public void CheckMailInfo(System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> NewMailEndAction = null, System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> NewGiftEndAction = null, System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> NewGuildEndAction = null)
	{
		WELVAVEX.EFMailBoxInfo.Req req = new WELVAVEX.EFMailBoxInfo.Req();
		MailEndAction = NewMailEndAction;
		GiftEndAction = NewGiftEndAction;
		GuildMailEndAction = NewGuildEndAction;

		req.SetCallBack(ReceiveMailInfo);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveMailInfo(string data)
	{
		WELVAVEX.EFMailBoxInfo.Ack netData = data.Decode<WELVAVEX.EFMailBoxInfo.Ack>();

		// A change in either count marks the cached list as stale; for example, cached total
		// 5/unread 2 against server 5/3 triggers GetMailList. The summary is assigned before the
		// fetch because GetMailList uses mailInfo.total as the item count.
		if (mailInfo.total != netData.msgBox.total || mailInfo.unReadCnt != netData.msgBox.unReadCnt)
		{
			mailInfo = netData.msgBox;
			GetMailList(MailEndAction);
			EventListener.TriggerEvent("UpdateMailInfo");
		}
		else
		{
			// Counts unchanged: the caller is answered from the cached list and no request is
			// sent.
			mailInfo = netData.msgBox;
			if (MailEndAction != null) MailEndAction(MailList.ToArray());
			MailEndAction = null;
		}

		// Same comparison for gifts; GetGiftList's reply goes through SetGiftList and so also
		// re-arms the gift timer.
		if (giftInfo.total != netData.giftBox.total || giftInfo.unReadCnt != netData.giftBox.unReadCnt)
		{
			giftInfo = netData.giftBox;
			GetGiftList(GiftEndAction);
			EventListener.TriggerEvent("UpdateMailInfo");
		}
		else
		{
			giftInfo = netData.giftBox;
			if (GiftEndAction != null) GiftEndAction(GiftList.ToArray());
			GiftEndAction = null;
		}

		if (guildInfo.total != netData.clanBox.total || guildInfo.unReadCnt != netData.clanBox.unReadCnt)
		{
			guildInfo = netData.clanBox;
			GetGuildMailList(GuildMailEndAction);
			EventListener.TriggerEvent("UpdateMailInfo");
		}
		else
		{
			guildInfo = netData.clanBox;
			if (GuildMailEndAction != null) GuildMailEndAction(GuildList.ToArray());
			GuildMailEndAction = null;
		}
	}

	/// <summary>
	/// Requests the whole box in one page, starting at index 1 with a count equal to the cached
	/// total, so it depends on mailInfo having been filled by a summary reply first.
	/// </summary>
	public void GetMailList( System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> EndAction = null)
	{
		WELVAVEX.EFMailBoxList.Req req = new WELVAVEX.EFMailBoxList.Req();

		req.category = 1; //우편함
		req.startIdx = 1; // 시작위치
		req.count = mailInfo.total;  // 갯수
		MailEndAction = EndAction;

		req.SetCallBack(ReceiveMailList);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveMailList(string data)
	{
		WELVAVEX.EFMailBoxList.Ack netData = data.Decode<WELVAVEX.EFMailBoxList.Ack>();

		MailList.Clear();
		// The decoded list object itself becomes the cache.
		MailList = netData.items;

		if (MailEndAction != null) MailEndAction(MailList.ToArray());
		MailEndAction = null;
	}

	public void GetGiftList(System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> EndAction = null)
	{
		WELVAVEX.EFMailBoxList.Req req = new WELVAVEX.EFMailBoxList.Req();

		req.category = 2; //선물함
		req.startIdx = 1; // 시작위치
		req.count = giftInfo.total;  // 갯수
		GiftEndAction = EndAction;

		req.SetCallBack(ReceiveGiftList);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveGiftList(string data)
	{
		WELVAVEX.EFMailBoxList.Ack netData = data.Decode<WELVAVEX.EFMailBoxList.Ack>();

		// Routed through SetGiftList so the cache is refilled and the gift timer recalculated on
		// every refresh.
		SetGiftList(netData.items.ToArray());

		if (GiftEndAction != null) GiftEndAction(GiftList.ToArray());
		GiftEndAction = null;
	}

	public void GetGuildMailList(System.Action<WELVAVEX.EFMailBoxList.Ack.Inbox[]> EndAction = null)
	{
		WELVAVEX.EFMailBoxList.Req req = new WELVAVEX.EFMailBoxList.Req();

		req.category = 3; //길드우편함
		req.startIdx = 1; // 시작위치
		req.count = guildInfo.total;  // 갯수
		GuildMailEndAction = EndAction;

		req.SetCallBack(ReceiveGuildMailList);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveGuildMailList(string data)
	{
		WELVAVEX.EFMailBoxList.Ack netData = data.Decode<WELVAVEX.EFMailBoxList.Ack>();

		GuildList.Clear();
		GuildList = netData.items;

		if (GuildMailEndAction != null) GuildMailEndAction(GuildList.ToArray());
		GuildMailEndAction = null;
	}

	/// <summary>
	/// Linear search by idx in the list for category 1, 2 or 3; returns null for any other category
	/// or for an idx that is not cached.
	/// </summary>
	public WELVAVEX.EFMailBoxList.Ack.Inbox GetMail(int Category, long MailIdx)
	{
		switch(Category)
		{
			case 1:
				for (int i=0; i<MailList.Count; i++)
				{
					if (MailList[i].idx == MailIdx)
					{
						return MailList[i];
					}
				}
				break;
			case 2:
				for (int i=0; i<GiftList.Count; i++)
				{
					if (GiftList[i].idx == MailIdx)
					{
						return GiftList[i];
					}
				}				
				break;
			case 3:
				for (int i=0; i<GuildList.Count; i++)
				{
					if (GuildList[i].idx == MailIdx)
					{
						return GuildList[i];
					}
				}				
				break;
		}

		return null;
	}

	public void ReadMail(int Category, long MailIdx, System.Action NewReadCallBack = null)
	{
		WELVAVEX.EFMailBoxRead.Req req = new WELVAVEX.EFMailBoxRead.Req();

		req.category = Category;
		req.idx = MailIdx;
		ReadCallBack = NewReadCallBack;

		req.SetCallBack(ReceiveReadMail);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}


	/// <summary>
	/// Uses the category and idx from the reply, not from the request. Matching entries get state 2
	/// and the unread count drops by one, clamped by Mathf.Max so that 0 stays 0. Gift reads
	/// (category 2) change nothing locally.
	/// </summary>
	void ReceiveReadMail(string data)
	{
		WELVAVEX.EFMailBoxRead.Ack netData = data.Decode<WELVAVEX.EFMailBoxRead.Ack>();

		switch(netData.category)
		{
			case 1:
				for (int i=0; i<MailList.Count; i++)
				{
					if (MailList[i].idx == netData.idx)
					{
						MailList[i].state = 2;
						mailInfo.unReadCnt = Mathf.Max(0, mailInfo.unReadCnt -1);
					}
				}
				break;

			case 2:
				break;
		case 3:
				for (int i=0; i<GuildList.Count; i++)
				{
					if (GuildList[i].idx == netData.idx)
					{
						GuildList[i].state = 2;
							guildInfo.unReadCnt = Mathf.Max(0, guildInfo.unReadCnt - 1);
					}
				}
				break;
		}

		if (ReadCallBack != null) ReadCallBack();
		ReadCallBack = null;

		EventListener.TriggerEvent("UpdateMailInfo");
		EventListener.TriggerEvent("RefreshMailList", true);
	}

	/// <summary>
	/// Only mailType "Mail" (category 1) and "GuildMail" (category 3) are handled. Any other type,
	/// or an idx missing from that list, runs the callback at once and sends nothing.
	/// </summary>
	public void DeleteMail(long MailIdx, System.Action NewDeleteMailCallBack = null, string mailType = "")
	{
		DeleteMailCallBack = NewDeleteMailCallBack;
        
        bool Find = false;
		if (mailType == "Mail")
        {
            for (int i = 0; i < MailList.Count; i++)
            {
                if (MailList[i].idx == MailIdx)
                {
					Find = true;
                    break;
                }
            }
        }
		else if (mailType == "GuildMail")
        {
            for (int i = 0; i < GuildList.Count; i++)
            {
                if (GuildList[i].idx == MailIdx)
                {
					Find = true;
                    break;
                }
            }
        }
        
        if (!Find)
        {
            if (DeleteMailCallBack != null) DeleteMailCallBack();
            DeleteMailCallBack = null;
            return;
        }

		WELVAVEX.EFMsgBoxDel.Req req = new WELVAVEX.EFMsgBoxDel.Req();

		req.idx = MailIdx;
		if (mailType == "Mail")
        {
            req.category = 1;
        }
		else if (mailType == "GuildMail")
        {
            req.category = 3;
        }

		req.SetCallBack(ReceiveDeleteMail);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveDeleteMail(string data)
	{
		// Removes the first cached entry matching the reply's category and idx; the list stays
		// unchanged if none matches.
		WELVAVEX.EFMsgBoxDel.Ack netData = data.Decode<WELVAVEX.EFMsgBoxDel.Ack>();

		switch(netData.category)
		{
			case 1:
				for (int i=0; i<MailList.Count; i++)
				{
					if (MailList[i].idx == netData.idx)
					{
						MailList.RemoveAt(i);
						break;
					}	
				}
				break;
			case 3:
				for (int i=0; i<GuildList.Count; i++)
				{
					if (GuildList[i].idx == netData.idx)
					{
						GuildList.RemoveAt(i);
						break;
					}	
				}
				break;
		}

		if (DeleteMailCallBack != null) DeleteMailCallBack();
		DeleteMailCallBack = null;		

		EventListener.TriggerEvent("RefreshMailList", true);
	}

	/// <summary>
	/// Returns false only when the gift's first item is a random select box; a null gift or a gift
	/// without items counts as usable.
	/// </summary>
	bool IsUseAbleRewardAllGift(WELVAVEX.EFMailBoxList.Ack.Inbox GiftInfo)
	{
		// 선택 보상 상자인지 체크해서 아니면 받고 선택 보상 상자면 넘긴다.
		if (GiftInfo != null && GiftInfo.items != null && GiftInfo.items.Count>0 && Util.IsRandomSelectBox( GiftInfo.items[0].type))
		{
			return false;
		}
		return true;
	}

	public void RewardAllGift()
	{
		ReceiveAllRewardGift();
	}

	/// <summary>
	/// Accepts one gift per request. It sends the first usable gift, and that reply's handler calls
	/// this method again, so gifts go out one after another. Returns true only when a request was
	/// sent.
	/// </summary>
	bool ReceiveAllRewardGift()
	{
		if (GiftList.Count > 0)
		{
			// -1 marks that no usable gift has been found yet.
			long tmpMailIdx = (-1);
			// 선택 보상 상자인지 체크해서 아니면 받고 선택 보상 상자면 넘긴다.
			for (int i = 0 ; i< GiftList.Count ; i++)
			{
				if (IsUseAbleRewardAllGift(GiftList[i]))
				{
					tmpMailIdx = GiftList[i].idx;
					break;
				}
			}

			// 다 받을 선물은 없다.
			if (tmpMailIdx==(-1))
			{
				return false;
			}

			WELVAVEX.EFGiftBoxAccept.Req req = new WELVAVEX.EFGiftBoxAccept.Req();

			req.idx = tmpMailIdx;

			req.SetCallBack(ReceiveAllRewardGiftCallback);

			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			return true;
		}
		return false;
	}

	void ReceiveAllRewardGiftCallback(string data)
	{
		WELVAVEX.EFGiftBoxAccept.Ack netData = data.Decode<WELVAVEX.EFGiftBoxAccept.Ack>();

		for (int i=0; i<GiftList.Count; i++)
		{
			if (GiftList[i].idx == netData.idx)
			{
				GiftList.RemoveAt(i);
				break;
			}
		}

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(netData.rewards, 3, 0, 0, 0);
		// 받을 선물이 남아 다시 요청했으면
		if (ReceiveAllRewardGift())
		{
			EventListener.TriggerEvent("RefreshMailList", false);
		}
		else
		{
			// 다 받았으면 갱신 요청
			EventListener.TriggerEvent("RefreshMailList", true);
		}
	}

	/// <summary>
	/// Checks that the gift is cached before sending; if it is not, the callback runs at once and
	/// no request is sent. RewardIdx is passed through as the request's rewardIdx.
	/// </summary>
	public void RewardGift(long MailIdx, int RewardIdx = 0, System.Action NewRewardGiftCallBack = null)
	{
		RewardGiftCallBack = NewRewardGiftCallBack;
        
        bool Find = false;
		for (int i = 0; i < GiftList.Count; i++)
		{
			if (GiftList[i].idx == MailIdx)
			{
				Find = true;
				break;
			}
		}
        
        if (!Find)
        {
            if (RewardGiftCallBack != null) RewardGiftCallBack();
            RewardGiftCallBack = null;
            return;
        }
        
		WELVAVEX.EFGiftBoxAccept.Req req = new WELVAVEX.EFGiftBoxAccept.Req();

		req.idx = MailIdx;
		req.rewardIdx = RewardIdx;

		req.SetCallBack(ReceiveRewardGift);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveRewardGift(string data)
	{
		WELVAVEX.EFGiftBoxAccept.Ack netData = data.Decode<WELVAVEX.EFGiftBoxAccept.Ack>();

		// The callback runs before the gift is removed and the reward is recorded.
		if (RewardGiftCallBack != null) RewardGiftCallBack();
		RewardGiftCallBack = null;

		// The gift is looked up before removal so its first item type can decide which reward info
		// is passed. A select box passes 3 and that item type; any other gift, or one no longer
		// cached, passes zeros.
		WELVAVEX.EFMailBoxList.Ack.Inbox tmpMessage = GetMail(2, netData.idx);
		if (tmpMessage != null)
		{
			GiftList.Remove(tmpMessage);
			if (tmpMessage.items != null && tmpMessage.items.Count > 0 && Util.IsRandomSelectBox( tmpMessage.items[0].type))
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(netData.rewards, 3, 0, 3, tmpMessage.items[0].type);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(netData.rewards, 3, 0, 0, 0);
			}
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(netData.rewards, 3, 0, 0, 0);
		}

		EventListener.TriggerEvent("RefreshMailList", true);
	}

	/// <summary>
	/// Gifts are counted by total, mail and guild mail by unread count. For example, mail unread 2,
	/// gifts total 4 and guild unread 1 give 7 for any type other than 1, 2 or 3.
	/// </summary>
	public int NewMailCount(int mailType = 0) // 메일함 타입으로 새로운 메일 카운트를 가져 온다.
	{
		switch(mailType)
		{
		default : // 전체
			return mailInfo.unReadCnt + giftInfo.total + guildInfo.unReadCnt;
		case 1 : // 우편
			return mailInfo.unReadCnt;
		case 2 : // 선물함
			return giftInfo.total;
		case 3 : // 길드
			return guildInfo.unReadCnt;
		}
	}

	public void AllMailDelete(int category, System.Action NewAllMailDeleteCallBack = null)
	{
		var guildList = GuildList;

		// Returns early without running the callback when guild mail is asked for and the guild
		// list is empty.
		if (category == 3 && guildList.Count == 0)
			return;

		AllMailDeleteCallBack = NewAllMailDeleteCallBack;
		
        bool isAnyMail = false;

		// The local list is cleared before the request is sent, so the cache is already empty
		// before the server answers. Categories other than 1 and 3 leave isAnyMail false and only
		// run the callback.
		switch (category)
		{
			case 1 :
				if (MailList.Count > 0)
                {
                    MailList.Clear();
					isAnyMail = true;
                }
				break;
			case 3 :
				if (GuildList.Count > 0)
                {
                    GuildList.Clear();
					isAnyMail = true;
                }
				break;
		}
        
        if (!isAnyMail)
        {
            if (AllMailDeleteCallBack != null) AllMailDeleteCallBack();
            AllMailDeleteCallBack = null;
            return;
        }

		WELVAVEX.EFMsgBoxDel.Req req = new WELVAVEX.EFMsgBoxDel.Req();

		// -1 is sent in place of a single mail index, together with the category.
		req.idx = (-1);
		req.category = category;

		req.SetCallBack(ReceiveAllDeleteMail);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void ReceiveAllDeleteMail(string data)
	{
		WELVAVEX.EFMsgBoxDel.Ack netData = data.Decode<WELVAVEX.EFMsgBoxDel.Ack>();

		// Guild mail is cleared again on reply; category 1 relies on the clear done before
		// sending.
		if (netData.category == 3 && GuildList.Count > 0)
        {
            GuildList.Clear();
        }

		if (AllMailDeleteCallBack != null) AllMailDeleteCallBack();
		AllMailDeleteCallBack = null;
		EventListener.TriggerEvent("RefreshMailList", true);
	}
}
#endregion
