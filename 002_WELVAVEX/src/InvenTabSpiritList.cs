/*
 * Shows the account's spirits as a recycled scrolling list in the inventory's spirit tab. The tab
 * has two sort popups, a count of spirits against the stash limit, and a button to buy more stash
 * space. Set wires the popups and calls UpdateList, which rebuilds SpiritInfoList through
 * Util.SortSpiritInfo and lets EFUIWrapContent fill its fixed set of cells through
 * OnInitializeItem. Sort changes and the spirit-info event come back through UpdateList, and stash
 * purchases through ExtendButtonSet. Clicking a cell opens the spirit info panel after telling the
 * inventory panel to reopen on this tab.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

public class InvenTabSpiritList : InvenTabBase
{
	public EFUIWrapContent WrapContent;
	public GameObject CommonSpiritSimple;
	public GameObject ExtendButton;

	public UILabel CurStashCountLabel;
	public UILabel MaxStashCountLabel;

	public UIPanel PopupListPanel;
	public UIPopupList SortPopup1;
	public UIPopupList SortPopup2;

	public UILabel EmptyLabel;
	#region INNER_DATA
	public List< Spirit > SpiritInfoList = new List< Spirit >();
	/// <summary>
	/// These are the defaults. Set casts them to ints to pick the popup entries, so their enum
	/// values must index the items added there.
	/// </summary>
	SortOptionType1 SortType1 = SortOptionType1.DescendingOrder;
	SpiritSortOptionType SortType2 = SpiritSortOptionType.GRADE;
	#endregion

	#region Unity_Method
	public override void Start()
	{
		base.Start();

		UIEventListener.Get( ExtendButton ).onClick = ExtendButtonClicked;
		// Subscribed here and removed in OnDestroy, so a destroyed tab gets no more calls.
		EventListener.RegistEvent( ShowSpiritInfoPanel );

        // Refreshes the jewel tab's new marker on the inventory panel once this tab starts.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INVEN_PANEL).GetComponent<InvenPanel>().CheckTabNewObj();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventListener.RemoveEvent( ShowSpiritInfoPanel );
	}

	// The spirits changed under the spirit info panel opened from this tab: the tab lists them anew.
	void ShowSpiritInfoPanel()
	{
		UpdateList( true );
	}
	#endregion

	#region Public_Method
	public override void Set( object data )
	{
		base.Set( data );

		UIPanel scrollView = WrapContent.transform.parent.GetComponent< UIPanel >();
		UIPanel parentPanel = scrollView.transform.parent.GetComponentInParent< UIPanel >();

		// The scroll view draws one depth above the enclosing panel and the popup list one above
		// that, so an open popup covers the list.
		scrollView.depth = parentPanel.depth + 1;
		PopupListPanel.depth = parentPanel.depth + 2;

		SortPopup1.onSelectionChange = ChangeSortOptionBySort1;
		SortPopup2.onSelectionChange = ChangeSortOptionBySort2;
		SortPopup1.Clear();
		// Entry order matters: ChangeSortOptionBySort1 and ChangeSortOptionBySort2 cast the chosen
		// item's index to the sort enum, so the first entry is value 0.
		SortPopup1.AddItem( TableManager.ParseUICode( "N_D_UI_13", true ) );
		SortPopup1.AddItem( TableManager.ParseUICode( "N_D_UI_14", true ) );

		SortPopup2.Clear();
		SortPopup2.AddItem( TableManager.ParseUICode( "Info_UI_7", true ) );
		SortPopup2.AddItem( TableManager.ParseUICode( "Hero_UI_72", true ) );

		SortPopup1.isUseStart = false;
		SortPopup2.isUseStart = false;

		SortPopup1.value = SortPopup1.items[ ( int )SortType1 ];
		SortPopup2.value = SortPopup2.items[ ( int )SortType2 ];

		UpdateList( true );
	}
	#endregion

	#region Local_Method
	protected override void UpdateList( bool IsResetClipping )
	{
		base.UpdateList( IsResetClipping );

		SetSpiritInfoList();

		// Cells are built only once: 18 pooled copies, each with a 392 by 170 collider and a click
		// that opens SelectSpirit. The wrap content reuses them for any list length.
		if( WrapContent.transform.childCount == 0 )
		{
			for( int i = 0; i < 18; ++i )
			{
				GameObject obj = NGUITools.AddChild( WrapContent.gameObject, CommonSpiritSimple );
				obj.GetComponent<BoxCollider>().size = Variable.GetVector3( 392F, 170F, 0F );
				UIEventListener.Get( obj ).onClick = SelectSpirit;
			}
			
			WrapContent.onInitializeItem = this.OnInitializeItem;
			WrapContent.SortBasedOnScrollMovement();
		}
		
		// Limits scrolling to the list length before UpdateChildren asks OnInitializeItem to
		// refill the visible cells.
		WrapContent.SetMinMaxIndex( SpiritInfoList.Count );
		WrapContent.UpdateChildren();

		// 아이템 추가나, 이동 제거 등으로 인해 컨텐츠 갯수에 변화가 있을 시
		if ( IsResetClipping == true )
		{
			WrapContent.SortBasedOnScrollMovement();
			WrapContent.ResetClipping();
		}

		ExtendButtonSet();
	}

	void SetSpiritInfoList()
	{
		SpiritInfoList.Clear();

		SpiritInfoList = Util.SortSpiritInfo( SortType1, SortType2 );

		// 정령이 0개이면 문구 노출
		EmptyLabel.gameObject.SetActive( SpiritInfoList.Count == 0 );
	}

	void OnInitializeItem( GameObject go, int wrapIndex, int realIndex )
	{
		// Cells past the end of the list are hidden. A negative realIndex passes this check and is
		// read through Mathf.Abs.
		if( SpiritInfoList.Count > realIndex )
		{
			go.SetActive( true );
			Common_SpiritSimple item = go.GetComponent< Common_SpiritSimple >();
			if( null != item )
			{
				item.SetData( SpiritInfoList[ Mathf.Abs( realIndex ) ] );
			}
		}
		else
		{
			go.SetActive( false );
		}
	}

	void ChangeSortOptionBySort1( string val )
	{
		SortType1 = ( SortOptionType1 )SortPopup1.items.IndexOf( val );
		UpdateList( true );
	}

	void ChangeSortOptionBySort2( string val )
	{
		SortType2 = ( SpiritSortOptionType )SortPopup2.items.IndexOf( val );
		UpdateList( true );
	}

	// 확장 관련 함수
	void ExtendButtonSet()
	{
		UISprite Currency = ExtendButton.transform.Find( "CurrencyIcon" ).GetComponent< UISprite >();
		UILabel CurrencyCount = ExtendButton.transform.Find( "CurrencyCount" ).GetComponent< UILabel >();

		// The price comes from the first goods row of the spirit stash category.
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByCategory( CATEGORY_TYPE.ADD_SPIRIT_STASH )[ 0 ];
		int extendPrice = Singleton< GameManager >.instance.NetdataManager.GetGoodsPrice( goodsData );

		// At or above the SPIRIT_STASH_MAX table value, the button is disabled and shows "MAX"
		// instead of a price.
		if( Singleton< GameManager >.instance.NetdataManager.GetAccLimitSpiritSize() >= ( int )TableManager.GetFixCByParameter( "SPIRIT_STASH_MAX" ).Value )
		{
			ExtendButton.collider.enabled = false;
			ExtendButton.GetComponent<UIButton>().EnableColor(false);
			Currency.gameObject.SetActive( false );
			Singleton< GameManager >.instance.UIManager.RemoveCurrencyCountLabel( CurrencyCount );
			CurrencyCount.text = "MAX";
		}
		else
		{
			ExtendButton.collider.enabled = true;
			ExtendButton.GetComponent<UIButton>().EnableColor(true);
			Singleton< GameManager >.instance.UIManager.SetIcon( Currency, Util.GetCurrencyIconSpriteName( goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
			Singleton< GameManager >.instance.UIManager.SetCurrencyCountLabel( CurrencyCount, goodsData.Currency, extendPrice, 0, false );
		}

		CurStashCountLabel.text = SpiritInfoList.Count.ToString();
		// The custom format " / 0" prints the limit after a slash, so 50 becomes " / 50" beside
		// the current count label.
		MaxStashCountLabel.text = Singleton< GameManager >.instance.NetdataManager.GetAccLimitSpiritSize().ToString( " / 0" );
	}

	void ExtendButtonClicked( GameObject go )
	{
		RowDataContainer.Goods.DataSegment spiritExtendGoods = TableManager.GetGoodsByCategory( CATEGORY_TYPE.ADD_SPIRIT_STASH )[ 0 ];
		int extendPrice = Singleton< GameManager >.instance.NetdataManager.GetGoodsPrice( spiritExtendGoods );

		// The confirmation shows the price and the goods' Count_Max. Currency is checked only
		// after the player confirms.
		Singleton< GameManager >.instance.PopupManager.ShowBuyMessageByCode( "Expand_Spirit_Stash", spiritExtendGoods.Currency, extendPrice, new object[] { spiritExtendGoods.Count_Max },
		() =>
		{
			if( false == Singleton< GameManager >.instance.NetdataManager.CheckCurrency( spiritExtendGoods.Currency, extendPrice, 0 ) )
			{
				// When the player is short of currency, a message offers the matching shop instead
				// of sending the request.
				Singleton< GameManager >.instance.PopupManager.ShowMessageByCode( "Not_Enough_Move_Shop",
					new object[] { Util.GetCurrencyName( spiritExtendGoods.Currency, 0 ), Util.GetCurrencyName( spiritExtendGoods.Currency, 0 ) },
					() => { Util.ShowCurrencyShop( spiritExtendGoods.Currency ); } );
				return;
			}

			EFInventoryAdd.Req request = new EFInventoryAdd.Req();
			request.type = 16;
			request.SetCallBack( ExtendCallback );
			Singleton< GameManager >.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, request );
		} );
	}

	void ExtendCallback( string data )
	{
		EFInventoryAdd.Ack result = NJson.Decode< EFInventoryAdd.Ack >( data );
		// The reply's assets and new stash size are stored first, so ExtendButtonSet reads the
		// updated limit.
		Singleton< GameManager >.instance.NetdataManager.SetAssetInfo( result.asset );
		Singleton< GameManager >.instance.NetdataManager.SetAccLimitSpiritSize( result.size );

		ExtendButtonSet();
	}

	void SelectSpirit( GameObject go )
	{
		GameObject go_Inven = Singleton< GameManager >.instance.UIManager.GetPanel( UI_PANEL.INVEN_PANEL );
		if( null != go_Inven )
		{
			// Setting SPIRIT as the inventory's relay value makes InvenPanel.Init reopen on this
			// tab later.
			go_Inven.GetComponent<InvenPanel>().data.SetRelayValue( ( int )InvenPanel.InvenType.SPIRIT );
		}

		// The cell's Common_SpiritSimple carries the spirit that OnInitializeItem last set on it.
		Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.SPIRIT_INFO_PANEL, new BaseUIRelayData( UI_PANEL.SPIRIT_INFO_PANEL, go.GetComponent<Common_SpiritSimple>().spiritInfo ) );
	}
	#endregion
}
