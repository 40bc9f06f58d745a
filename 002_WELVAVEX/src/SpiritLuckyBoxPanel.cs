/*
 * Runs the spirit lucky-box shop. Init loads the category 61 goods sorted by Count_Max, binding
 * the smaller one to the single-buy button and the larger one to the multi-buy button. A click
 * checks that the spirit stash has room for that goods' Count_Max, then sends a shop buy request.
 * ShopBuyCallback applies the ack to NetdataManager and the event manager, refreshes the button
 * that was bought, hides the listed objects, and plays a spreading effect and sound while input is
 * blocked. When the effect's lifetime less 1.1 s has passed, it opens the spirit result panel with
 * the ack, and Init and Hide switch the app state UI group in and out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpiritLuckyBoxPanel : BasePanel 
{
	/// <summary>
	/// The goods bound to each button; the buy clicks read Category, Index and Count_Max from them.
	/// </summary>
	RowDataContainer.Goods.DataSegment oneBuyGoddsData;
	RowDataContainer.Goods.DataSegment multiBuyGoddsData;
	/// <summary>
	/// Per category, goods sorted by ascending Count_Max: index 0 is the single buy and index 1 the
	/// multi buy.
	/// </summary>
	Dictionary<int, List<RowDataContainer.Goods.DataSegment>> goodsDataDic = new Dictionary<int, List<RowDataContainer.Goods.DataSegment>>();
	public GameObject BuyButton;
	public GameObject MultiBuyButton;
	public UISprite BuyCostImage;
	public UISprite	MultiBuyCostImage;
	public UILabel BuyLabel;
	public UILabel MultiBuyLabel;
	public UILabel BuyCostLabel;
	public UILabel MultiBuyCostLabel;

	public GameObject	ResultDirectionEffRoot;
	public GameObject	ResultDirectionEffPref;
	//여러개 구입시 연출때 숨길 Object
	public GameObject[]	ReulstDirectionHideObj;
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetSpiritLuckyShopGroup");

		// Category 61 must have at least two goods. Otherwise a missing key throws
		// KeyNotFoundException and a short list throws ArgumentOutOfRangeException on the lookups
		// below.
		AddGoodsDataDic(61, goodsDataDic);
		SetBuyButton(goodsDataDic[61][0]);
		SetMultiBuyButton(goodsDataDic[61][1]);
	}

	public override void Start ()
	{
		base.Start ();
	}

	public override void Hide ()
	{
		base.Hide ();
		// Switches back from the spirit shop group set in Init.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify ("SetUIGroup");
	}

	void AddGoodsDataDic(int categoryType, Dictionary<int, List<RowDataContainer.Goods.DataSegment>> _goodsDataDic)
	{
		RowDataContainer.ShopCategory.DataSegment[] shopGroupData = TableManager.GetShopCategoryByCategoryType(categoryType);
		// Nothing is added when the category or its goods are absent.
		if (shopGroupData != null && shopGroupData.Length > 0)
		{
			RowDataContainer.Goods.DataSegment[] goodsData = TableManager.GetGoodsByCategory(categoryType);
			if (goodsData != null && goodsData.Length > 0)
			{
				List<RowDataContainer.Goods.DataSegment> sortedGoodsData = new List<RowDataContainer.Goods.DataSegment>(goodsData);
				// Sorted ascending so the smallest pack comes first; for example, Count_Max values
				// 10 and 1 end up as [1, 10].
				sortedGoodsData.Sort((GoodsData1, GoodsData2)=>{
					return GoodsData1.Count_Max.CompareTo(GoodsData2.Count_Max);
				});
				
				_goodsDataDic.Add(categoryType, sortedGoodsData);
			}
		}
	}
	
	void SetBuyButton(RowDataContainer.Goods.DataSegment goodsData)
	{
		oneBuyGoddsData = goodsData;
		
		Singleton<GameManager>.instance.UIManager.SetIcon(BuyCostImage, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		// Removing the old cost label first lets SetBuyButton run again after each purchase. The
		// price is reread from NetdataManager on every call.
		Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(BuyCostLabel);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(BuyCostLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, false);
		
		//스핀이 10개 지급됩니다. UI지정텍스트
		BuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_18", false), new object[] { goodsData.Count_Max.ToString() } );
		
		// OneBuyClick is registered as the click handler along with the goods' currency, price and
		// BuyID.
		Util.RegistCurrencyButton(goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, BuyButton, OneBuyClick, null, 0, 2);
	}
	
	void OneBuyClick(GameObject go)
	{
		// Stops here, without sending a request, when the stash can't take Count_Max more spirits.
		if(!Util.CheckSpiritEnoughStash(false, oneBuyGoddsData.Count_Max))
			return ;

		WELVAVEX.EFShopBuyGoods.Req req = new WELVAVEX.EFShopBuyGoods.Req();
		req.category = oneBuyGoddsData.Category;
		req.idx = oneBuyGoddsData.Index;
		req.SetCallBack(ShopBuyCallback);
		// The server's reply arrives in ShopBuyCallback as a JSON string.
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	
	void SetMultiBuyButton(RowDataContainer.Goods.DataSegment goodsData)
	{
		multiBuyGoddsData = goodsData;
		
		Singleton<GameManager>.instance.UIManager.SetIcon(MultiBuyCostImage, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(MultiBuyCostLabel);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MultiBuyCostLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, false);
		
		MultiBuyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_19", false), new object[] { goodsData.Count_Max.ToString() } );
		
		Util.RegistCurrencyButton(goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), goodsData.BuyID, MultiBuyButton, TenBuyClick, null, 0, 2);
	}
	
	void TenBuyClick(GameObject go)
	{
		// Same flow as OneBuyClick, using the multi-buy goods.
		if(!Util.CheckSpiritEnoughStash(false, multiBuyGoddsData.Count_Max))
			return ;

		WELVAVEX.EFShopBuyGoods.Req req = new WELVAVEX.EFShopBuyGoods.Req();
		req.category = multiBuyGoddsData.Category;
		req.idx = multiBuyGoddsData.Index;
		req.SetCallBack(ShopBuyCallback);
		
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	
	void ShopBuyCallback(string data)
	{
		// The ack is applied to NetdataManager first, so the button refresh below reads the state
		// after the purchase.
		WELVAVEX.EFShopBuyGoods.Ack Ack = NJson.Decode<WELVAVEX.EFShopBuyGoods.Ack>(data);
		
		Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(Ack.category, Ack.idx, Ack.limit, false);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem (Ack.vip);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(Ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(Ack.category, Ack.idx);
		Singleton<GameManager>.instance.EventManager.SetEventInfo(Ack.evt);
		
		// A Count_Min above 1 marks the bought goods as the multi pack, so only that button is
		// refreshed.
		if (TableManager.GetGoodsByIndex(Ack.idx).Count_Min > 1)
		{
			SetMultiBuyButton( goodsDataDic[61][1] );
		}
		else
		{
			SetBuyButton( goodsDataDic[61][0] );
		}

		//결과창 이펙트 나오는 동안 숨길 Object끄기
		for(int i = 0; i < ReulstDirectionHideObj.Length; ++i)
		{
			// These stay hidden until OnReulstDirectionHideObj(true) sets them active again.
			ReulstDirectionHideObj[i].SetActive(false);
		}
		//원으로 퍼지는 효과
		GameObject newObj = NGUITools.AddChild(ResultDirectionEffRoot, ResultDirectionEffPref);
		// The effect's SucideItem.LifeTime sets the timer below: the result panel opens 1.1 s
		// before the effect ends, for example at 1.9 s for a 3 s lifetime.
		newObj.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(0);
		//유저의 입력을 막음
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL);
		//이펙트 재생 사운드
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)LobbySoundState.SPIRIT_GAINITEM]);	
		//결과창으로 연결
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj)=>{
			// Nothing happens if bDestroy is set by then. Otherwise the input block shown above is
			// lifted just before the result panel opens.
			if(bDestroy)
				return;
			
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_LUCKY_BOX_RESULT_PANEL, 
			                                             new BaseUIRelayData(UI_PANEL.SPIRIT_LUCKY_BOX_RESULT_PANEL, Ack));
		}, "DelayShowSpiritGetDirection", newObj.GetComponent<SucideItem>().LifeTime - 1.1f, false, false);
	
	}

	/// <summary>
	/// Sets every object that ShopBuyCallback hides to the same active state at once.
	/// </summary>
	public void OnReulstDirectionHideObj(bool IsActive)
	{
		for(int i = 0; i < ReulstDirectionHideObj.Length; ++i)
		{
			ReulstDirectionHideObj[i].SetActive(IsActive);
		}
	}
}
