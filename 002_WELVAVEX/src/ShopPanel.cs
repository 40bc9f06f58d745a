/*
 * Runs a shop screen with a row of category tabs, a goods grid, an NPC and a description area,
 * built from table data and server goods lists. Init gets the NPC from the app state and passes
 * the relayed group to ShowShopPanel, which resets state and builds the tabs; selecting a tab
 * calls SetShop to rebuild the grid. Group 1 is filled from table goods into the big grid, while
 * groups 7, 8, 9, 10, 20, 24 and 53 use cached server lists, requesting one first when none is
 * cached. ShopItemList and both selection indices are shared by the build, selection and buy
 * methods and are reset on each rebuild. Events registered in Start are removed in Destroy, and
 * Update refreshes the tab markers about once a second.
 */
using UnityEngine;
using System.Collections.Generic;

using WELVAVEX;
using LDEnum;
using RowDataContainer;
using LDSystem;
using TextInterpretor;
using Welmeza.Billing;


public class ShopPanel : BasePanel {
	/// <summary>
	/// Overwritten in Init by the object the app state returns for "GetNormalShopNPC", so a value
	/// set in the Inspector does not last; the animation and drag methods need it non-null.
	/// </summary>
	public GameObject NPC;
	public GameObject NPCCollider;
	/// <summary>
	/// Tab buttons in the same order as categoryGroupList: tab i shows group categoryGroupList[i].
	/// The grid needs at least as many children as groups, which is up to seven (20, 7, 8, 9, 53,
	/// 10, 24).
	/// </summary>
	public UIGrid tapGrid;
	public UILabel shopGroupName;
	
	public ShopTitleGroup shopTitleGroup;
	
	/// <summary>
	/// The selected item's index is cast straight to OrderType, so the items must be listed as
	/// None, AscendingOrder, DescendingOrder.
	/// </summary>
	public UIPopupList orderPopupList;
	/// <summary>
	/// The item index is cast to DiaClassType, so the items must follow the order All, Montly,
	/// Normal, Gift.
	/// </summary>
	public UIPopupList diaClassPopupList;

	public UISprite npcIconSprite;
	public GameObject npcDescGroup;
	public UILabel npcDescLabel;
	public GameObject npcDiaDescGroup;
	public UILabel npcDiaDescFirstLabel;
	public UILabel npcDiaDescSecondLabel;
	public UILabel npcDiaDescVipLabel;
	
	/// <summary>
	/// grid and scrollView hold server goods, bigGrid and bigScrollView hold table goods; each
	/// build turns on one scroll view and turns off the other.
	/// </summary>
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject common_ShopItemObj;
	
	public UIScrollView bigScrollView;
	public UIGrid bigGrid;
	public GameObject common_BigShopItemObj;
	
	public UILabel botTitleLabel;
	public UILabel botDescLabel;
	public UILabel botWarnigLabel;
	
	public GameObject botButton;
	
	
	public GameObject popupGroupRoot;
	public GameObject shopItemPopupObj;
	public GameObject shopSpiritPopupObj;
	public GameObject shopCharacterPopupObj;
	public GameObject shopGoodsPopupObj;
	public GameObject shopAddSlotPopupObj;
	public GameObject shopDiaPopupObj;
	
	/// <summary>
	/// Destroyed by the buy handlers and OnEscape; it is never assigned here, so those calls do
	/// nothing unless another script sets it.
	/// </summary>
	[HideInInspector]
	public ShopBasePopup shopBasePopup;
	
	
	List<int> categoryGroupList = new List<int>();
	/// <summary>
	/// Each panel is raised to this panel's depth plus 50 in InitShop, e.g. depth 10 gives 60, so
	/// these popups draw above the shop.
	/// </summary>
	public List<UIPanel> poupPanelList = new List<UIPanel>();
	
	
	/// <summary>
	/// Used as the index into diaClassPopupList.items and as a goods Category filter in
	/// SetGoodsDataListScroll: Montly keeps Category 2, Gift keeps 4, Normal keeps 1 and 3.
	/// </summary>
	enum DiaClassType {
		All = 0,
		Montly,
		Normal,
		Gift,
	};
	enum OrderType {
		None = 0,
		AscendingOrder,
		DescendingOrder
	};
	
	[HideInInspector]
	public int curCategoryGroup = 7;
	/// <summary>
	/// Table goods Index of the selected entry, or -1 when none; selectGoodsInfoIndex holds the idx
	/// of a selected server goods in the same way.
	/// </summary>
	private int selectGoodsIndex = 0;
	private int selectGoodsInfoIndex = 0;
	
	private OrderType _curOrderType = OrderType.None;
	private OrderType curOrderType {
		get {
			return _curOrderType;
		}
		// The setter also rewrites the popup label from items[(int)value], so assigning the
		// current value again still refreshes the label.
		set {
			_curOrderType = value;
			UILabel label = orderPopupList.GetComponentInChildren<UILabel>();
			if(null != label) {
				label.text = orderPopupList.items[ (int)_curOrderType ];
			}
		}
	}
	
	private DiaClassType _curDiaClassType = DiaClassType.All;
	private DiaClassType curDiaClassType {
		get {
			return _curDiaClassType;
		}
		set {
			_curDiaClassType = value;
			UILabel label = diaClassPopupList.GetComponentInChildren<UILabel>();
			if(null != label) {
				label.text = diaClassPopupList.items[ (int)_curDiaClassType ];
			}
		}
	}
	
	/// <summary>
	/// Keyed by table goods Index or server goods idx. Dictionary.Add throws on a repeated key, so
	/// keys must be unique within one build; add-slot entries are not stored here.
	/// </summary>
	private Dictionary<int, Common_ShopItem> ShopItemList = new Dictionary<int, Common_ShopItem>();
	
	public override void Init (UI_PANEL panel, BaseUIRelayData data) {
		base.Init(panel, data);
		
		// The app state must switch to the shop group before it is asked for the shop NPC on the
		// next line.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetNormalShopGroup");
		NPC = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().ReturnNotify("GetNormalShopNPC") as GameObject;
		UIEventListener.Get(NPCCollider).onClick = NPCClick;
		StartNpcAni();
		
		// relayValue is unboxed to int, so the relay data must carry an int or the cast throws.
		curCategoryGroup = (int)data.relayValue;
		ShowShopPanel(curCategoryGroup);
		
		//상점 입장할때 체크할 팝업......
		Singleton<GameManager>.instance.inductionPaymentManager.CheckStart( new InductionPaymentManager.START_TYPE[]{	InductionPaymentManager.START_TYPE.DATE_SHOP } );
	}
	
	public override void Hide ()
	{
		base.Hide();
		
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
		
		// Saving the group lets the panel page data reopen the shop on the same category.
		Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.SHOP_PANEL, curCategoryGroup);
	}
	
	public void ShowShopPanel(int _categoryGroup) {
		curCategoryGroup = _categoryGroup;
		
		InitShop();
		SetCategoryGroupTab();
		// The popup handlers are assigned after the tabs are built and the first shop is shown.
		orderPopupList.onSelectionChange = OrderPopupListChange;
		diaClassPopupList.onSelectionChange = DiaClassPopupListChange;
	}
	
	/// <summary>
	/// Clears filters, labels, selection and item entries; the order and filter setters also reset
	/// the popup labels.
	/// </summary>
	private void InitShop() {
		curOrderType = OrderType.None;
		curDiaClassType = DiaClassType.All;
		botTitleLabel.text = string.Empty;
		botDescLabel.text = string.Empty;
		
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		ShopItemList.Clear();
		
		for(int i = 0; i < poupPanelList.Count; i++) {
			poupPanelList[i].depth = GetComponent<UIPanel>().depth + 50;
		}
	}
	
	
	
	private void StartNpcAni() {
		NPC.GetComponent<Animator>().SetTrigger("Start");
	}
	private void NPCClick(GameObject go) {
		NPC.GetComponent<Animator>().SetTrigger("IdleRandom");
	}
	/// <summary>
	/// The horizontal drag amount is passed as the Y argument and subtracted from the NPC's Euler
	/// angles, so dragging right turns it the other way.
	/// </summary>
	private void NPCDrag(GameObject go, Vector2 v2) {

		if(NPC != null) {
			NPC.transform.localEulerAngles -= Variable.GetVector3(0, v2.x, 0);
		}

	}
	
	/// <summary>
	/// Rebuilds the tab row: hides every tab, wires clicks, fills categoryGroupList in a fixed
	/// order, shows one tab per group and selects the tab for curCategoryGroup. It is also
	/// registered as an event so it can be rerun.
	/// </summary>
	private void SetCategoryGroupTab() {
		for(int i = 0; i < tapGrid.GetChildList().Count; i++) {
			tapGrid.GetChildList()[i].gameObject.SetActive(false);
		}
		
		//클릭처리
		for(int i = 0; i < tapGrid.GetChildList().Count; i++) {
			UIEventListener.Get(tapGrid.GetChildList()[i].gameObject).onClick = SelectShopCategoryGroup;
		}
		
		//초기화
		categoryGroupList.Clear();
		// Group 20 comes first, so it is tab 0, the fallback when the requested group has no tab.
		categoryGroupList.Add(20);
		
		//상점 고정 3종
		categoryGroupList.Add(7);
		categoryGroupList.Add(8);
		categoryGroupList.Add(9);

        if (ContentOpenManager.IsUseableContennt(10))
        {
            categoryGroupList.Add(53);
        }

        
        
		
		//히든 상점
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleHiddenShop()) {
			categoryGroupList.Add(10);
			
			//히든상점 추가시 New 비추
			if(Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList) {
				// Group 10 was just appended, so CategoryGroupToTabNum returns its index, the tab
				// that is about to be shown.
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(10)].gameObject, 1, 38, 25, 0, false);
			}
		}
		//암흑 상점
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleDarkShop()) {
			categoryGroupList.Add(24);
			
			//암흑상점 추가시 New 비추
			if(Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList) {
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(24)].gameObject, 1, 38, 25, 0, false);
			}
		}
		
		for(int i = 0; i < categoryGroupList.Count; i++) {
			tapGrid.GetChildList()[i].gameObject.SetActive(true);
			// The tab is renamed to its group number; later code reads the group back with
			// int.Parse(go.name).
			tapGrid.GetChildList()[i].gameObject.name = categoryGroupList[i].ToString();
			Singleton<GameManager>.instance.UIManager.SetIcon(tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCategoryGroupIconName(categoryGroupList[i]));
		}
		// Reposition runs after the tabs are turned on so that only active tabs are laid out.
		tapGrid.Reposition();
		
		// Runs before a tab is selected, so curCategoryGroup still holds the requested group here.
		UpdateVipInfo();
		// CategoryGroupToTabNum returns -1 when curCategoryGroup is not in the list, for example a
		// hidden or dark shop that is no longer open, and then the first tab is selected.
		int tabNum = CategoryGroupToTabNum(curCategoryGroup);
		if(tabNum < 0)
			tabNum = 0;
		SelectShopCategoryGroup(tapGrid.GetChildList()[tabNum].gameObject);
	}
	
	/// <summary>
	/// Refreshes the title and the tab markers, and the next-VIP text when group 1 is shown; also
	/// run as an event.
	/// </summary>
	private void UpdateVipInfo()
	{
		shopTitleGroup.SetShopTitle(this);
		
		UpdateCategoryAddNewObj();
		
		if(curCategoryGroup == 1) {
			SetNpcDiaDesc();
		}
	}
	
	/// <summary>
	/// Maps each active tab's group to a VIP info index and shows a New marker when
	/// GetVipInfoLeftTime for it is zero or less, removing it otherwise. For example the tab named
	/// "8" checks index 13; a left time of 0 adds the marker.
	/// </summary>
	void UpdateCategoryAddNewObj()
	{
		for(int i = 0; i < categoryGroupList.Count; i++) {
			if(!tapGrid.GetChildList()[i].gameObject.activeSelf)
				continue;
			
			
			// Only active tabs are read, and those were renamed to numbers in SetCategoryGroupTab,
			// so the parse gets a group number.
			int name = int.Parse(tapGrid.GetChildList()[i].gameObject.name);
			int vipCategoryIndex = 0;
			
			if(name == 20) {
				vipCategoryIndex = 25;
			}
			else if(name == 7) {
				vipCategoryIndex = 12;
			}
			else if(name == 8) {
				vipCategoryIndex = 13;
			}
			else if(name == 9) {
				vipCategoryIndex = 14;
			}
            else if (name == 53)
            {
                vipCategoryIndex = 58;
            }
            else if(name == 10) {
				vipCategoryIndex = 15;
			}
			else if(name == 24) {
				vipCategoryIndex = 29;
			}
			// Groups without a mapping keep whatever marker they have.
			if(vipCategoryIndex == 0)
				continue;
			
			if( Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(vipCategoryIndex) <= 0){
				Singleton<GameManager>.instance.UIManager.AddNewObj(tapGrid.GetChildList()[i].gameObject, 1, 38, 25, 0, false);
			}
			else {
				Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[i].gameObject);
			}
		}
	}
	
	/// <summary>
	/// Resets the order to None, toggles only the clicked tab on, stacks tab depths around it and
	/// rebuilds the shop for the group in its name.
	/// </summary>
	private void SelectShopCategoryGroup(GameObject go) {
		curOrderType = OrderType.None;
		
		//Toggle
		for(int i = 0; i < tapGrid.GetChildList().Count; i++) {
			tapGrid.GetChildList()[i].GetComponent<UIToggle>().Set(false);
		}
		go.GetComponent<UIToggle>().Set(true);
		
		
		shopGroupName.text = Util.GetCategoryGroupName(int.Parse(go.name));
		
		
		//Tab Depth
		int idx = tapGrid.GetChildList().FindIndex( x => x.gameObject == go );
		for(int i = 0; i < categoryGroupList.Count; i++) {
			// Depth drops 10 per tab of distance from the selected one. With idx 2, tab 2 gets
			// 149/150/151, tabs 1 and 3 get 139/140/141, tab 0 gets 129/130/131, so nearer tabs
			// overlap farther ones.
			tapGrid.GetChildList()[i].transform.FindChild("BaseBackground").GetComponent<UIWidget>().depth = 149 - Mathf.Abs(idx - i) * 10;
			tapGrid.GetChildList()[i].transform.FindChild("Background").GetComponent<UIWidget>().depth = 150 - Mathf.Abs(idx - i) * 10;
			tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UIWidget>().depth = 151 - Mathf.Abs(idx - i) * 10;
			
			// All icons are dimmed first; the selected tab is then raised to 160/161 and set back
			// to full alpha.
			tapGrid.GetChildList()[i].transform.FindChild("Icon").GetComponent<UISprite>().alpha = 0.6f;
		}
		go.transform.FindChild("Background").GetComponent<UIWidget>().depth = 160;
		go.transform.FindChild("Icon").GetComponent<UIWidget>().depth = 161;
		go.transform.FindChild("Icon").GetComponent<UISprite>().alpha = 1f;
		
		SetShop( int.Parse(go.name) );
	}
	
	/// <summary>
	/// Rebuilds the shop for one group: clears selection and items, empties both grids, sets the
	/// filter popup, NPC text and goods list. Group 1 builds from table goods; the listed server
	/// groups build from cached goods or request them.
	/// </summary>
	private void SetShop(int shopCategoryGroup) {
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		ShopItemList.Clear();
		
		// Both indices are -1 here, so SetRight only blanks the labels, checked against the group
		// shown before this call.
		SetRight();
		
		Util.RemoveAllChild(grid.gameObject, false);
		Util.RemoveAllChild(bigGrid.gameObject, false);
		
		curCategoryGroup = shopCategoryGroup;
        Debug.LogWarning("curCategoryGroup: " + curCategoryGroup);
		
		EventListener.TriggerEvent("UpdateAccInfo");
		
		shopTitleGroup.SetShopTitle(this);
		
		
		//Dia Filter
		if(curCategoryGroup == 1) {
			botWarnigLabel.gameObject.SetActive(true);
			diaClassPopupList.collider.enabled = true;
			// Self-assignment runs the setter so the filter label shows the kept filter again.
			curDiaClassType = curDiaClassType;
		}
		else {
			botWarnigLabel.gameObject.SetActive(false);
			diaClassPopupList.collider.enabled = false;
			UILabel label = diaClassPopupList.GetComponentInChildren<UILabel>();
			if(null != label) {
				label.text = TableManager.ParseUICode("Shop_UI_38");
			}
		}
		
		
		//NPC Desc & IDPG
		if(curCategoryGroup == 1) {
			// Looks up the next VIP grade; null means there is no higher grade, and the plain
			// Shop_UI_21 text is shown instead.
			RowDataContainer.VIP.DataSegment dataSegment = TableManager.GetVIPByGrade(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade+1);
			if(dataSegment != null) {
				npcDescGroup.SetActive(false);
				npcDiaDescGroup.SetActive(true);
				SetNpcDiaDesc();
			}
			else{
				
				npcDescGroup.SetActive(true);
				npcDiaDescGroup.SetActive(false);
				npcDescLabel.text = TableManager.ParseUICode("Shop_UI_21");
			}
		}
		else {
			npcDescGroup.SetActive(true);
			npcDiaDescGroup.SetActive(false);
			npcDescLabel.text = TableManager.ParseUICode("Shop_UI_39");
		}
		
		//GoodsType
		if(curCategoryGroup == 1) {
			//Ingame buy Goods Get
			List<Goods.DataSegment> buyInAppList = new List<Goods.DataSegment>();
			// Copied into a list so entries can be removed below; the full list goes to
			// InAppListReq before any removal.
			buyInAppList.AddRange( TableManager.GetGoodsByShopGroupType(curCategoryGroup) );
			
			Singleton<GameManager>.instance.NetdataManager.InAppListReq(buyInAppList);
			
			//특정 갯수를 구입한 경우 기본 다이아몬드 아이템 제거
			Goods.DataSegment[] buyCountGoodsList = TableManager.GetGoodsByCategory(1);
			if(buyCountGoodsList != null) {
				for(int i = 0; i < buyCountGoodsList.Length; i++) {
					bool isAbleBuy = Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(buyCountGoodsList[i].Account_Limit);
					if(isAbleBuy) {
						int removeSortingNum = TableManager.GetGoodsByCategory_Sorting(3, buyCountGoodsList[i].Sorting).Index;
						for(int j = 0; j < buyInAppList.Count; j++) {
							if(buyInAppList[j].Index == removeSortingNum) {
								buyInAppList.RemoveAt(j);
								break;
							}
						}
					}
					else {
						//한번이라도 구입했다면 일회성 아이템 제거.....
						for(int j = 0; j < buyInAppList.Count; j++) {
							if(buyInAppList[j].Index == buyCountGoodsList[i].Index) {
								buyInAppList.RemoveAt(j);
								break;
							}
						}
					}
				}
			}
			
			SetGoodsDataListScroll(buyInAppList.ToArray());
		}
		else {
			// Groups not listed here, other than 1, leave both grids empty.
			if( curCategoryGroup == 7 || 					
			    curCategoryGroup == 10 || 		
			    curCategoryGroup == 24 || 		
				curCategoryGroup == 9 || 
				curCategoryGroup == 8 || 
				curCategoryGroup == 20 ||
                curCategoryGroup == 53
			) {
				List<WELVAVEX.EFShopGetGoods.Ack.Goods> goodsInfoList = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoListByCategoryGroup(curCategoryGroup);
				// A null list means the group is not loaded yet: a request is sent and the grid
				// stays empty until ShopGetGoodsCallback rebuilds it. The New marker on groups 10
				// and 24 is removed on that first load.
				if(goodsInfoList == null) { //null safe.
					
					Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(curCategoryGroup);
					
					//new 제거
					if(curCategoryGroup == 10) {
						Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(10)].gameObject);
					}
					if(curCategoryGroup == 24) {
						Singleton<GameManager>.instance.UIManager.RemoveNewObj(tapGrid.GetChildList()[CategoryGroupToTabNum(24)].gameObject);
					}
				}
				else {
					SetGoodsInfoListScroll(goodsInfoList.ToArray());
				}
			}
		}
	}
	
	/// <summary>
	/// The argument is ignored; the current group is rebuilt from whatever list is now cached.
	/// </summary>
	public void ShopGetGoodsCallback(object categoryType) {
		SetShop(curCategoryGroup);
	}

    public void BuyGoodsAccLimit() {
		SetShop(curCategoryGroup);
	}
	
	/// <summary>
	/// Each event registered here is removed in Destroy with the same method.
	/// </summary>
	public override void Start() {
		base.Start();
		EventListener.RegistEvent(ShopGetGoodsCallback);
		EventListener.RegistEvent(BuyGoodsAccLimit);
		EventListener.RegistEvent(UpdateVipInfo);
		EventListener.RegistEvent(SetCategoryGroupTab);
	}
	public override void Destroy() {
		base.Destroy();
		EventListener.RemoveEvent(ShopGetGoodsCallback);
		EventListener.RemoveEvent(BuyGoodsAccLimit);
		EventListener.RemoveEvent(UpdateVipInfo);
		EventListener.RemoveEvent(SetCategoryGroupTab);
	}
	
	/// <summary>
	/// Filters table goods by the dia class, sorts them by Sorting, and adds a big item for each
	/// goods IsAbleBuyGoods allows, then selects the first one shown. For example Normal with goods
	/// of Category 1, 2, 3 and 4 keeps those of Category 1 and 3.
	/// </summary>
	private void SetGoodsDataListScroll(Goods.DataSegment[] goodsDataArray) {
		List<Goods.DataSegment> filteredList = new List<Goods.DataSegment>();
		for(int i = 0; i < goodsDataArray.Length; i++) {
			if(curDiaClassType == DiaClassType.All) {
				filteredList.Add(goodsDataArray[i]);
			}
			else if(curDiaClassType == DiaClassType.Gift && goodsDataArray[i].Category == 4) {
				filteredList.Add(goodsDataArray[i]);
			}
			else if(curDiaClassType == DiaClassType.Montly && goodsDataArray[i].Category == 2) {
				filteredList.Add(goodsDataArray[i]);
			}
			else if(curDiaClassType == DiaClassType.Normal) {
				if(goodsDataArray[i].Category == 3 || goodsDataArray[i].Category == 1) {
					filteredList.Add(goodsDataArray[i]);
				}
			}
		}
		
		//Order Default Set
		if(curOrderType == OrderType.None) {
			// The first build defaults to ascending, which also updates the order popup label.
			curOrderType = OrderType.AscendingOrder;
		}
		
		if(curOrderType == OrderType.AscendingOrder) {
			filteredList.Sort((x, y) => x.Sorting.CompareTo(y.Sorting) );
		}
		else if(curOrderType == OrderType.DescendingOrder) {
			filteredList.Sort((x, y) => y.Sorting.CompareTo(x.Sorting) );
		}
		
		foreach(var goodsData in filteredList) {
			bool isAbleBuy= Singleton<GameManager>.instance.NetdataManager.IsAbleBuyGoods(goodsData.Account_Limit);
			
			// Skipped goods get no entry in ShopItemList, which is why the selection below
			// searches for the first goods that has one.
			if(isAbleBuy == false)
				continue;
			
			GameObject go= NGUITools.AddChild(bigGrid.gameObject, common_BigShopItemObj);
			go.GetComponent<Common_BigShopItem>().SetShopItemByGoodsData(goodsData);
			UIEventListener.Get(go).onClick = ItemObjClick;
			
			ShopItemList.Add(goodsData.Index, go.GetComponent<Common_BigShopItem>() );
		}
		
		if(filteredList.Count > 0) {
			// The first filtered goods that was not skipped above is selected.
			Goods.DataSegment firstShown = filteredList.Find(x => ShopItemList.ContainsKey(x.Index));
			if(firstShown != null)
				InitItemObj( ShopItemList[firstShown.Index].gameObject );
		}
		
		scrollView.gameObject.SetActive(false);
		bigScrollView.gameObject.SetActive(true);
		bigGrid.Reposition();
		bigScrollView.ResetPosition();
	}
	
	/// <summary>
	/// Builds server goods plus add-slot entries. maxSlot is Sell_Count of the group's first shop
	/// category row plus the count of category-26 goods whose Kind equals that row's Category_Type.
	/// For example Sell_Count 6 and two matching goods give 8 slots; with 5 goods, 3 add-slot
	/// entries follow.
	/// </summary>
	private void SetGoodsInfoListScroll(WELVAVEX.EFShopGetGoods.Ack.Goods[] goodsInfoArray) {
		int shopCategoryType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		//상점판매개수 + 카테고리에 따른 보너스개수
		int addSlotCount = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Sell_Count;//상점의 판매개수
		//카테고리에 따른 보너스개수
		int attachedSlotCount = 0;
		Goods.DataSegment[] DataList = TableManager.GetGoodsByCategory(26);//실지급의 카테고리 인덱스
		
		for(int i = 0; i< DataList.Length; i++){
			if(DataList[i].Kind == shopCategoryType)//실지급의 종류(카테고리)==상점의 구매종류(카테고리)
				attachedSlotCount ++;//보너스 개수를 더해준다
		}
		int maxSlot = addSlotCount + attachedSlotCount;//상점의 총 개수
		
		List<WELVAVEX.EFShopGetGoods.Ack.Goods> filteredList = new List<WELVAVEX.EFShopGetGoods.Ack.Goods>(goodsInfoArray);
		
		// With OrderType.None the server order is kept.
		if(curOrderType == OrderType.AscendingOrder) {
			filteredList.Sort((x, y) => y.price.CompareTo(x.price) );
		}
		else if(curOrderType == OrderType.DescendingOrder) {
			filteredList.Sort( (x, y) => x.price.CompareTo(y.price) );
		}
		
		foreach(var goodsInfo in filteredList) {
			GameObject go= NGUITools.AddChild(grid.gameObject, common_ShopItemObj);
			go.GetComponent<Common_ShopItem>().SetShopItemByGoodsInfo(goodsInfo);
			UIEventListener.Get(go).onClick = ItemObjClick;
			
			ShopItemList.Add(goodsInfo.idx, go.GetComponent<Common_ShopItem>() );
		}
		
		//슬롯추가 코드....
		//기존 시스템에서 모자른 슬롯을 채운다.....
		for(int i = filteredList.Count; i < maxSlot; i++) {
			GameObject addSlotTable= NGUITools.AddChild(grid.gameObject, common_ShopItemObj);			
			// The second argument counts from the Sell_Count slot: with Sell_Count 6 and 5 goods,
			// i = 5, 6, 7 passes 0, 1, 2.
			addSlotTable.GetComponent<Common_ShopItem>().SetAddSlot( shopCategoryType, i - (addSlotCount -1) );
			// Add-slot entries open the add-slot popup and are not stored in ShopItemList, so
			// selection never highlights them.
			UIEventListener.Get(addSlotTable).onClick = AddSlotClick;
		}
		
		if(filteredList.Count > 0) {
			int index = filteredList[0].idx;
			InitItemObj( ShopItemList[index].gameObject );
		}
		
		scrollView.gameObject.SetActive(true);
		bigScrollView.gameObject.SetActive(false);
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	/// <summary>
	/// IndexOf maps the chosen text back to an OrderType; an unchanged value returns early so the
	/// grid is not rebuilt, and a new one rebuilds the current group with that order.
	/// </summary>
	private void OrderPopupListChange(string val) {
		if(curOrderType == (OrderType)orderPopupList.items.IndexOf(val))
			return;
		
		curOrderType = (OrderType)orderPopupList.items.IndexOf(val);
		
		SetShop(curCategoryGroup);
	}
	
	/// <summary>
	/// Same pattern as the order popup; the filter only takes effect in SetGoodsDataListScroll.
	/// </summary>
	private void DiaClassPopupListChange(string val) {
		if(curDiaClassType == (DiaClassType)diaClassPopupList.items.IndexOf(val))
			return;
		
		curDiaClassType = (DiaClassType)diaClassPopupList.items.IndexOf(val);
		
		SetShop(curCategoryGroup);
	}
	
	
	/// <summary>
	/// Table goods take precedence over server goods when filling the bottom labels; for any group
	/// other than 1 the labels are then blanked, so text only stays in group 1.
	/// </summary>
	private void SetRight() {
		if(selectGoodsIndex != -1) {
			Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(selectGoodsIndex);
			botTitleLabel.text = LDStringParser.Format(goodsData.Name);
			botDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsData);
		}
		else if(selectGoodsInfoIndex != -1) {
			int shopCategoryType = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
			
			// The server goods is found by the group's Category_Type and the selected idx.
			WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo = Singleton<GameManager>.instance.NetdataManager.GetGoodsInfo(shopCategoryType, selectGoodsInfoIndex);
			botTitleLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);
			botDescLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsInfo);
		}
		
		
		if(curCategoryGroup != 1) {
			botTitleLabel.text = string.Empty;
			botDescLabel.text = string.Empty;
		}
	}
	/// <summary>
	/// Reads the goods held by the item's Common_ShopItem, records its key and refreshes the bottom
	/// labels. Only groups other than 1 highlight the entry; the bottom button is always hidden.
	/// </summary>
	private void InitItemObj(GameObject go) {
		selectGoodsIndex = -1;
		selectGoodsInfoIndex = -1;
		
		Goods.DataSegment goodsData = go.GetComponent<Common_ShopItem>().goodsData;
		WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo = go.GetComponent<Common_ShopItem>().goodsInfo;
		
		if(goodsData != null)
			selectGoodsIndex = goodsData.Index;
		if(goodsInfo != null)
			selectGoodsInfoIndex = goodsInfo.idx;
		
		foreach(var item in ShopItemList.Values) {
			item.SetSelect(false);
		}
		
		
		//DIA CHARGE & NORMAL
		if(curCategoryGroup != 1) {
			if(goodsInfo != null)
				ShopItemList[selectGoodsInfoIndex].SetSelect(true);
			else
				ShopItemList[selectGoodsIndex].SetSelect(true);
		}
		SetRight();
		botButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows how many VIP points are left to the next grade: for Acc_Exp 500 and 320 points it
	/// shows 180. Nothing changes when there is no higher grade.
	/// </summary>
	private void SetNpcDiaDesc() {
		RowDataContainer.VIP.DataSegment vipBackData= TableManager.GetVIPByGrade(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade + 1);
		if( vipBackData != null ) {
			int curVIPExp = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
			int tableMinExp = vipBackData.Acc_Exp;
			
			int leftExp = tableMinExp - curVIPExp;
			
			npcDiaDescFirstLabel.text = LDStringParser.Format( TableManager.ParseUICode("VIP_UI_39", false), leftExp.ToString() );
			npcDiaDescVipLabel.text = vipBackData.VIP_Grade_Name;
			npcDiaDescSecondLabel.text = TableManager.ParseUICode("VIP_UI_40");
		}
	}
	
	/// <summary>
	/// Selects the item, then opens the shop popup with its goods and the group's Category_Type;
	/// server goods are used when both kinds are present. The group needs at least one shop
	/// category row for the [0] lookup.
	/// </summary>
	private void ItemObjClick(GameObject go) {
		InitItemObj(go);
		
		Goods.DataSegment goodsData = go.GetComponent<Common_ShopItem>().goodsData;
		WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo = go.GetComponent<Common_ShopItem>().goodsInfo;
		
		int type = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		if(goodsInfo != null) {
			GameObject popupPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL);
			popupPanel.GetComponent<ShopPopupPanel>().SetGoodsInfo(goodsInfo, type);
			NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[UISound.BigButton] );
		}
		else if(goodsData != null) {
			GameObject popupPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL);
			popupPanel.GetComponent<ShopPopupPanel>().SetGoodsData(goodsData, type);
			NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[UISound.BigButton] );
		}
	}
	/// <summary>
	/// Clears every highlight and opens the add-slot popup with the slot's goods and the group
	/// number, not the Category_Type.
	/// </summary>
	private void AddSlotClick(GameObject go) {
		
		//item 아이템 리셋
		foreach(var item in ShopItemList.Values) {
			item.SetSelect(false);
		}
		
		GameObject popupPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SHOP_POPUP_PANEL);
		popupPanel.GetComponent<ShopPopupPanel>().SetAddSlot(go.GetComponent<Common_ShopItem>().goodsData, curCategoryGroup);
		NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[UISound.BigButton] );
	}
	/// <summary>
	/// Sends an add-slot request for the group's Category_Type; AddSlotBuyCallback handles the
	/// reply.
	/// </summary>
	private void AddSlotBuyClick(GameObject go) {
		NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward] );
		
		int category = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		EFShopAddSlot.Req ackReq = new EFShopAddSlot.Req();
		ackReq.category = category;
		ackReq.SetCallBack(AddSlotBuyCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, ackReq, false);
	}
	/// <summary>
	/// Applies the returned assets and asks for the group's goods again before closing the popup.
	/// </summary>
	private void AddSlotBuyCallback(string data) {
		EFShopAddSlot.Ack ack = NJson.Decode<EFShopAddSlot.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);
		Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(curCategoryGroup);
		
		if(shopBasePopup != null) {
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	/// <summary>
	/// With no server goods selected, the table goods is checked first: a Category 2 goods stops
	/// here when IsAbleBuyDiaPeriodInShopPanel rejects its Count_Max. ShopBuy gets both indices,
	/// one of which is -1.
	/// </summary>
	private void NormalBuyClick(GameObject go) {
		int type = TableManager.GetShopCategoryByCategoryGroup(curCategoryGroup)[0].Category_Type;
		
		if(selectGoodsInfoIndex == -1) {
			Goods.DataSegment buyGoods = TableManager.GetGoodsByIndex(selectGoodsIndex);
			
			//NPC 다이아몬드 구입일때(정기&신기&선택)
			if(buyGoods.Category == 2 && !Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel(buyGoods.Count_Max))
				return;
		}
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(type, selectGoodsIndex, selectGoodsInfoIndex);
		

		if(shopBasePopup != null) {
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	private void BuyNotAbleClick(GameObject go) {
		if(shopBasePopup != null) {
			Destroy(shopBasePopup.gameObject);
		}
	}
	
	#region TabGroup
	/// <summary>
	/// Returns the tab index of a group, or -1 when it has no tab.
	/// </summary>
	private int CategoryGroupToTabNum(int categoryGroup) {
		return categoryGroupList.FindIndex( (int x) => {
			return x == categoryGroup;
		});
	}
	#endregion
	
	/// <summary>
	/// Builds the character info for a costume's character: not owned uses Start_Grade and costume
	/// 0; owned uses its grade, or Start_Grade when that is 0, and its current costume. The shared
	/// list is cleared so it holds only this entry when the panel opens.
	/// </summary>
	private void SelectCostumeItem(GameObject go)
	{
		RowDataContainer.CharacterCostume.DataSegment _tableData = go.transform.GetComponent<CostumeShopItem>().costume;
		LDCharacterProperty info;
		
		WELVAVEX.Character data = Singleton<GameManager>.instance.NetdataManager.GetCharacter(_tableData.Evolution_Group_Index);
		RowDataContainer.Char_List.DataSegment list_data = TableManager.GetChar_ListByCharGroupIndex(_tableData.Evolution_Group_Index);
		
		if(data == null) {
			info = new LDCharacterProperty(_tableData.Evolution_Group_Index, list_data.Start_Grade, 0);
		}
		else {
			info = new LDCharacterProperty(_tableData.Evolution_Group_Index, data.grade != 0 ? data.grade : list_data.Start_Grade, data.costume.id);
		}
		
		CharacterListPanel.CurrentCharacterInfoList.Clear();
		CharacterListPanel.CurrentCharacterInfoList.Add(info);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_INFO_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_INFO_PANEL, info, CharacterInfoPanel.TAB.COSTUME));
	}
	
	/// <summary>
	/// Opens the VIP info panel at the player's current grade.
	/// </summary>
	private void ShowVipInfo(GameObject go)
	{
		GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL);
		panelObj.GetComponent<VipInfoPanel>().Set( Singleton<GameManager>.instance.NetdataManager.GetVIP().grade );
	}
	
	/// <summary>
	/// Asks for restorable payment keys and requests rewards for each key that is neither empty nor
	/// a lone double quote; a null list is only logged.
	/// </summary>
	private void CheckRestoreItems()
	{
		Debug.Log("Do CheckRestoreItems");
		DradevoInAppManager.RestoreItems( (paymentKeys, exception) => {
			if(paymentKeys != null) {
				Debug.Log("Rev CheckRestoreItems : " + paymentKeys.Count);
				if(paymentKeys.Count > 0) {
					foreach(string key in paymentKeys) {
						Debug.Log("restore payment key = " + key);
						if(key != string.Empty && key != "\"") {
							Singleton<GameManager>.instance.NetworkManager.ReqIAPGainRewards(key);
						}
					}
				}
			} else {
				Debug.Log("paymentKeys is null");
			}
		});
	}
	
	/// <summary>
	/// Escape closes an open popup; with none open it does nothing.
	/// </summary>
	public override void OnEscape()
	{
		if(shopBasePopup != null)
		{
			Destroy(shopBasePopup.gameObject);
			return;
		}
	}
	
	/// <summary>
	/// Starts at 0, so the first refresh happens once Time.time passes 1 second.
	/// </summary>
	float LastUpdateTime;
	void Update(){
		// Limits the marker refresh to about once per second instead of every frame.
		if( Time.time - LastUpdateTime > 1){
			LastUpdateTime = Time.time;
			UpdateCategoryAddNewObj();
		}
	}
}
