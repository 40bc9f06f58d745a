/*
 * Shows a purchase popup for one shop product and sends the purchase when its buy button is
 * pressed. After Init hides every child popup, the caller picks one setup method: SetGoodsInfo for
 * server-listed goods, SetGoodsData for table goods, SetSaleShopData for discount offers, or
 * SetAddSlot for slot expansion. Each setup activates one child popup, keeps it in shopBasePopup,
 * fills it and registers its buyButton through Util.RegistCurrencyButton with a purchase handler
 * and BuyNotAbleClick. The purchase handlers read categoryType and whichever of goodsInfo or
 * goodsData the setup stored, so a setup call has to come before any click.
 */
using UnityEngine;

// point 상점 팝업창에 대한 클래스
public class ShopPopupPanel : BasePanel
{
    public GameObject shopItemPopupObj;                             //상품 정보 프리팹(Item)
    public GameObject shopJewelPopupObj;                            //상품 정보 프리팹(Jewel)
    public GameObject shopSpiritPopupObj;                           //상품 정보 프리팹(Spirit)
    public GameObject shopCharacterPopupObj;                        //상품 정보 프리팹(Character)
    public GameObject shopGoodsPopupObj;                            //상품 정보 프리팹(Goods)
    public GameObject shopAddSlotPopupObj;                          //상품 정보 프리팹(AddSlot)
    public GameObject shopDiaPopupObj;                              //상품 정보 프리팹(Dia)
    public GameObject shopSalePopupObj;                             //파격할인 정보 프리팹(Sale)
    public GameObject shopNeedItemPopupObj;

    [HideInInspector] 
    public ShopBasePopup shopBasePopup;
    private WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo;                         // 상품 정보 (shopItem)
    private RowDataContainer.Goods.DataSegment goodsData;                  // 다이아 상품 정보 (shopDia) , 재화 상품 정보 (shopGoods) 
    /// <summary>
    /// Stays -1 until a setup method runs; it is the category sent with ShopBuy and with the
    /// slot-expansion request.
    /// </summary>
    private int categoryType = -1;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Both product references are cleared and every child popup is hidden, so only the one the
        // later setup call activates is visible.
        goodsInfo = null;
        goodsData = null;

        shopAddSlotPopupObj.SetActive(false);
        shopSpiritPopupObj.SetActive(false);
        shopCharacterPopupObj.SetActive(false);
        shopItemPopupObj.SetActive(false);
        shopJewelPopupObj.SetActive(false);
        shopGoodsPopupObj.SetActive(false);
        shopDiaPopupObj.SetActive(false);
        shopSalePopupObj.SetActive(false);
        shopNeedItemPopupObj.SetActive(false);
    }

    // 상점 상품 정보셋 ( Item 관련 )
    public void SetGoodsInfo(WELVAVEX.EFShopGetGoods.Ack.Goods _goodsInfo, int _categoryType)
    {
        categoryType = _categoryType;
        goodsInfo = _goodsInfo;

        // The branches are tried in order: these three type codes use the character popup, item
        // goods whose item row has ItemType 14 use the jewel popup, item goods that some character
        // group needs as equipment use the need-item popup, and everything else uses the generic
        // item popup.
        if (goodsInfo.type == 9 || goodsInfo.type == 21 || goodsInfo.type == 8001)        //캐릭터 패키지
        {

            shopBasePopup = shopCharacterPopupObj.GetComponent<ShopBasePopup>();

        }
        else if (goodsInfo.type == (int)WELVAVEX.EFShopGetGoods.GOODS_TYPE.GOODS_TYPE_ITEM && TableManager.GetItemListByItemID(goodsInfo.value) != null && TableManager.GetItemListByItemID(goodsInfo.value).ItemType == 14)        //보옥       
        {
            shopBasePopup = shopJewelPopupObj.GetComponent<ShopBasePopup>();
        }
        else if (goodsInfo.type == (int)WELVAVEX.EFShopGetGoods.GOODS_TYPE.GOODS_TYPE_ITEM && TableManager.GetCharGrpListByNeedEquipItemID(goodsInfo.value) != null)       //필요장비아이템
        {
            shopBasePopup = shopNeedItemPopupObj.GetComponent<ShopBasePopup>();
        }
        else
        {
            shopBasePopup = shopItemPopupObj.GetComponent<ShopBasePopup>();
        }
        shopBasePopup.gameObject.SetActive(true);
        shopBasePopup.SetShopItemPopup(goodsInfo);

        // Price and currency come straight from the server goods entry; the two handlers passed
        // are the purchase path and BuyNotAbleClick, which only closes the panel.
        Util.RegistCurrencyButton(goodsInfo.currency, goodsInfo.price, 0/*유료 상품이기 때문에 체크필요 없음*/, shopBasePopup.buyButton,
            GoodsInfoBuyClick, BuyNotAbleClick);
    }

    //상점 상품 정보셋(!Item 관련)
    public void SetGoodsData(RowDataContainer.Goods.DataSegment _goodsData, int _categoryGroup)
    {
        // categoryType comes from the row's own Category; _categoryGroup only chooses between the
        // Dia popup and the goods popup.
        categoryType = _goodsData.Category;
        goodsData = _goodsData;

        if (_categoryGroup == (int)CATEGORY_GROUP.CATEGORY_GROUP_DIA)      // Dia
        {
            shopBasePopup = shopDiaPopupObj.GetComponent<ShopBasePopup>();
        }
		else  // 재화 Goods
        {
            shopBasePopup = shopGoodsPopupObj.GetComponent<ShopBasePopup>();
        }
        shopBasePopup.gameObject.SetActive(true);
        shopBasePopup.SetShopItemPopup(goodsData);

        // The button price comes from NetdataManager.GetGoodsPrice rather than from a field of the
        // row.
        int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);

        Util.RegistCurrencyButton(goodsData.Currency, goodsPrice, 0/*유료 상품이기 때문에 체크필요 없음*/, shopBasePopup.buyButton,
            GoodsDataBuyClick, BuyNotAbleClick);
    }

    public void SetSaleShopData(RowDataContainer.InductionPayment.DataSegment _saleData)
    {
        // The sale row points at a goods row through GoodsID1; that goods row supplies the
        // category, currency and price, while the sale row only fills the sale popup.
        RowDataContainer.Goods.DataSegment saleGoodsData = TableManager.GetGoodsByIndex((int)_saleData.GoodsID1);
        categoryType = saleGoodsData.Category;
        goodsData = saleGoodsData;

        // Fetched as ShopSalePopup so the cast below can reach SetSaleShopItemPopup, while the
        // field still exposes the shared buyButton.
        shopBasePopup = shopSalePopupObj.GetComponent<ShopSalePopup>();
        shopBasePopup.gameObject.SetActive(true);

        (shopBasePopup as ShopSalePopup).SetSaleShopItemPopup(_saleData);

        int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);

        Util.RegistCurrencyButton(goodsData.Currency,goodsPrice , 0/*유료 상품이기 때문에 체크필요 없음*/, shopBasePopup.buyButton,
            GoodsDataBuyClick, BuyNotAbleClick);
    }


    //상점 슬롯추가 정보셋
    public void SetAddSlot(RowDataContainer.Goods.DataSegment _goodsData, int _categoryGroup)
    {
        // The category is the first category row of the given group, so the group needs at least
        // one row or the [0] index throws.
        categoryType = TableManager.GetShopCategoryByCategoryGroup(_categoryGroup)[0].Category_Type;
        goodsData = _goodsData;
        shopBasePopup = shopAddSlotPopupObj.GetComponent<ShopBasePopup>();
        shopBasePopup.gameObject.SetActive(true);
        shopBasePopup.SetShopItemPopup(goodsData);

        int goodsPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);

        // AddSlotClick replaces the ShopBuy path used by the other setups.
        Util.RegistCurrencyButton(goodsData.Currency, goodsPrice, 0/*유료 상품이기 때문에 체크필요 없음*/, shopBasePopup.buyButton,
            AddSlotClick, BuyNotAbleClick);
    }
    
    void BuyNotAbleClick( GameObject go )
    {
        CloseClick();
    }


    // goods 정보를 이용하여 상점 구매시
    void GoodsInfoBuyClick(GameObject go)
    {        
        // For this jewel case, when Util.CheckJewelEnoughStash(false) returns false the click
        // returns early, nothing is bought and the popup stays open.
        if (goodsInfo.type == 5 && TableManager.GetItemListByItemID(goodsInfo.value) != null && TableManager.GetItemListByItemID(goodsInfo.value).ItemType == 14 &&
            !Util.CheckJewelEnoughStash(false)) // 보옥 
        {
            return;
        }

        // Server goods send -1 as the table index and their idx in the last slot;
        // GoodsDataBuyClick uses the opposite layout.
        Singleton<GameManager>.instance.NetworkManager.ShopBuy(categoryType, -1, goodsInfo.idx);
        CloseClick();
    }
    // data 정보를 이용하여 상점 구매시 (Dia, 재화거래소)
    void GoodsDataBuyClick(GameObject go)
    {
        // 일일구매 횟수 초과체크 
        if(goodsData.Category == 2 && ! Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel( goodsData.Count_Max )  )
        {
            // Only Category 2 rows are checked against Count_Max; a failed check ignores the click
            // and leaves the popup open.
            return;
        }

        Singleton<GameManager>.instance.NetworkManager.ShopBuy(categoryType, goodsData.Index, -1);
        CloseClick();
    }

    void AddSlotClick(GameObject go)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);

        // Only categoryType is sent; the server reply is handled in AddSlotBuyCallback.
        WELVAVEX.EFShopAddSlot.Req req = new WELVAVEX.EFShopAddSlot.Req();
        req.category = categoryType;
        req.SetCallBack(AddSlotBuyCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void AddSlotBuyCallback(string data)
    {
        // The returned assets are stored first, then categoryType is mapped back to its group
        // through the first matching category row, that group's goods are requested again, and the
        // panel closes.
        WELVAVEX.EFShopAddSlot.Ack ack = NJson.Decode<WELVAVEX.EFShopAddSlot.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        int categoryGroup = TableManager.GetShopCategoryByCategoryType(categoryType)[0].Category_Group;

        Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(categoryGroup); ;
        CloseClick();
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
