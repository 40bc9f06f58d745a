/*
 * A row in the recommendation grid that shows one user's icon, level and nickname, filled either
 * from recommendation data or from a search result. The visit and request buttons use the uid of
 * whichever source is set, preferring the recommendation data. A reply to a request makes the
 * friend panel reload its data.
 */
using UnityEngine;
using WELVAVEX;

public class FriendRecommendItem : BaseUIObject
{
	[HideInInspector]
	public EFGetRecommendFriend.Ack.Data data;
	
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel nameLabel;
	public UISprite guildIcon;
	
	[HideInInspector]
	public FriendBase findFriend;

	public void Set(EFGetRecommendFriend.Ack.Data data)
	{
		// Only data is set here; findFriend is left untouched.
		this.data = data;

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, data.delegatee);
		accLevelLabel.text = data.level.ToString();
		nameLabel.text = data.nick;
	}
	
	public void Set(FriendBase friend)
	{
		findFriend = friend;
		
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
		accLevelLabel.text = friend.level.ToString();
		nameLabel.text = friend.nick;
	}
	
	public void SelectVisit()
	{
		if(data != null)
		{
			Singleton<GameManager>.instance.UIManager.ShowVisitPanel(data.uid);
		}
		else if(findFriend != null)
		{
			Singleton<GameManager>.instance.UIManager.ShowVisitPanel(findFriend.uid);
		}
	}
	
	public void SelectRequest()
	{
		EFFriendAdd.Req packet = new EFFriendAdd.Req();
		if(data != null)
		{
			packet.uid = data.uid;
		}
		else if(findFriend != null)
		{
			packet.uid = findFriend.uid;
		}
		packet.SetCallBack(FriendAddAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet, false);
	}
	
	void FriendAddAck(string data)
	{
		// The reply payload is not read. Refreshing the friend data redraws the current tab, and
		// on the request tab its pruning removes this row once the uid appears among sent
		// requests.
		FriendMainPanel mainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		mainPanel.UpdateFriendTData();
	}
}
