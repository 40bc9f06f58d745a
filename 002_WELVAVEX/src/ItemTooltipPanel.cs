/*
 * Shows a tooltip for one goods entry. Init unpacks the relay data, fills the name, owned count,
 * icon and description, then binds the close controls. Close button, outline and escape all close
 * the panel.
 */
using UnityEngine;
using JsonFx.Json;

public class ItemTooltipPanel : BasePanel
{
    public GameObject closeButton; 
    public GameObject outlineButton;

	public UILabel nameLabel;
	public UILabel hasCountLabel;

	public UISprite iconSprite;

	public UILabel descTitleLabel;
	public UILabel descLabel;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		// relayValue must be an object array holding at least three boxed ints, or the casts below
		// fail.
		object[] goodsBundle = data.relayValue as object[];

		// 1 - 타입
		// 2 - 교환비
		// 3 - 물품 번호
		int goodsGoodsType = (int)goodsBundle[0];
		int relativeValue = (int)goodsBundle[1];
		int goodsId = (int)goodsBundle[2];

		nameLabel.text = Util.GetCurrencyName(goodsGoodsType, goodsId);
		// The owned amount is inserted into a localized format string.
		hasCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Tooltip_UI_01", false), Singleton<GameManager>.instance.NetdataManager.GetCurrency(goodsGoodsType, goodsId).ToString());

		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(goodsGoodsType, goodsId, ICON_SPRITE_SIZE.SMALL_SPRITE));
		
		descTitleLabel.text = TableManager.ParseUICode("Shop_UI_47", true);
		descLabel.text = LDStringWrapper.GoodsDescriptionParse(goodsGoodsType, relativeValue, goodsId);

		if(goodsGoodsType == (int)GOODS_TYPE.ITEM)
		{
			var item = TableManager.GetItemListByItemID(goodsId);
			if ((item != null) && item.ItemType == ITEM_TYPE.TICKET)
			{
				// Ticket items blank the owned count that was set above, so this check must run
				// after that assignment.
				hasCountLabel.text = string.Empty;
			}
		}
		UIEventListener.Get(closeButton).onClick = delegate (GameObject go) {
            CloseClick();
        };
        // Clicking the outline area also closes the tooltip.
        UIEventListener.Get(outlineButton).onClick = delegate (GameObject go) {
            CloseClick();
        };
	}

    public override void OnEscape()
    {
        CloseClick();
    }
}
