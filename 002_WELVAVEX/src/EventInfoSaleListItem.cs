/*
 * One row of an event sale list. Set shows a goods row's icon, name, discount, regular price and
 * current price. Buying is enabled only while the condition's threshold exceeds the player's event
 * value. SelectBuy asks for confirmation at the current price and sends a shop purchase for the
 * stored goods row. The icon widget is created from a prefab once and reused when the row is set
 * again.
 */
using UnityEngine;

using RowDataContainer;

// event 상점 형태의 리스트 아이템
public class EventInfoSaleListItem : BaseUIObject
{
    public UILabel saleLabel;
    public GameObject iconRoot;
    public UILabel nameLabel;
    public UISprite priceIcon;
    public UILabel priceLabel;
    public UISprite salePriceIcon;
    public UILabel salePriceLabel;
    public GameObject buyEffect;
    public UIButton buyButton;
    public UILabel countLabel;

    public GameObject commonItemPrefab;
    private Common_Item commonItem = null;

    private Goods.DataSegment goodsData = null;

    public void Set(WELVAVEX.Event.Item.Cond cond, Goods.DataSegment goodsData)
    {
        this.goodsData = goodsData;

        // The Common_Item child is loaded and attached, scaled to 0.9, only on the first Set.
        // Later calls reuse it.
        if (commonItem == null)
        {
            // 로컬 데이터(이미지등) 설정.
            commonItem = ResourceManager.LoadPrefap(commonItemPrefab).GetComponent<Common_Item>();

            Util.AttatchChild(commonItem.gameObject, iconRoot, Vector3.one * 0.9f);
        }

        saleLabel.text = Singleton<GameManager>.instance.EventManager.GetDiscountValue(goodsData).ToString() + "%";
        commonItem.SetCurrency(goodsData.Kind, goodsData.Count_Max, (int)goodsData.ID, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
        commonItem.itemNameGroup.SetActive(false);
        nameLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Name);

        Singleton<GameManager>.instance.UIManager.SetIcon(priceIcon, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
        // The regular price label shows the table's Price_Min. The sale label below shows the
        // price from GetGoodsPrice. Both use the goods' currency icon.
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(priceLabel, goodsData.Currency, goodsData.Price_Min, 0);

        Singleton<GameManager>.instance.UIManager.SetIcon(salePriceIcon, Util.GetCurrencyIconSpriteName(goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(salePriceLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), 0);

        // Event value.
        int eventValue = Singleton<GameManager>.instance.EventManager.GetEventValue(cond);
        // The remaining count is thresholdValue minus the event value. For example, threshold 5
        // with value 3 leaves 2 and enables the button, while 5 with 5 gives 0 and disables it.
        // Both branches write the same count text.
        if (cond.thresholdValue - eventValue > 0)
        {
            buyButton.isEnabled = true;
            buyEffect.SetActive(true);
            countLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Induction_Payment_UI_2", false), (cond.thresholdValue - eventValue).ToString());
        }
        else
        {
            buyButton.isEnabled = false;
            buyEffect.SetActive(false);
            countLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Induction_Payment_UI_2", false), (cond.thresholdValue - eventValue).ToString());
        }
    }

    public void SelectBuy()
    {
        // 구매.
        int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData);

        // The purchase request is sent only from the confirmation callback, using the goods'
        // category and index with -1 as the last argument.
        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Sale_Shop_Buy", goodsData.Currency, price,
            new object[1] { goodsData.Name }, () =>
        {
            Singleton<GameManager>.instance.NetworkManager.ShopBuy(goodsData.Category, goodsData.Index, -1);
        });
    }
}
