/*
 * Sells a chosen number of one owned item. Init takes an item id as a long relay value and looks
 * up the owned item. It fills the name, owned count, description and icon, and closes the panel if
 * the item is not found. The slider runs from 1 to the owned count, and the same formula turns its
 * value into the count that is shown, priced and sent. After the server replies, the stored item
 * and asset data are updated and SetItemSellPanel runs again to reload the view.
 */
using UnityEngine;

public class ItemSellPanel : BasePanel
{
	#region INNER_DATA
	public UILabel nameLabel = null;
	public UILabel hasCountLabel = null;
	//Material Item
	public GameObject itemRoot = null;
	public GameObject common_ItemObj = null;

	public UILabel descLabel = null;
	//Sell Slider
	public UISlider sellSlider = null;
	public UILabel sellSliderMinLabel = null;
	public UILabel sellSliderCurLabel = null;
	public UILabel sellSliderMaxLabel = null;
	//Button
	public GameObject sellButton = null;
	public UISprite sellIconSprite = null;
	public UILabel sellCountLabel = null;

	WELVAVEX.Item itemInfo = null;
	int minSellValue = 0;
	int maxSellValue = 0;
	#endregion

	#region Public_Method
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init( panel, data );
		InitItemSellPanel();
		SetItemSellPanel( ( long )data.relayValue );
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Destroy()
	{
		base.Destroy();
	}
	
	public override void Hide()
	{
		base.Hide();
	}

	public override void OnEscape()
	{
		CloseClick();
	}
	#endregion

	#region Local_Method
	void InitItemSellPanel()
	{
		itemInfo = null;
	}

	void SetItemSellPanel( long ItemID )
	{
		itemInfo = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID( ItemID );
		//Material Check
		if( itemInfo == null )
		{
			//Can not make Packet　- > ItemListPanel close
			CloseClick();
			return;
		}

		//Material Item Set
		RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID( itemInfo.idx );
		RowDataContainer.LDColor.DataSegment dataC = TableManager.GetLDColorByID( data.ItemSubType );
		nameLabel.color = Util.GetLDColor( dataC );
		nameLabel.text = data.Name;
		// Inserts the owned count into the localized tooltip text.
		hasCountLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Tooltip_UI_01", false ), itemInfo.count.ToString() );
		
		//SetData
		Util.RemoveAllChild( itemRoot, false );
		GameObject itemRootObj = NGUITools.AddChild( itemRoot, common_ItemObj );
		itemRootObj.GetComponent<Common_Item>().SetItemDataNoNameAndColorBG( data, string.Empty, false, 0 );
		descLabel.text = TextInterpretor.LDStringParser.Format( data.Description );
		
		//Slider Info Set
		SetSliderInfo();
	}

	void SetSliderInfo()
	{
		minSellValue = 1;
		if( itemInfo != null )
		{
			// The upper bound is the whole stack, so owning 10 gives a slider from 1 to 10.
			maxSellValue = itemInfo.count;
		}
		
		// Owning 10 means 10 steps. A stack of 1 gives one step, and the count stays 1.
		sellSlider.numberOfSteps = ( maxSellValue - minSellValue ) + 1;
		sellSlider.value = 0;
		SliderValueChange();
		
		sellSliderMinLabel.text = minSellValue.ToString();
		sellSliderMaxLabel.text = maxSellValue.ToString();
		SetSellButton();
	}
	
	public void SliderValueChange()
	{
		// Same mapping as the slider steps: with 10 owned, value 1 gives ceil(9) plus 1, which is
		// 10.
		int sellValue = Mathf.CeilToInt( sellSlider.value * ( maxSellValue - minSellValue ) ) + minSellValue;
		sellSliderCurLabel.text = sellValue.ToString();
		SetSellButton();
	}
	
	void SetSellButton()
	{
		UIEventListener.Get( sellButton ).onClick = SellClick;
		int sellValue = Mathf.CeilToInt( sellSlider.value * ( maxSellValue - minSellValue ) ) + minSellValue;
		
		if( itemInfo != null )
		{
			RowDataContainer.ItemList.DataSegment dataM = TableManager.GetItemListByItemID( itemInfo.idx );
			// The price is shown only when SellType is 1, as the count times SellValue in gold.
			if( dataM.SellType == 1 )
			{
				Singleton<GameManager>.instance.UIManager.SetIcon( sellIconSprite, Util.GetCurrencyIconSpriteName( ( int )LDEnum.MONEY.GOLD, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
				// "###,##0" groups thousands, so 12345 shows as 12,345 and zero shows as 0.
				sellCountLabel.text = ( sellValue * dataM.SellValue ).ToString( "###,##0" );
			}
		}
	}
	
	void SellClick( GameObject go )
	{
		int sellValue = Mathf.CeilToInt( sellSlider.value * ( maxSellValue - minSellValue ) ) + minSellValue;
		if( itemInfo != null )
		{
			WELVAVEX.EFItemSell.Req request = new WELVAVEX.EFItemSell.Req();
			// Sends the item id with the chosen count.
			request.idx = itemInfo.idx;
			request.count = sellValue;
			request.SetCallBack( ItemSell );
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
		}
	}

	void ItemSell( string data )
	{
		{
			NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[ ( int )SYSTEM_SOUND.TradeItem ] );
			WELVAVEX.EFItemSell.Ack result = NJson.Decode< WELVAVEX.EFItemSell.Ack >( data );
			// The stored count and assets come from the reply before the view reloads.
			Singleton<GameManager>.instance.NetdataManager.SetAccItem( result.idx, result.count );
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList( result.asset, 0, 0, 0 );
			// Reloading re-reads the item, and if the lookup now returns null the panel closes.
			SetItemSellPanel( result.idx );  //View Data Refresh
			UIDirectionManager.ShowUIEff( gameObject, ResourceManager.LoadPrefap( "UI/Effect/eff_UI_buying_gold" ),
			Variable.GetVector3( 0, -250, -100 ), Variable.GetVector3( 0, 180, 0 ), 100, 10 );
		}
	}
	#endregion
}
