/*
 * Lets the user pick several spirits to break, shows the last picked one in a description widget,
 * and sends the picked gids to the server. Init takes an optional preselected spirit, fills the
 * two sort popups and builds the view; a change in either popup re-sorts and redraws the list. A
 * wrap content of 24 reused icons shows the sorted list, and each icon is drawn checked if its gid
 * is in UseSpiritInfoGIDList. Clicking an icon toggles its gid in that list, and both buttons are
 * enabled only while the list is non-empty. After the break response the gains and removed spirits
 * go into the net data and the selection resets.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class SpiritBreakPanel : BasePanel
{
	public GameObject SpiritDescRoot;
	public GameObject CommonSpiritDescPref;
	private Common_SpiritDesc commonSpiritDesc;
	
	public UIPanel PopupListPanel;
	public UIPopupList SortPopup1;
	public UIPopupList SortPopup2;
	
	public EFUIWrapContent SpiritWarpcontent;
	public GameObject commonSpiritSmallPref;	
	public UILabel EmptyLabel;
	
	public UIGrid ButtonGrid;
	public GameObject BreakButton;
	public GameObject CancleButton;
	
		
	/// <summary>
	/// Each enum value doubles as an index into its popup's items, so the item order added in Init
	/// must follow the enum order.
	/// </summary>
	SortOptionType1 SortType1 		= SortOptionType1.DescendingOrder;
	SpiritSortOptionType SortType2 	= SpiritSortOptionType.GRADE;
	
	/// <summary>
	/// Sorted snapshot rebuilt by each UpdateSpiritList; OnInitializeItem indexes it with
	/// realIndex.
	/// </summary>
	List<WELVAVEX.Spirit> spiritInfoList;
	
	WELVAVEX.Spirit selectSpiritInfo;
	/// <summary>
	/// Gids picked for breaking, in pick order; the last one decides which spirit the description
	/// shows after an unpick.
	/// </summary>
	List<long> UseSpiritInfoGIDList  = new List<long>();
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		if(data != null)
		{
			this.selectSpiritInfo = data.relayValue as WELVAVEX.Spirit;
		}
		// A preselected spirit starts out picked.
		if(selectSpiritInfo != null)
			UseSpiritInfoGIDList.Add(selectSpiritInfo.gid);
		
		// The order is reset to descending on each Init, while SortType2 keeps its field value.
		SortType1 		= SortOptionType1.DescendingOrder;
		
		// Raises the popup list panel's depth by 10 so the opened lists draw above the other
		// widgets.
		this.PopupListPanel.depth = this.PopupListPanel.depth + 10;
		
		SortPopup1.onSelectionChange = ChangeSortOptionBySort1;
		SortPopup2.onSelectionChange = ChangeSortOptionBySort2;
		
		SortPopup1.Clear();
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13", true)); // 오름차순
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14", true)); // 내림차순
		
		SortPopup2.Clear();
		SortPopup2.AddItem(TableManager.ParseUICode("Info_UI_7", true));  // 등급순
		SortPopup2.AddItem(TableManager.ParseUICode("Hero_UI_72", true)); // 획득순
		
		SortPopup1.isUseStart = false;
		SortPopup2.isUseStart = false;
		
		SortPopup1.value = SortPopup1.items[(int)SortType1];
		SortPopup2.value = SortPopup2.items[(int)SortType2];
		
		ShowSpiritBreakPanel();
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
		
	private void ShowSpiritBreakPanel()
	{
		UpdateSpiritDesc();
		UpdateSpiritList(true);
		UpdateBotButton();
	}
	
	private void ChangeSortOptionBySort1(string val)
	{		
		// The chosen label's position in items becomes the enum value.
		SortType1 = (SortOptionType1)this.SortPopup1.items.IndexOf(val);
		
		UpdateSpiritList(true);
	}
	
	private void ChangeSortOptionBySort2(string val)
	{		
		SortType2 = (SpiritSortOptionType)this.SortPopup2.items.IndexOf(val);
		
		UpdateSpiritList(true);
	}
	
	private void UpdateSpiritDesc()
	{	
		// The description widget is created once and reused; selectSpiritInfo may be null here
		// after a cancel or the last unpick.
		if(this.commonSpiritDesc == null)
		{
			this.commonSpiritDesc = NGUITools.AddChild(this.SpiritDescRoot, CommonSpiritDescPref).GetComponent<Common_SpiritDesc>();
			this.commonSpiritDesc.SetShape(Common_SpiritDesc.ShapeType.SPIRIT_BREAK_PANEL);
		}
		this.commonSpiritDesc.SetSpiritInfo(this.selectSpiritInfo, null);
		this.commonSpiritDesc.SetDesc(Common_SpiritDesc.DescType.BREAK, null);
	}
	
	
	private void UpdateSpiritList(bool isReposition = false)
	{		
		this.spiritInfoList = Util.SortSpiritInfo(SortType1, SortType2);
		
		// First call only: creates the 24 recycled icons and hooks the item callback and click
		// handler.
		if(this.SpiritWarpcontent.transform.childCount <= 0)
		{
			this.SpiritWarpcontent.onInitializeItem = OnInitializeItem;
			
			for(int i = 0; i < 24; ++i)
			{
				GameObject item = NGUITools.AddChild(this.SpiritWarpcontent.gameObject, this.commonSpiritSmallPref);
				item.transform.localScale = Vector3.one;
				UIEventListener.Get(item).onClick = SelectSpirit;
			}			
			
			this.SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			this.SpiritWarpcontent.SortBasedOnScrollMovement();
		}

		// Bounds the scroll range to the current list length.
		this.SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
		this.SpiritWarpcontent.UpdateChildren();
		
		if(isReposition)
		{
			this.SpiritWarpcontent.SortBasedOnScrollMovement();
			this.SpiritWarpcontent.ResetClipping();						
		}
		
		this.EmptyLabel.gameObject.SetActive(spiritInfoList.Count == 0);
	}
	
	
	private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Icons past the end of the list are hidden; with 10 spirits, realIndex 10 and up hides
		// its icon.
		if(this.spiritInfoList.Count > realIndex)
		{
			go.SetActive(true);
			Common_SpiritSmall item = go.GetComponent<Common_SpiritSmall>();
			
			if(null != item && this.spiritInfoList[Mathf.Abs(realIndex)] != null )
			{
				// An icon is checked when its gid is in the pick list, otherwise drawn plain.
				if( this.UseSpiritInfoGIDList.Contains(this.spiritInfoList[Mathf.Abs(realIndex)].gid))
				{
					item.SetData(this.spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSmall.State.CHECK, false);	
				}
				else
				{
					item.SetData(this.spiritInfoList[Mathf.Abs(realIndex)], Common_SpiritSmall.State.NONE, false);
				}
			}	
		}
		else
		{
			go.SetActive(false);
		}
	}
	
	
	private void SelectSpirit(GameObject go)
	{
		WELVAVEX.Spirit spiritInfo = go.GetComponent<Common_SpiritSmall>().spiritInfo;
		
		// A second click on a picked spirit unpicks it.
		if(this.UseSpiritInfoGIDList.Contains(spiritInfo.gid))
		{
			this.UseSpiritInfoGIDList.Remove(spiritInfo.gid);
			
			// The description falls back to the most recently picked remaining spirit: with picks
			// A, B, C, unpicking C shows B and unpicking B shows C.
			if(this.UseSpiritInfoGIDList.Count > 0)
			{
				selectSpiritInfo = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.UseSpiritInfoGIDList[this.UseSpiritInfoGIDList.Count -1]);			
			}
			else
			{
				this.selectSpiritInfo = null;
			}
			
			// Redraws the visible icons so the check marks follow the pick list without
			// re-sorting.
			this.SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			this.SpiritWarpcontent.UpdateChildren();
			
			UpdateSpiritDesc();
			UpdateBotButton();
		}
		else
		{
			this.selectSpiritInfo = spiritInfo;
			this.UseSpiritInfoGIDList.Add(spiritInfo.gid);
			
			this.SpiritWarpcontent.SetMinMaxIndex(spiritInfoList.Count);
			this.SpiritWarpcontent.UpdateChildren();
			
			UpdateSpiritDesc();
			UpdateBotButton();
		}
		
	}
	
	private void UpdateBotButton()
	{
		// Both buttons are enabled only with at least one pick.
		bool isSelectSpirit = this.UseSpiritInfoGIDList.Count > 0;
		
		this.BreakButton.collider.enabled = isSelectSpirit;
		this.BreakButton.GetComponent<UIButton>().EnableColor(isSelectSpirit);
		
		this.CancleButton.collider.enabled = isSelectSpirit;
		this.CancleButton.GetComponent<UIButton>().EnableColor(isSelectSpirit);
		
		// Plain assignment replaces any earlier handler, so repeated calls leave one handler per
		// button.
		UIEventListener.Get(this.BreakButton).onClick = SelectBreakButton;
		UIEventListener.Get(this.CancleButton).onClick = SelectCancleButton;
		
		this.ButtonGrid.Reposition();
	}
	
	
	private void SelectCancleButton(GameObject go)
	{
		this.UseSpiritInfoGIDList.Clear();
		this.selectSpiritInfo = null;
		ShowSpiritBreakPanel();
	}
	
	private void SelectBreakButton(GameObject go)
	{		
		// No request is sent with nothing picked.
		if(this.UseSpiritInfoGIDList.Count == 0)
		{
			return;
		}
		
		WELVAVEX.EFSpiritBreak.Req req = new WELVAVEX.EFSpiritBreak.Req();
		
		// Every picked gid goes into a single request.
		foreach(long gid in UseSpiritInfoGIDList)
		{
			req.burnSpirits.Add(gid);
		}
		
		
		req.SetCallBack(BreakCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);		
	}
	
	private void BreakCallback(string data)
	{
		WELVAVEX.EFSpiritBreak.Ack ack = NJson.Decode<WELVAVEX.EFSpiritBreak.Ack>(data);
			
		// The gains are wrapped in a GameReward so the shared reward setter can store them.
		WELVAVEX.GameReward gameReward = new WELVAVEX.GameReward();
		gameReward.items = ack.gains;						
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(gameReward, 1, 0, 0, 0);
						
		// Removes the spirits the response lists as broken, not the local pick list.
		foreach(long gid in ack.burnSpirits)
		{
			Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(gid);		
		}
		
		this.selectSpiritInfo = null;
		this.UseSpiritInfoGIDList.Clear();
		
		ShowSpiritBreakPanel();
		// Tells the spirit info panel to refresh.
		EventListener.TriggerEvent("ShowSpiritInfoPanel");
	}
	
	
	public override void OnEscape ()
	{
		base.OnEscape ();
		
		CloseClick();
	}
}
