/*
 * Fund event panel with two layouts chosen by GetFundState for the current fund goods. State 0
 * shows the not-bought group with the level limit and price, and requests in-app price info. Any
 * other state shows the bought group. Both layouts list the fund's rows sorted by ascending
 * Condition_Value and pass the state to each row. Awake registers UpdateInAppList with
 * EventListener so the price redraws when in-app data arrives later, and OnDestroy removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using static WELVAVEX.Event;

public class EventInfoFund : EventInfoBase {
	
	public GameObject urlTexture;
	
	public GameObject nonBuyGroup;
	public GameObject nonBuyUrlTexture;
	public UILabel nonBuyLevelLabel;
	public UISprite priceIcon;
	public UILabel priceLabel;
	public UIScrollView nonBuyScrollView;
	public UIGrid nonBuyGrid;

	public GameObject buyGroup;
	public UIScrollView buyScrollView;
	public UIGrid buyGrid;

	public GameObject listItemPrefab;

	private RowDataContainer.Goods.DataSegment goodsData;

	public override void Init() {		
		base.Init();
	}
	
	public override void Set( Item eventItem ) {		
		base.Set( eventItem );

		Singleton<GameManager>.instance.UIManager.DownloadTexture( urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl( eventItem.desc.ImageIdx ) );

		//구매 했는지 여부를 가져온다.
		goodsData = Singleton<GameManager>.instance.NetdataManager.GetCurFundGoods();
		int state = Singleton<GameManager>.instance.NetdataManager.GetFundState( goodsData );

		if( state == 0 ) {
			//상품에 대한 가격 정보를 가져온다.
			Singleton<GameManager>.instance.NetdataManager.InAppListReq( new List<RowDataContainer.Goods.DataSegment> { goodsData } );

			nonBuyGroup.SetActive( true );
			buyGroup.SetActive( false );

			Singleton<GameManager>.instance.UIManager.DownloadTexture( nonBuyUrlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl( string.Empty ) + TableManager.ParseUICode( "Event_UI_63" ) );
			nonBuyLevelLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Event_UI_51" ), ( ( int )TableManager.GetFixCByParameter( "IREL_FUND_LIMIT_LEVEL" ).Value ).ToString() );

			List< RowDataContainer.Fund.DataSegment > list = new List< RowDataContainer.Fund.DataSegment >();
			list.AddRange( TableManager.GetFundByFundID( ( int )goodsData.ID ) );

			// Rows are ordered by ascending Condition_Value, for example 30, 10, 20 becomes 10,
			// 20, 30.
			list.Sort( ( x, y ) => { return x.Condition_Value.CompareTo( y.Condition_Value ); } );

			// Cleared before rebuilding so calling Set again does not duplicate rows.
			NGUITools.RemoveAllChild( nonBuyGrid.gameObject );
			foreach( RowDataContainer.Fund.DataSegment fundData in list ) {
				GameObject gameObject = NGUITools.AddChild( nonBuyGrid.gameObject, listItemPrefab );
				EventInfoFundListItem eventInfoFundListItem = gameObject.GetComponent<EventInfoFundListItem>();
				eventInfoFundListItem.Set( state, goodsData, fundData );
			}
		
			nonBuyScrollView.ResetPosition();
			nonBuyGrid.Reposition();
		} else {
			nonBuyGroup.SetActive( false );
			buyGroup.SetActive( true );

			List< RowDataContainer.Fund.DataSegment > list = new List< RowDataContainer.Fund.DataSegment >();
			list.AddRange( TableManager.GetFundByFundID( ( int )goodsData.ID ) );

			list.Sort( ( x, y ) => { return x.Condition_Value.CompareTo( y.Condition_Value ); } );
			
			NGUITools.RemoveAllChild( buyGrid.gameObject );
			foreach( RowDataContainer.Fund.DataSegment fundData in list ) {
				GameObject gameObject = NGUITools.AddChild( buyGrid.gameObject, listItemPrefab );
				EventInfoFundListItem eventInfoFundListItem = gameObject.GetComponent<EventInfoFundListItem>();
				eventInfoFundListItem.Set( state, goodsData, fundData );
			}
			
			buyScrollView.ResetPosition();
			buyGrid.Reposition();
		}

		// Runs for both states.
		SetCurrency();
	}
	
	private void SetCurrency() {
		// goodsData is set only in Set, so a listener call before Set changes nothing.
		if( goodsData != null ) {
			Singleton<GameManager>.instance.UIManager.SetIcon( priceIcon, Util.GetCurrencyIconSpriteName( goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
			
			// Currency codes other than 4 use the game's own price. Code 4 takes currency and
			// price from the in-app item list entry keyed by goods Index.
			if( goodsData.Currency != 4 ) {
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( priceLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice( goodsData ) );
			} else {
				Debug.Log( "SetCurrency : goodsData.Index - " + goodsData.Index + " = " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey( goodsData.Index ) );
				if( Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey( goodsData.Index ) ) {
					Debug.Log( "currency_symbol - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[ goodsData.Index ].currency_symbol + " , price - " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[ goodsData.Index ].price );
					
					priceLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[ goodsData.Index ].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[ goodsData.Index ].price;
				} else {
					// With no entry yet, the label is cleared rather than showing a stale price.
					priceLabel.text = string.Empty;
				}
			}
		}
	}
	
	private void UpdateInAppList() {
		SetCurrency();
	}
	
	void Awake() {
		// Registered in Awake so a list update arriving before or after Set still reaches this
		// panel.
		EventListener.RegistEvent( UpdateInAppList );
	}

	public override void OnDestroy() {
		base.OnDestroy();
		
		EventListener.RemoveEvent( UpdateInAppList );
	}

	public void SelectBuy() {

		// Only players at or below the limit may join. For example, with a limit of 30, level 31
		// gets the error popup and level 30 gets the join info.
		if( Singleton<GameManager>.instance.NetdataManager.GetAccLevel() > ( int )TableManager.GetFixCByParameter( "IREL_FUND_LIMIT_LEVEL" ).Value ) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Irel_Fund_Error", ( object[] )null, ( System.Action )null, ( System.Action )null, true );
		} else {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Irel_Fund_JoinInfo", new object[] { ( ( int )TableManager.GetFixCByParameter( "IREL_FUND_LIMIT_LEVEL" ).Value ).ToString() }, () => {
				// The purchase is sent only when the player confirms the popup.
				Singleton<GameManager>.instance.NetworkManager.ShopBuy( goodsData.Category, goodsData.Index );
			}, ( System.Action )null, true );
		}
	}
}
