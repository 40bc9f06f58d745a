/*
 * Shows one limited-quantity product and buys it. Set activates the slot and looks up goods by
 * cond.type1. It creates the icon and VIP badge once and reuses them, fills the discount, the
 * original price (Price_Min), the sale price and the VIP grade from cond.type3, and sets stock
 * from thresholdValue minus count. SelectBuy confirms with a popup and sends a buy request. A
 * successful ack redraws the slot with the server's count and forwards buyAck to the shop
 * callback.
 */
using UnityEngine;
using static WELVAVEX.Event;


public class EventInfoFirstServedItem : BaseUIObject {

	public UILabel saleLabel;

	public GameObject iconRoot;
	
	public GameObject vipRoot;
	
	public UILabel vipLabel;
	
	public UILabel nameLabel;
	
	public UISprite priceIcon;
	public UILabel priceLabel;
		
	public UISprite salePriceIcon;
	public UILabel salePriceLabel;
	
	public UILabel countLabel;
	
	public GameObject commonItemPrefab;
	
	public GameObject vipItemPrefab;
	
	public UIButton buyButton;

	private Common_Item commonItem;

	private VipItem vipItem;

	private Item.Cond cond;

	private RowDataContainer.Goods.DataSegment goodsData;
	
	public void Set( Item.Cond cond, int count ) {

		gameObject.SetActive( true );

		this.cond = cond;

		goodsData = TableManager.GetGoodsByIndex( ( int )cond.type1 );

		// Instantiated only on the first Set, so later calls from EventShopBuyCallback reuse the
		// same icon instead of adding another.
		if( commonItem == null ) {
			commonItem = ResourceManager.LoadPrefap( commonItemPrefab ).GetComponent<Common_Item>();
			Util.AttatchChild( commonItem.gameObject, iconRoot, Vector3.one * 0.9f );
		}

		if( vipItem == null ) {
			vipItem = ResourceManager.LoadPrefap( vipItemPrefab ).GetComponent<VipItem>();
			Util.AttatchChild( vipItem.gameObject, vipRoot, Vector3.one );
		}

		saleLabel.text = Singleton<GameManager>.instance.EventManager.GetDiscountValue( goodsData ).ToString() + "%";
		commonItem.SetCurrency( goodsData.Kind, goodsData.Count_Max, ( int )goodsData.ID, ICON_SPRITE_SIZE.MEDIUM_SPRITE, false, false, false );
		commonItem.itemNameGroup.SetActive( false );
		vipItem.Set( ( int )cond.type3, false, 1f );
		vipLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Event_UI_61" ), TableManager.GetVIPByGrade( ( int )cond.type3 ).VIP_Grade_Name );
		nameLabel.text = TextInterpretor.LDStringParser.Format( goodsData.Name );
		
		Singleton<GameManager>.instance.UIManager.SetIcon( priceIcon, Util.GetCurrencyIconSpriteName( goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( priceLabel, goodsData.Currency, goodsData.Price_Min );
		Singleton<GameManager>.instance.UIManager.SetIcon( salePriceIcon, Util.GetCurrencyIconSpriteName( goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
		// The sale price comes from GetGoodsPrice, while the label above shows Price_Min.
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( salePriceLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice( goodsData ) );

		// Example: threshold 10 and count 7 leave 3, so the label shows 10 and 3 and buying is
		// enabled. A count of 10 or more disables the button.
		if( cond.thresholdValue - count <= 0 ) {
			buyButton.isEnabled = false;
			countLabel.text = TableManager.ParseUICode( "Event_UI_49" );
		} else {
			buyButton.isEnabled = true;
			countLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Event_UI_50" ), cond.thresholdValue.ToString(), ( cond.thresholdValue - count ).ToString() );
		}
	}
	
	public void SelectBuy() {
		// The price is read again when pressed and shown in the confirmation popup.
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice( goodsData );
		
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode( "Sale_Shop_Buy", goodsData.Currency, price, new object [] { goodsData.Name }, () => {
			WELVAVEX.EFEventShopBuy.Req req = new WELVAVEX.EFEventShopBuy.Req();
			req.idx = cond.idx;
			req.num = cond.num;
			req.SetCallBack( EventShopBuyCallback );
			Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
		}, null, true );
	}
	
	void EventShopBuyCallback( string data ) {
		WELVAVEX.EFEventShopBuy.Ack ack = NJson.Decode<WELVAVEX.EFEventShopBuy.Ack>( data );

		// Any other bFlag leaves the slot unchanged.
		if( ack.bFlag == 1 ) {
			Set( cond, ack.count );

			Singleton<GameManager>.instance.NetworkManager.ShopBuyCallback( ack.buyAck );
		}
	}
}
