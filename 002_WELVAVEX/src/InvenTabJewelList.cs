/*
 * Lists the account's jewels, sorted by two popup choices and filtered by three type toggles, and
 * offers a paid stash extension. Start clears the new-jewel state and refreshes the inventory
 * panel's tab markers. Set orders the panel depths, fills the sort popups and wires the type tabs
 * before the first rebuild. Every sort or tab change calls UpdateList, which rebuilds the list and
 * the extend button. Buying goes through a confirmation popup, a currency check and a server
 * request, and the reply updates the limit and the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InvenTabJewelList : InvenTabBase
{
	public EFUIWrapContent WrapContent;
	public GameObject CommonJewelSimple;
	
	public UIGrid TypeTabGrid;
	
	public GameObject ExtendButton;
	public UILabel CurStashCountLabel;
	public UILabel MaxStashCountLabel;
	
	public UIPanel PopupListPanel;
	public UIPopupList SortPopup1;
	public UIPopupList SortPopup2;
	
	public UILabel EmptyLabel;
	/// <summary>
	/// One flag per type tab; all false means no type filter.
	/// </summary>
	private bool[] IsOnTypeTab = new bool[3];
	
	private SortOptionType1 SortType1 = SortOptionType1.DescendingOrder;
	private JewelSortOptionType SortType2;
	
	public List<WELVAVEX.Jewel> JewelInfoList = new List<WELVAVEX.Jewel>();
	
	#region Init
	public override void Start()
	{
		base.Start();
		
		UIEventListener.Get(ExtendButton).onClick = ExtendButtonClicked;
		Singleton<GameManager>.instance.NetdataManager.SetNewJewelState(false);
		
		Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INVEN_PANEL).GetComponent<InvenPanel>().CheckTabNewObj();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy ();
	}
	
	public override void Set(object data)
	{
		base.Set(data);
		
		UIPanel parentPanel = WrapContent.transform.parent.GetComponent<UIPanel>();
		UIPanel accPanel = parentPanel.transform.parent.GetComponentInParent<UIPanel>();
		parentPanel.depth = accPanel.depth+1;
		
		// The popup panel sits one above the list panel so opened sort popups draw over the cells.
		PopupListPanel.depth = accPanel.depth+2;
		
		SortPopup1.onSelectionChange = ChangeSortOptionBySort1;
		SortPopup2.onSelectionChange = ChangeSortOptionBySort2;
		
		// Sort 팝업.
		SortPopup1.Clear();
		// Items must be added in the order of the sort enums, because the selected item's position
		// is cast directly to SortType1 or SortType2.
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
		SortPopup1.AddItem(TableManager.ParseUICode("N_D_UI_14"));
		SortPopup2.Clear();
		SortPopup2.AddItem(TableManager.ParseUICode("Info_UI_7"));
		SortPopup2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
		
		SortPopup1.isUseStart = false;
		SortPopup2.isUseStart = false;
		// Shows the current sort choices by picking the items at the enum positions.
		SortPopup1.value = SortPopup1.items[(int)SortType1];
		SortPopup2.value = SortPopup2.items[(int)SortType2];
		
		for(int i=0; i<TypeTabGrid.GetChildList().Count;i++)
		{
			UIEventListener.Get(TypeTabGrid.GetChild(i).gameObject).onClick = SelectTypeTab;
		}
		
		UpdateList(true);
	}
	#endregion
	
	#region List Update
	protected override void UpdateList(bool IsResetClipping)
	{
		base.UpdateList(IsResetClipping);
		
		SetJewelInfoList();
		
		if (WrapContent.transform.childCount == 0){
			// Creates the 18 cells only once. Each cell gets a resized collider and sends its
			// clicks to SelectJewel.
			for (int i=0 ; i < 18 ; i++ )
			{
				GameObject itemInfo = NGUITools.AddChild(WrapContent.gameObject, CommonJewelSimple);
				itemInfo.GetComponent<BoxCollider>().size = Variable.GetVector3(450, 150, 0);
				UIEventListener.Get(itemInfo).onClick = SelectJewel;
			}
			WrapContent.onInitializeItem = OnInitializeItem;
			WrapContent.SortBasedOnScrollMovement();
		}
		
		WrapContent.SetMinMaxIndex(JewelInfoList.Count);
		WrapContent.UpdateChildren();
		
		if (IsResetClipping)
		{
			WrapContent.SortBasedOnScrollMovement();
			WrapContent.ResetClipping();
		}
		
		ExtendButtonSet();
	}
	
	void SetJewelInfoList()
	{
		JewelInfoList.Clear();
		
		// Replaces the list with a freshly sorted one from Util.SortJewelInfo.
		JewelInfoList = Util.SortJewelInfo(SortType1, SortType2);
		
		bool isAll = true;
		for(int i=0; i<IsOnTypeTab.Length; i++)
		{
			if(IsOnTypeTab[i])
			{
				isAll = false;
				break;
			}
		}
		
		// Keeps a jewel only when its JewelType equals j+1 for some toggled tab j; with only tab
		// index 1 on, only type 2 stays. The flag stays true when no toggled tab matches, and that
		// jewel is removed. i-- then rechecks the entry that shifted into the freed slot.
		if(isAll == false)
		{
			for(int i=0; i<JewelInfoList.Count; i++)
			{
				bool isWantedType = true;
				for(int j=0; j<IsOnTypeTab.Length; j++)
				{
					if(IsOnTypeTab[j])
					{
						if(j+1 == TableManager.GetJewelStatusByIndex(JewelInfoList[i].idx).JewelType)	// JewelType Enum number => j+1
						{
							isWantedType = false;
							break;
						}
					}
				}

				if(isWantedType)
				{
					JewelInfoList.RemoveAt(i);
					i--;
				}
				
			}
		}
		
		EmptyLabel.gameObject.SetActive(JewelInfoList.Count == 0);
	}
	
	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (JewelInfoList.Count > realIndex)
		{
			go.SetActive(true);
			
			Common_JewelSimple jewelInfo = go.GetComponent<Common_JewelSimple>();
			if (null != jewelInfo)
			{
				jewelInfo.SetData(JewelInfoList[Mathf.Abs(realIndex)]);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}
	#endregion
	
	#region Button Click
	void ChangeSortOptionBySort1(string val)
	{
		// The position of the chosen text in the popup becomes the enum value, so the popup order
		// must follow the enum.
		SortType1 = (SortOptionType1)SortPopup1.items.IndexOf(val);
		
		UpdateList(true);
	}
	
	void ChangeSortOptionBySort2(string val)
	{
		SortType2 = (JewelSortOptionType)SortPopup2.items.IndexOf(val);
		
		UpdateList(true);
	}
	
	void SelectTypeTab(GameObject go)
	{
		// Tab objects are named by a 1-based number, so a tab named "2" toggles flag 1.
		int idx = int.Parse(go.name) - 1;
		IsOnTypeTab[idx] = !IsOnTypeTab[idx];
		
		go.transform.Find("OnBg").gameObject.SetActive(IsOnTypeTab[idx]);
		go.transform.Find("OffBg").gameObject.SetActive(!IsOnTypeTab[idx]);
		
		UpdateList(true);
	}
	
	void ExtendButtonSet()
	{
		int MaxCount =  Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();
		UISprite currencySp = ExtendButton.transform.Find("CurrencyIcon").GetComponent<UISprite>();
		UILabel currencyLabel = ExtendButton.transform.Find("CurrencyCount").GetComponent<UILabel>();
		// The extension price comes from the first goods row of category 27.
		RowDataContainer.Goods.DataSegment extendGoods = TableManager.GetGoodsByCategory(27)[0];
		int _DBprice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(extendGoods);

		// At or above the MAX_JEWEL_INVEN_SIZE limit, the button is disabled and shows MAX instead
		// of a price.
		if(MaxCount >= (int)TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value)
		{
			ExtendButton.collider.enabled = false;
			ExtendButton.GetComponent<UIButton>().EnableColor(false);
			currencySp.gameObject.SetActive(false);
			// The label is removed from currency count handling before it is set to the MAX text.
			Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(currencyLabel);
			currencyLabel.text = "MAX";
		}
		else
		{
			ExtendButton.collider.enabled = true;
			ExtendButton.GetComponent<UIButton>().EnableColor(true);
			Singleton<GameManager>.instance.UIManager.SetIcon( currencySp, Util.GetCurrencyIconSpriteName( extendGoods.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE) );
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( currencyLabel, extendGoods.Currency, _DBprice, 0 );
		}

		CurStashCountLabel.text = JewelInfoList.Count.ToString();
		// The custom format prints a literal " / " before the number, so a limit of 30 shows " /
		// 30".
		MaxStashCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel().ToString(" / 0");
	}
	
	void ExtendButtonClicked(GameObject go)
	{
		RowDataContainer.Goods.DataSegment jewelExtendGoods	= TableManager.GetGoodsByCategory(27)[0];
		int extendPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(jewelExtendGoods);
		
		// The request is sent only after the buy popup is confirmed. The currency is checked
		// inside the confirm callback, and a shortfall offers the currency shop instead of
		// sending.
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Expand_Jewel_Stash", jewelExtendGoods.Currency, extendPrice, new object[]{jewelExtendGoods.Count_Max},
			delegate() {
				if ( !Singleton<GameManager>.instance.NetdataManager.CheckCurrency( jewelExtendGoods.Currency, extendPrice, 0 ) )
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]{Util.GetCurrencyName( jewelExtendGoods.Currency, 0 ), Util.GetCurrencyName( jewelExtendGoods.Currency, 0 )},
						()=>
						{
							Util.ShowCurrencyShop( jewelExtendGoods.Currency );
						}
						,null);
					return;
				}
				
				WELVAVEX.EFInventoryAdd.Req req	= new WELVAVEX.EFInventoryAdd.Req();
				req.type = 5;	// Inven Type.
				req.SetCallBack(ExtendCallback);
				Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req, false );
			}
		);
	}
	
	/// <summary>
	/// Stores the asset info and the new jewel limit from the reply, then refreshes the extend
	/// button and the count labels.
	/// </summary>
	void ExtendCallback(string data)
	{
		WELVAVEX.EFInventoryAdd.Ack ret = NJson.Decode<WELVAVEX.EFInventoryAdd.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo( ret.asset );
		Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel( ret.size );
		
		ExtendButtonSet();
	}
	
	void SelectJewel(GameObject go)
	{
		// Sets relay value 1 on the inventory panel's data when that panel exists, then opens the
		// jewel info panel for the clicked cell's jewel.
		GameObject invenPanel	= Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.INVEN_PANEL );
		if( null != invenPanel )
			invenPanel.GetComponent<InvenPanel>().data.SetRelayValue( 1 );

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_INFO_PANEL, new BaseUIRelayData( UI_PANEL.JEWEL_INFO_PANEL, go.GetComponent<Common_JewelSimple>().JewelInfo ));
	}
	#endregion
}
