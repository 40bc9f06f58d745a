/*
 * Shows a ranking category as a scrolling list of top rankers plus the player's own row, and
 * requests both from the game server whenever a category button is chosen. Each button's name
 * encodes the request as "rankType,subKey", and UpdateUserRankData, UpdateTopRankData and
 * UpdateDescLabel each parse it. curRankType, set by the requests, then decides how
 * GameRankDataAck and OnInitializeItem fill a PVPUserListItem. The wrap content reuses eight
 * pooled rows and calls OnInitializeItem to bind them to rankList entries. Hide stores the chosen
 * group and button names in the relay data, so the next Init reopens the same selection.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVAVEX;
using TextInterpretor;

public class RankingPanel : BasePanel
{
	public EFUIWrapContent		rankWrapContent;

	public UnityEngine.GameObject	UserListItemPrefab;
	public UnityEngine.GameObject	myRankRoot;

	public UIGrid buttonGrid;

	public UILabel	initDescLabel;
	public UILabel	descLabel;
	public UILabel	clanRankDescLabel;

	private UnityEngine.GameObject	choiceGroup;
	private UnityEngine.GameObject	choiceButton;

	/// <summary>
	/// Rank type of the latest request; it is read when replies arrive and when rows are bound, so
	/// it follows the most recently chosen button.
	/// </summary>
	private int												curRankType;
	List<WELVAVEX.EFTopRankerList.RankBase> 	rankList	= new List<WELVAVEX.EFTopRankerList.RankBase>();
	/// <summary>
	/// Counter for top-ranker requests; only a reply whose captured id still matches this value is
	/// processed.
	/// </summary>
	private int topRankReqId;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// Tabs "30" and "40" appear only when contents 10 and 9 are open.
		buttonGrid.transform.Find("30").gameObject.SetActive(ContentOpenManager.IsActiveContennt(10));
		buttonGrid.transform.Find("40").gameObject.SetActive(ContentOpenManager.IsActiveContennt(9));
		if ( data != null )
		{
			// The relay holds the group and button names that Hide saved.
			object[] relays = data.relayValue as object[];
			choiceGroup = buttonGrid.transform.Find((string)relays[0]).gameObject;
			choiceButton = buttonGrid.transform.Find((string)relays[1]).gameObject;
		}

		Util.RemoveAllChild(rankWrapContent.gameObject);
		// Eight pooled rows are reused as the list scrolls, however many entries rankList holds.
		for(int i=0; i<8; ++i)
		{
			NGUITools.AddChild(rankWrapContent.gameObject, UserListItemPrefab);
		}

		Util.RemoveAllChild(myRankRoot);
		// A single row that shows the player's own rank.
		NGUITools.AddChild(myRankRoot, UserListItemPrefab);

		rankWrapContent.SortBasedOnScrollMovement();
		rankWrapContent.onInitializeItem = OnInitializeItem;
		// The list stays hidden until the first top-ranker reply arrives.
		rankWrapContent.gameObject.SetActive(false);

		SelectGroup(choiceGroup.GetComponent<ExtraObjectScript>());
		SelectRankButton(choiceButton);
	}

	public override void Hide()
	{
		base.Hide();

		// Init reads these names back the next time the panel opens.
		data.SetRelayValue(new object[]{choiceGroup.name, choiceButton.name});
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// realIndex may be negative, so its absolute value indexes rankList; e.g. realIndex -3
		// binds rankList[3], and indices past the end hide the row.
		if(rankList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
		
			PVPUserListItem item  = go.GetComponent<PVPUserListItem>();
			
			if(null != item)
			{
				// Type 1 binds immortal data, type 3 clan contribution data, and the other listed
				// types weekly data along with the type; any other type leaves the row as it was.
				switch(curRankType)
				{
				case 1:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.ImmortalRank);
					break;
				case 3:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.ClanExpRank);
					break;
				case 6:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 11:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 12:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 13:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 14:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 15:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 16:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				case 18:
					item.Set(rankList[Mathf.Abs(realIndex)] as EFTopRankerList.WeeklyRank,curRankType);
					break;
				}
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	void UpdateUserRankData(string stageOrder)
	{
		// E.g. a button named "12,1" sends rankType 12 and subKey 1; names with fewer than two
		// fields send nothing.
		string[] st= stageOrder.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(st.Length < 2 )
			return;
		// 클랜랭킹서버가 N대N채팅의 주소와 같으므로 클랜랭크는 여기를 예외처리합니다.
		if (int.Parse(st[0]) == 3)
			return;

		var info = new EFGameRankData.Req();
		info.rankType	= int.Parse(st[0]);
		curRankType		= int.Parse(st[0]);
		info.subKey		= int.Parse(st[1]);
		// The key is the player's account UID, so the reply holds this player's own rank.
		info.key		= Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		info.SetCallBack(GameRankDataAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, info, false);
	}

	void GameRankDataAck(string data)
	{
		EFGameRankData.Ack ack = NJson.Decode<EFGameRankData.Ack>(data);
		
		// Shows the own-rank row again after SelectRankButton hid it; clan contribution hides the
		// whole root, and unlisted types keep the row's earlier content.
		myRankRoot.gameObject.SetActive(true);
		myRankRoot.transform.GetChild(0).gameObject.SetActive(true);
		switch(curRankType)
		{
		case 6:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 11:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 16:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 18:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 1:	// 전설랭킹
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetImmortalGameRankData(ack, null);
			break;
		case 3:	// 클랜기여
			myRankRoot.gameObject.SetActive(false);
			break;
		case 12:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 13:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 14:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		case 15:
			myRankRoot.transform.GetChild(0).GetComponent<PVPUserListItem>().SetGameRankData(ack);
			break;
		}
	}

	void UpdateTopRankData(string stageOrder)
	{
		string[] st= stageOrder.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(st.Length < 2 )
			return;
		
		var req = new EFTopRankerList.Req();
		req.rankType	= int.Parse(st[0]);
		curRankType		= int.Parse(st[0]);
		req.subKey		= int.Parse(st[1]);
		// Each request captures its own id; if request 1 is followed by request 2 before reply 1
		// arrives, reply 1 finds topRankReqId at 2 and is dropped.
		int reqId = ++topRankReqId;
		req.SetCallBack(data => { if (reqId == topRankReqId) TopRankerListAck(data); });
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}

	void TopRankerListAck(string data)
	{
		var ack = NJson.Decode<WELVAVEX.EFTopRankerList.Ack>(data);
		
		// rankList is cleared in SelectRankButton and a reply to an earlier request is dropped, so
		// entries appended here belong to the current category.
		if(null != ack.list)
			rankList.AddRange(ack.list.ToArray());

		// The remaining time, endDate minus the current server time, is formatted into the header
		// text.
		initDescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Rank_Page_UI_12", false),Util.ParseDateTimeDH(ack.endDate - Singleton<GameManager>.instance.NetdataManager.GetServerTime()));

		rankWrapContent.gameObject.SetActive(true);
		// Limits the wrap content's index range to the entry count, then resets its clipping for
		// the new list.
		rankWrapContent.SetMinMaxIndex(rankList.Count);
		rankWrapContent.ResetClipping();
	}

	public void UpdateDescLabel(string stageOrder)
	{
		string[] st= stageOrder.Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(st.Length < 2 )
			return;

		int rankType = int.Parse(st[0]);
		// Labels are reset first so text from the previous category does not carry over;
		// initDescLabel stays visible only for types 6, 13, 14, 15 and unlisted types, and
		// TopRankerListAck writes its text.
		descLabel.text = string.Empty;
		initDescLabel.text = string.Empty;
		initDescLabel.gameObject.SetActive(true);
		clanRankDescLabel.gameObject.SetActive(false);

		switch(rankType)
		{
		case 6:
			break;
		case 11:
			initDescLabel.gameObject.SetActive(false);
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_13");
			break;
		case 18:
			initDescLabel.gameObject.SetActive(false);
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_23");
			break;
		case 1:
			initDescLabel.gameObject.SetActive(false);
		break;
		// Clan ranking swaps the header for its own description label.
		case 3:
			initDescLabel.gameObject.SetActive(false);
			clanRankDescLabel.gameObject.SetActive(true);
			break;
		case 12:
			initDescLabel.gameObject.SetActive(false);
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_14");
			break;
		case 13:
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_15");
			break;
		case 14:
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_16");
			break;
		case 15:
			descLabel.text =  TableManager.ParseUICode("Rank_Page_UI_17");
			break;
		}
	}

	public void SelectRankButton(GameObject go)
	{
		// The outline highlight moves from the previous button to the new one.
		if(choiceButton != null)
		{
			choiceButton.transform.FindChild("OutLineGroup").gameObject.SetActive(false);
		}

		choiceButton = go;

		choiceButton.transform.FindChild("OutLineGroup").gameObject.SetActive(true);

		// The own row and the list are hidden and rankList is cleared before the requests are
		// sent, so nothing from the previous category shows while waiting.
		myRankRoot.transform.GetChild(0).gameObject.SetActive(false);
		rankWrapContent.gameObject.SetActive(false);
		rankList.Clear();

		UpdateUserRankData(go.name);
		UpdateTopRankData(go.name);
		UpdateDescLabel(go.name);
	}

	public void SelectGroup(ExtraObjectScript objectScript)
	{
		choiceGroup = objectScript.gameObject;

		// Toggles the group: if its first object is hidden, every object is shown, otherwise every
		// object is hidden.
		bool activeObject = !objectScript.gameObjectArray[0].activeInHierarchy;

		foreach(GameObject o in objectScript.gameObjectArray)
		{
			o.SetActive(activeObject);
		}

		// Lays the buttons out again after the group changes size.
		buttonGrid.Reposition();
	}
}
