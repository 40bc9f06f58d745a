/*
 * Renders one friend row with buttons to send and receive CP, and issues the requests behind them.
 * Set keeps the friend, renames the GameObject after the uid, fills the profile widgets and then
 * calls SetButton, which picks widget states from Util.GetFriendCPState. The send and receive
 * replies copy the server's new dates and daily counters into the friend object and the shared
 * friends list, play a sound and call Set again so the buttons match the new state. They then
 * refresh the main panel's heart button and tab label when that panel component is found. Deleting
 * asks for confirmation first, and its reply makes the main panel reload its friend data.
 */
using System;
using UnityEngine;

public class FriendListItem : BaseUIObject
{	
	public UISprite accColorBgSprite;	// 계정아이콘 배경
	public UISprite accIconSprite;		// 계정아이콘
	public UILabel accLevelLabel;		// 레벨
	public UILabel nameLabel;			// 이름
	public UILabel dateLabel;			// 시간
	public UISprite guildIcon;			// 기사단 로고

	// CP 전송 버튼
	public UIButton sendButton;
	public UILabel sendLabel;
	public GameObject sendSelect;
	
	// CP 수령 버튼
	public UIButton receiveButton;
	public UISprite receiveBack;
	public UISprite receiveIcon;
	public UILabel receiveLabel;
	public GameObject receiveSelect;
	
	private WELVAVEX.Friend friend;

	public void Set(WELVAVEX.Friend friend)
	{
		this.friend = friend;
		// Renaming the GameObject to the uid gives each row a name derived from its friend rather
		// than from its prefab.
		name = friend.uid.ToString();

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
		accLevelLabel.text = friend.level.ToString();
		nameLabel.text = friend.nick;
		dateLabel.text = Util.ParseDateTimeLastAccess(friend.accessTime);

		SetButton();
	}

	// CP 전송 수령 상태까진 위 친구 상태갱신 마다 체크함
	void SetButton()
	{
		// Each case sets both the send-side and the receive-side widgets.
		FRIEND_CP_STATE cpState = Util.GetFriendCPState(friend);
		// Each case sets both sides, so a re-run of Set fully restates them, but a state not
		// listed here would leave every widget as it was.
		switch (cpState)
		{
			case FRIEND_CP_STATE.NONE:
				sendButton.isEnabled = false;
				sendLabel.text = TableManager.ParseUICode("Friend_UI_20");
				sendSelect.SetActive(false);

				receiveButton.isEnabled = false;
				receiveIcon.spriteName = "icon_sandclock";
				{
					// Elapsed time since the last CP receipt is measured against server time, not
					// the device clock. For example, with the parameter at 24 and recvDate 30
					// hours ago, TotalHours is 30 > 24, so the background turns red; at exactly 24
					// hours it does not, because the test is strict. The int cast drops any
					// fraction of the table value.
					TimeSpan timeSpan = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - friend.recvDate;
					if (timeSpan.TotalHours > (int)TableManager.GetFixCByParameter("HEART_BREAKER_TIME").Value)
					{
						receiveBack.spriteName = "button_yred";
					}
				}
				// While receiving is unavailable, the label shows when CP was last received
				// instead of a button caption.
				receiveLabel.text = Util.ParseDateTimeLastAccess(friend.recvDate);
				receiveSelect.SetActive(false);
				break;
			case FRIEND_CP_STATE.SEND_AND_RECEIVE:
				sendButton.isEnabled = true;
				sendLabel.text = TableManager.ParseUICode("Mail_UI_17");
				sendSelect.SetActive(true);

				receiveButton.isEnabled = true;
				receiveIcon.spriteName = "icon_heart";
				receiveLabel.text = TableManager.ParseUICode("Mail_UI_7");
				receiveSelect.SetActive(true);
				break;
			case FRIEND_CP_STATE.SEND:
				sendButton.isEnabled = true;
				sendLabel.text = TableManager.ParseUICode("Mail_UI_17");
				sendSelect.SetActive(true);

				receiveButton.isEnabled = false;
				receiveIcon.spriteName = "icon_sandclock";
				{
					TimeSpan timeSpan = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - friend.recvDate;
					if (timeSpan.TotalHours > (int)TableManager.GetFixCByParameter("HEART_BREAKER_TIME").Value)
					{
						receiveBack.spriteName = "button_yred";
					}
				}
				receiveLabel.text = Util.ParseDateTimeLastAccess(friend.recvDate);
				receiveSelect.SetActive(false);
				break;
			case FRIEND_CP_STATE.RECEIVE:
				sendButton.isEnabled = false;
				sendLabel.text = TableManager.ParseUICode("Friend_UI_20");
				sendSelect.SetActive(false);

				receiveButton.isEnabled = true;
				receiveIcon.spriteName = "icon_heart";
				receiveLabel.text = TableManager.ParseUICode("Mail_UI_7");
				receiveSelect.SetActive(true);
				break;
		}
	}

	// CP 전송 버튼
	public void SelectSend()
	{
		WELVAVEX.EFFriendCPSend.Req req = new WELVAVEX.EFFriendCPSend.Req();
		
		req.uid = friend.uid;
		req.SetCallBack(FriendCPSendAck);
		Singleton < GameManager >.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	// CP 전송 응답
	void FriendCPSendAck(string data)
	{
		// The reply's sendDate and cpDaySend replace the local values before Set(friend) runs, so
		// SetButton re-evaluates the CP state from the server's data.
		WELVAVEX.EFFriendCPSend.Ack ack = NJson.Decode<WELVAVEX.EFFriendCPSend.Ack>(data);

		// 보낸 날짜 갱신
		friend.sendDate = ack.sendDate;
		// 친구들 하루CP 보낸 수 설정
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;

		// 친구 CP 버튼 효과음	
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
			
		// UI갱신
		Set(friend);
		FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		// GetComponent yields null when the panel object has no FriendMainPanel; the refresh is
		// then skipped instead of throwing.
		if (panel != null)
		{
			panel.SetHeartButton();
			panel.UpdateTabNewLabel();
		}
	}

	// CP 수령 버튼
	public void SelectReceive()
	{
		WELVAVEX.EFFriendCPRecv.Req req = new WELVAVEX.EFFriendCPRecv.Req();
		
		req.uid = friend.uid;
		req.SetCallBack(FriendCPRecvAck);
		Singleton < GameManager >.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	// CP 수령 응답
	void FriendCPRecvAck(string data)
	{
		// Besides the dates and counters, this reply replaces the player's asset info, and recvCnt
		// is reset to 0 before the row is redrawn.
		WELVAVEX.EFFriendCPRecv.Ack ack = NJson.Decode<WELVAVEX.EFFriendCPRecv.Ack>(data);

		// 자산 정보 갱신
		Singleton < GameManager >.instance.NetdataManager.SetAssetInfo(ack.asset);

		// 친구들 하루CP 수령 수 설정
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;

		// 받은 날짜 갱신
		friend.recvDate = ack.recvDate;
		// 최근 받은 수치 초기화
		friend.recvCnt = 0;
		
		// 친구 CP 버튼 효과음	
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
			
		// UI갱신
		Set(friend);
		FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		if (panel != null)
		{
			panel.SetHeartButton();
			panel.UpdateTabNewLabel();
		}
	}

	// 친구 상세 버튼 (내 친구정보 열기)
	public void SelectSummary()
	{
		Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(friend.uid);
	}

	// 친구 삭제 버튼
	public void SelectButton2()
	{
		// The confirmation popup gets today's deletion count and the table maximum as its two
		// arguments. The delete request is sent only from the confirm delegate, and null is passed
		// for the other callback.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Delete_Friend", new object[2]
		{
			Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum.ToString(),
			TableManager.GetFixCByParameter("FRIENDS_CANCEL_COUNT_MAX").Value.ToString()
		}, delegate
		{
			WELVAVEX.EFFriendDel.Req req = new WELVAVEX.EFFriendDel.Req();
		
			req.uid = friend.uid;
			req.SetCallBack(DelFriendAck);
			Singleton < GameManager >.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}, null);
	}

	// 친구 삭제 응답 처리
	void DelFriendAck(string data)
	{
		// dayDelNum is stored before the reload, so the next confirmation popup shows the server's
		// updated count.
		WELVAVEX.EFFriendDel.Ack ack = NJson.Decode<WELVAVEX.EFFriendDel.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;

		FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		panel.UpdateFriendTData();
	}
}
