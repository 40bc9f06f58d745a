/*
 * A row in the sent-requests list that shows one user and lets the player cancel the request.
 * Cancelling sends a delete for the stored uid. The reply records the day's delete count and makes
 * the friend panel reload its data and redraw.
 */
using UnityEngine;
using WELVAVEX;

public class FriendRequestItem : BaseUIObject
{
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel nameLabel;
	public UISprite guildIcon;
	
	private FriendBase friend;

	public void Set(FriendBase friend)
	{
		// SelectCancel reads the uid from this field, so Set must run before a cancel.
		this.friend = friend;
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
		accLevelLabel.text = friend.level.ToString();
		nameLabel.text = friend.nick;
	}
	
	public void SelectCancel()
	{
		EFFriendDel.Req packet = new EFFriendDel.Req();
		packet.uid = friend.uid;
		packet.SetCallBack(DelFriendAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
	}
	
	void DelFriendAck(string data)
	{
		var ack = NJson.Decode<EFFriendDel.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;
		FriendMainPanel mainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		mainPanel.UpdateFriendTData();
	}
}
