/// <summary>
/// Shows one pending friend request row and lets the player accept it, visit the requester or
/// delete it. Set must run first: it keeps the request so the button handlers can read its uid,
/// then fills the account icon, level, nickname and last-access text. Accept and delete each send a
/// request to the game server with a callback. When the reply arrives, the handler makes the friend
/// main panel refresh its friend data. The delete reply first stores the server's daily deletion
/// count in the shared friends list. Visiting opens a panel by uid with no network call.
/// </summary>
public class FriendApproveListItem : BaseUIObject
{	
	public UISprite accColorBgSprite;	// 계정아이콘 배경
	public UISprite accIconSprite;		// 계정아이콘
	public UILabel accLevelLabel;		// 레벨
	public UILabel nameLabel;			// 이름
	public UILabel dateLabel;			// 시간
	public UISprite guildIcon;			// 기사단 로고

	private WELVAVEX.FriendBase receive;

	public void Set(WELVAVEX.FriendBase receive)
	{
		this.receive = receive;
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, receive.delegatee);
		accLevelLabel.text = receive.level.ToString();
		nameLabel.text = receive.nick;
		dateLabel.text = Util.ParseDateTimeLastAccess(receive.accessTime);
	}

	// 수락
	public void SelectApprove()
	{
		WELVAVEX.EFFriendAccept.Req req = new WELVAVEX.EFFriendAccept.Req();
		
		req.uid = receive.uid;
		req.SetCallBack(FriendAcceptAck);
		Singleton < GameManager >.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	// 수락 응답 처리
	void FriendAcceptAck(string data)
	{
		FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		panel.UpdateFriendTData();
	}

	// 방문하기 버튼
	public void SelectVisit()
	{
		Singleton<GameManager>.instance.UIManager.ShowVisitPanel(receive.uid);
	}

	// 삭제 버튼
	public void SelectDelete()
	{
		WELVAVEX.EFFriendDel.Req req = new WELVAVEX.EFFriendDel.Req();
		
		req.uid = receive.uid;
		req.SetCallBack(DelFriendAck);
		Singleton < GameManager >.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	// 친구 데이터 삭제 응답
	void DelFriendAck(string data)
	{
		WELVAVEX.EFFriendDel.Ack ack = NJson.Decode<WELVAVEX.EFFriendDel.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;

		FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		panel.UpdateFriendTData();
	}
}
