/*
 * Fills one shop entry from a goods row. SetCashItem stores the row and sets the icon, text
 * labels, an optional bonus group and a ribbon for time-deal or beginner goods, then SetCurrency
 * writes the price. Prices for in-app goods come from a list keyed by goods index. Each item
 * therefore listens for a parameterless event from Awake to OnDestroy and redraws its price when
 * the event fires.
 */
using UnityEngine;

public class CashShopItem : MonoBehaviour
{
	public UISprite IconImage;

	public UILabel BenefitLabel;

	public UILabel VipBonusLabel;

	public UILabel NameLabel;

	public UILabel DescLabel;

	public UISprite CurrencyIcon;

	public UILabel CurrecnyLabel;

	public GameObject RibbonGroup;

	public UISprite RibbonImage;

	public UILabel RibbonLabel;

	public GameObject BonusGroup;

	public UILabel BonusLabel;

	[HideInInspector]
	public RowDataContainer.Goods.DataSegment goodsData;

	public void SetCashItem(RowDataContainer.Goods.DataSegment kgoodsData)
	{
		goodsData = kgoodsData;

		Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(IconImage, goodsData.Icon, 1f);

		// A description of "0" is treated like an empty one and clears the label.
		if(!string.IsNullOrEmpty(goodsData.Benefit_Description) && goodsData.Benefit_Description != "0")
		{
			BenefitLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Benefit_Description);
		}
		else
		{
			BenefitLabel.text = string.Empty;
		}

		VipBonusLabel.text = goodsData.VIP_Point.ToString() + TableManager.ParseUICode("shop_UI_54", true);
		NameLabel.text = goodsData.Name;
		DescLabel.text = TextInterpretor.LDStringParser.Format(goodsData.PopUpName);

		// The bonus and ribbon groups are hidden first, so a reused item does not keep a previous
		// row's state.
		BonusGroup.SetActive(false);
		if(!string.IsNullOrEmpty(goodsData.Bonus_Type) && goodsData.Bonus_Type != "0")
		{
			BonusGroup.SetActive(true);
			BonusLabel.text = TextInterpretor.LDStringParser.Format(goodsData.Bonus_Type);
		}

		RibbonGroup.SetActive(false);
		if(goodsData != null)
		{
			if(goodsData.Category == (int)SHOP_CATEGORY.SHOP_CATEGORY_TIMEDEAL)
			{
				RibbonGroup.SetActive(true);
				Singleton<GameManager>.instance.UIManager.SetIcon(RibbonImage,"icon_flat_tag");
				RibbonLabel.text = TableManager.ParseUICode("Shop_UI_26", true);
			}
			else if(goodsData.Category == (int)SHOP_CATEGORY.SHOP_CATEGORY_BEGINNER)
			{
				RibbonGroup.SetActive(true);
				Singleton<GameManager>.instance.UIManager.SetIcon(RibbonImage,"icon_gift_tag");
				RibbonLabel.text = TableManager.ParseUICode("Shop_UI_28", true);
			}
		}

		SetCurrency();
	}

	void SetCurrency()
	{
		// The event can fire before SetCashItem has stored a row, so a null row leaves the price
		// untouched.
		if(goodsData != null)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(CurrencyIcon,Util.GetCurrencyIconSpriteName(goodsData.Currency,0,ICON_SPRITE_SIZE.SMALL_SPRITE));
			// Goods that are not in-app show the price NetdataManager computes for the row,
			// formatted by currency.
			if(goodsData.Currency != (int)CURRENCY.INAPP) 
			{
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(CurrecnyLabel, goodsData.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsData), 0, false);
			}
			else
			{
				Debug.Log("SetCurrency : goodsData.Index - "+goodsData.Index+" = "+(Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index)) );

				if(Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null &&
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(goodsData.Index))
				{
					Debug.Log("currency_symbol - "+Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency_symbol+" , price - "+Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price);
					// The label shows the entry's currency field, a space and its price. When the
					// list is absent or lacks this index, the label is emptied.
					CurrecnyLabel.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[goodsData.Index].price;
				}
				else
				{
					CurrecnyLabel.text = string.Empty;
				}
			}
		}
	}

	void UpdateInAppList()
	{
		SetCurrency();
	}

	void Awake()
	{
		EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}

	void OnDestroy()
	{
		// A new delegate of the same method and instance compares equal to the one registered in
		// Awake.
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateInAppList));
	}


	void Update()
	{
	}
}
