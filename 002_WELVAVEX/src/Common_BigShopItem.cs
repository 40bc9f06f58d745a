/*
 * Sets up the larger shop item after the base setup. It hides the bonus popup first, then replaces
 * the count text with the benefit description and shows the popup with the bonus type, but only
 * where those fields hold a value. Finally it resizes the icon and assigns it.
 */
using RowDataContainer;
using System.Runtime.CompilerServices;
using TextInterpretor;
using UnityEngine;

public class Common_BigShopItem : Common_ShopItem
{
	public GameObject popupGroup;

	public UILabel popupLabel;

	public override void SetShopItemByGoodsData(Goods.DataSegment _goodsData)
	{
		base.SetShopItemByGoodsData(_goodsData);
		this.popupGroup.gameObject.SetActive(false);
		// The string "0" counts as no value here, the same as null or empty.
		if (!string.IsNullOrEmpty(this.goodsData.Benefit_Description) && this.goodsData.Benefit_Description != "0")
		{
			this.itemCountSprite.text = LDStringParser.Format(this.goodsData.Benefit_Description, new object[0]);
		}
		if (!string.IsNullOrEmpty(this.goodsData.Bonus_Type) && this.goodsData.Bonus_Type != "0")
		{
			this.popupGroup.gameObject.SetActive(true);
			this.popupLabel.text = LDStringParser.Format(this.goodsData.Bonus_Type, new object[0]);
		}
		this.itemIconSprite.width = 90;
		this.itemIconSprite.height = 90;
		GameManager.instance.UIManager.SetIcon(this.itemIconSprite, this.goodsData.Icon);
	}
}
