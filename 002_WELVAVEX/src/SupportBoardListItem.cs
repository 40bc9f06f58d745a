/*
 * Draws one row of a character's support board in one of three modes: a message, a load-more row
 * or a last row. Message rows keep the guest book entry and character group, which the nickname,
 * delete and recommend actions send to the server; replies update this row or call back into
 * SupportBoardPanel.
 */
using UnityEngine;
using WELVAVEX;

public class SupportBoardListItem : MonoBehaviour {
	public UILabel levelLabel;
	public UILabel nickLabel;
	public UILabel descLabel;
	public UILabel recommandCountLabel;
	public GameObject bestIcon;
	public GameObject deleteButton;
	
	public GameObject messageRoot;
	public GameObject moreRoot;
	public GameObject lastRoot;
	
	private GuestBook bookData;
	private int charGrp;
	
	/// <summary>
	/// Hides all three modes; Set and SetEmpty call it before turning one on.
	/// </summary>
	public void GameObjectInit()
	{
		messageRoot.SetActive(false);
		moreRoot.SetActive(false);
		lastRoot.SetActive(false);
	}
	
	public void Set(GuestBook _bookData,int _charGrp)
	{
		bookData = _bookData;
		charGrp = _charGrp;
		
		GameObjectInit();
		messageRoot.SetActive(true);
		
		levelLabel.text = TableManager.ParseUICode("Acc_Level_Up_3") + bookData.level.ToString();
		
		nickLabel.text = bookData.nick;
		descLabel.text = bookData.context;
		recommandCountLabel.text = bookData.recommend.ToString();
		// The best icon appears only when recommendations are strictly above the BBS_BEST_LIKE
		// value.
		bestIcon.SetActive(bookData.recommend > TableManager.GetFixCByParameter("BBS_BEST_LIKE").Value);		
		// Delete is offered only on the player's own posts.
		deleteButton.SetActive(_bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
	}
	
	/// <summary>
	/// checkLast true shows the last-row text, false the load-more row.
	/// </summary>
	public void SetEmpty(bool checkLast = false)
	{
		GameObjectInit();
		moreRoot.SetActive(!checkLast);
		lastRoot.SetActive(checkLast);
		
		if (checkLast)
		{
			lastRoot.transform.FindChild("ContentLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("BBS_UI_07");
		}
		else
		{
			moreRoot.transform.FindChild("ContentLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("BBS_UI_06");
		}		
	}
	
	// events
	public void SelectNick()
	{
		// Tapping one's own nickname does nothing.
		if(bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
		{
			return;
		}
		
		EFUserSummary.Req req = new EFUserSummary.Req();
		req.uid = bookData.uid;
		req.SetCallBack(UserSummaryAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	private void UserSummaryAck(string data)
	{
		EFUserSummary.Ack ack = NJson.Decode<EFUserSummary.Ack>(data);
		
		// The callback closes the board panel.
		Singleton<GameManager>.instance.PopupManager.ShowUserVisitAndFreind(ack.summary.delegatee, ack.summary.nick, ack.summary.uid, delegate()
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SUPPORT_BOARD_PANEL);
		});				
	}
	
	public void SelectMore()
	{
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SUPPORT_BOARD_PANEL).GetComponent<SupportBoardPanel>().MoreBook();
	}
	
	public void SelectDelete()
	{
		// The delete request is sent only after the player confirms; the reply's seqNo picks which
		// entry the board panel removes.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Info_Delete", delegate()
		{
			EFGuestBookDel.Req req = new EFGuestBookDel.Req();
			req.charGrp = charGrp;
			req.seqNo = bookData.seqNo;
			
			req.SetCallBack(DelecteAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
		}, true);		
	}
	
	private void DelecteAck(string data)
	{
		EFGuestBookDel.Ack ack = NJson.Decode<EFGuestBookDel.Ack>(data);
		
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SUPPORT_BOARD_PANEL).GetComponent<SupportBoardPanel>().DelecteBook(ack.seqNo);
	}
	
	public void SelectRecommand()
	{
		// Players cannot recommend their own posts.
		if(bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID())
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Bbs_Self_Like");
			return;
		}
		
		EFGuestBookRecommend.Req req = new EFGuestBookRecommend.Req();
		req.charGrp = charGrp;
		req.seqNo = bookData.seqNo;
		req.SetCallBack(RecommandAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_GuestBook, req);
	}
	
	private void RecommandAck(string data)
	{
		EFGuestBookRecommend.Ack ack = NJson.Decode<EFGuestBookRecommend.Ack>(data);
		
		// The server's count replaces the local one; the best icon can turn on here but is never
		// turned off.
		bookData.recommend = ack.recommend;
		recommandCountLabel.text = bookData.recommend.ToString();
		
		if(bookData.recommend > TableManager.GetFixCByParameter("BBS_BEST_LIKE").Value)
		{
			bestIcon.SetActive(true);
		}		
	}	
}
