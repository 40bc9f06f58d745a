/*
 * Lets the player combine one owned material item into the parent item it belongs to, using a
 * slider to choose how many. Init takes an item id as a long relay value, looks up the owned item,
 * and closes the panel if none is found. The parent item and the per-combine material and gold
 * costs come from table lookups keyed by the parent id. The slider label, the cost label and the
 * button all derive the count with the same formula. The server reply updates the stored items and
 * assets, shows a reward panel and closes this one.
 */
using UnityEngine;

public class ItemMakePanel : BasePanel
{
	#region INNER_DATA
	public UILabel nameLabel = null;
	//Before Combine
	public GameObject prevItemRoot = null;
	public UILabel prevItemCountLabel = null;
	//After Combine
	public GameObject nextItemRoot = null;
	public GameObject common_ItemObj = null;
	//Combine Slider
	public UISlider makeSlider = null;
	public UILabel makeSliderMinLabel = null;
	public UILabel makeSliderCurLabel = null;
	public UILabel makeSliderMaxLabel = null;
	//Button
	public GameObject makeButton = null;
	public UISprite makeIconSprite = null;
	public UILabel makeCountLabel = null;

	WELVAVEX.Item itemInfo = null;
	int minCombineValue = 0;
	int maxCombineValue = 0;
	/// <summary>
	/// Parent item id found from the material. It stays long.MinValue until SetItemMakePanel sets
	/// it.
	/// </summary>
	private long ParentMaterialItemID = long.MinValue;
	#endregion

	#region Public_Method
	public override void Init( UI_PANEL panel, BaseUIRelayData data )
	{
		base.Init( panel, data );
		InitItemMakePanel();
		SetItemMakePanel( ( long )data.relayValue );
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
	void InitItemMakePanel()
	{
		itemInfo = null;
	}

	void SetItemMakePanel( long ItemID )
	{
		itemInfo = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID( ItemID );
		//Material Check
		if( itemInfo == null )
		{
			//Can not make Packet　- > ItemListPanel close
			CloseClick();
			return;
		}

		// Must be set before the table lookups below, which all key on the parent id.
		ParentMaterialItemID = TableManager.GetParentItemIDByOneMaterialChild( itemInfo.idx );

		//Material Item Set
		RowDataContainer.ItemList.DataSegment data = TableManager.GetItemListByItemID( itemInfo.idx );
		RowDataContainer.LDColor.DataSegment dataC = TableManager.GetLDColorByID( data.ItemSubType );
		nameLabel.color = Util.GetLDColor( dataC );
		nameLabel.text = data.Name;

		//Material Item Count Set
		RowDataContainer.Materials_Improvement.DataSegment dataM = TableManager.GetMaterialsImprovementByParts( ParentMaterialItemID );
		// dataM.Material is indexed by the material's item id to get how many are needed per
		// combine. The owned count gets one color tag when it meets that need and another when it
		// falls short.
		if( Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID( itemInfo.idx ) >= dataM.Material[ itemInfo.idx ] )
		{
			prevItemCountLabel.text = "[72FF00]" + Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID( itemInfo.idx ) + "[-]/[999999]" + dataM.Material[ itemInfo.idx ] + "[-]";
		}
		else
		{
			prevItemCountLabel.text = "[FF2424]" + Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID( itemInfo.idx ) + "[-]/[999999]" + dataM.Material[ itemInfo.idx ] + "[-]";
		}
		
		//Before Combine Item SetData
		Util.RemoveAllChild( prevItemRoot, false );
		GameObject before_ItemObj = NGUITools.AddChild( prevItemRoot, common_ItemObj );
		// The left slot shows the material. The right slot shows the parent item, with its name
		// moved below and wrapped in a color tag.
		before_ItemObj.GetComponent<Common_Item>().SetItemDataNoNameAndColorBG( data, string.Empty, false, 0 );
		
		//After Combine Item SetData
		RowDataContainer.ItemList.DataSegment next_Data = TableManager.GetItemListByItemID( ParentMaterialItemID );
		Util.RemoveAllChild( nextItemRoot, false );
		GameObject next_ItemObj = NGUITools.AddChild( nextItemRoot, common_ItemObj );
		next_ItemObj.GetComponent<Common_Item>().SetItemData( next_Data, 0, false );
		next_ItemObj.GetComponent<Common_Item>().itemNameGroup.transform.localPosition = Variable.GetVector3( 0, -78, 0 );
		next_ItemObj.GetComponent<Common_Item>().itemNameLabel.text = "[999999]" + next_ItemObj.GetComponent<Common_Item>().itemNameLabel.text + "[-]";
		
		//Slider Info Set
		SetSliderInfo();
	}

	void SetSliderInfo()
	{
		minCombineValue = 1;
		if( itemInfo != null )
		{
			RowDataContainer.Materials_Improvement.DataSegment dataM = TableManager.GetMaterialsImprovementByParts( ParentMaterialItemID );
			// Integer division gives whole combines: owning 7 with 3 needed per combine gives 2.
			int maxCombineValue_01 = itemInfo.count / dataM.Material[ itemInfo.idx ];
			maxCombineValue = maxCombineValue_01;
		}
		
		// With nothing to combine, min drops to 0, so the slider has a single step showing 0.
		if( maxCombineValue == 0 )
		{
			minCombineValue = 0;
		}
		
		// With min 1 and max 5 the slider has 5 steps, and value 0 maps to 1 combine.
		makeSlider.numberOfSteps = ( maxCombineValue - minCombineValue ) + 1;
		makeSlider.value = 0;
		SliderValueChange();
		
		makeSliderMinLabel.text = minCombineValue.ToString();
		makeSliderMaxLabel.text = maxCombineValue.ToString();
		SetCombineButton();
	}

	public void SliderValueChange()
	{
		// Maps the 0..1 slider value onto min..max. With min 1, max 5 and value 0.5, ceil(2) plus
		// 1 gives 3.
		int combineValue = Mathf.CeilToInt( makeSlider.value * ( maxCombineValue - minCombineValue ) ) + minCombineValue;
		makeSliderCurLabel.text = combineValue.ToString();
		SetCombineButton();
	}

	void SetCombineButton()
	{
		UIEventListener.Get( makeButton ).onClick = CombineClick;
		int combineValue = Mathf.CeilToInt( makeSlider.value * ( maxCombineValue - minCombineValue ) ) + minCombineValue;

		if( itemInfo != null )
		{
			RowDataContainer.Materials_Improvement.DataSegment dataM = TableManager.GetMaterialsImprovementByParts( ParentMaterialItemID );
			Singleton<GameManager>.instance.UIManager.SetIcon( makeIconSprite, Util.GetCurrencyIconSpriteName( ( int )LDEnum.MONEY.GOLD, 0, ICON_SPRITE_SIZE.SMALL_SPRITE ) );
			
			// The button works only when at least one combine is possible.
			makeButton.collider.enabled = maxCombineValue > 0;
			makeButton.GetComponent<UIButton>().EnableColor( maxCombineValue > 0 );
			
			// Gold cost scales with the count: 3 combines at 200 gold each cost 600.
			int needMoney = combineValue * dataM.Gold;
			Util.RegistCurrencyButton( ( int )LDEnum.MONEY.GOLD, needMoney, 0, makeButton, CombineClick );
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel( makeCountLabel, ( int )LDEnum.MONEY.GOLD, needMoney, 0, false );
		}
	}

	void CombineClick( GameObject go ) 
	{
		// The count is recomputed from the slider at click time, not read from a stored value.
		int combineValue = Mathf.CeilToInt( makeSlider.value * ( maxCombineValue - minCombineValue ) ) + minCombineValue;
		
		WELVAVEX.EFItemMake.Req request = new WELVAVEX.EFItemMake.Req();
		// The request names the item to make, not the material, plus how many to make.
		request.itemId = ParentMaterialItemID;
		request.count = combineValue;
		request.SetCallBack( ItemMakeCallback );
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request);
	}

	void ItemMakeCallback( string data )
	{
		{
			WELVAVEX.EFItemMake.Ack result = NJson.Decode< WELVAVEX.EFItemMake.Ack >( data );
			NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[ ( int )SYSTEM_SOUND.TradeItem ] );
			
			// The gained item, consumed materials and assets are written before the effect, the
			// reward panel and the close.
			Singleton<GameManager>.instance.NetdataManager.SetCItemInfo( result.gain );
			Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList( result.costs );
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo( result.asset );
			
			UIDirectionManager.ShowUIEff( gameObject, ResourceManager.LoadPrefap( "UI/Effect/eff_UI_buying_gold" ),
			Variable.GetVector3( 0, -250, -100 ), Variable.GetVector3( 0, 180, 0 ), 100, 10 );
			
			// Gain, spent materials and assets are stored before the reward panel opens, so it
			// reads the updated values. Type 3 is the reward panel's single-item view.
			Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.COMMON_REWARD_PANEL, new BaseUIRelayData( UI_PANEL.COMMON_REWARD_PANEL, new object[] { 3, result.gain } ) );
			
			CloseClick();
		}
	}
	#endregion
}
