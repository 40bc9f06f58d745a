/*
 * Fills one shop cell, either from a goods table row or from a goods entry received from the
 * server, and keeps it current. Each fill method starts with Init, which hides the optional parts
 * and clears itemListData, goodsData and goodsInfo, so afterwards only the source that fill sets
 * is non-null. The private Set methods then read whichever source is present, checking goodsData
 * before goodsInfo. Kind or type 5 also loads an item row, which drives the name colour and the
 * item icon. Awake registers two handlers with EventListener and OnDestroy removes them: one
 * re-fills the cell when a goods entry with the same idx arrives, the other re-reads the price.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class Common_ShopItem : MonoBehaviour
{
	public UISprite outlineBgSprite;

	public UISprite itemIconBgSprite;

	public UISprite itemIconSprite;

	public UISprite meterialIconSprite;

	public UILabel itemCountSprite;

	public UILabel nameNormalLabel;

	public UILabel nameGradientLabel;

	public UISprite currencyIconSprite;

	public UILabel currencyCountLabel;

	public GameObject currencySaleGroup;

	public GameObject currencySaleOriginLabel;

	public GameObject currencySaleCurLabel;

	public GameObject selectGroup;

	public GameObject soldGroup;

	public GameObject attributeGroup;

	public UISprite attributeBgSprite;

	public UISprite attributeIconSprite;

	public GameObject tagGroup;

	public UISprite tagIconSprite;

	public UILabel tagLabel;

	public GameObject plusIcon;

	[HideInInspector]
	public RowDataContainer.ItemList.DataSegment itemListData;

	[HideInInspector]
	public RowDataContainer.Goods.DataSegment goodsData;

	[HideInInspector]
	public WELVAVEX.EFShopGetGoods.Ack.Goods goodsInfo;

	/// <summary>
	/// Returns the cell to a blank state before any fill. meterialIconSprite is optional and is
	/// only touched when it is assigned.
	/// </summary>
	private void Init()
	{
		this.nameNormalLabel.gameObject.SetActive(false);
		this.nameNormalLabel.color = Color.white;
		this.nameGradientLabel.gameObject.SetActive(false);
		this.itemIconBgSprite.gameObject.SetActive(false);
		this.itemIconBgSprite.color = Color.white;
		this.currencySaleGroup.SetActive(false);
		this.currencyCountLabel.gameObject.SetActive(true);
		this.attributeGroup.SetActive(false);
		this.soldGroup.SetActive(false);
		this.tagGroup.SetActive(false);
		this.plusIcon.SetActive(false);
		if (this.meterialIconSprite != null)
		{
			this.meterialIconSprite.gameObject.SetActive(false);
		}
		this.itemListData = null;
		this.goodsData = null;
		this.goodsInfo = null;
		this.itemCountSprite.text = string.Empty;
	}

	public virtual void SetShopItemByGoodsData(RowDataContainer.Goods.DataSegment _goodsData)
	{
		this.Init();
		this.goodsData = _goodsData;
		// Kind 5 marks an item: its item row feeds the name colour and the icon, and the plus icon
		// appears when some character group needs the item as equipment.
		if (this.goodsData.Kind == 5)
		{
			this.itemListData = TableManager.GetItemListByItemID(this.goodsData.ID);
			this.plusIcon.SetActive(TableManager.GetCharGrpListByNeedEquipItemID(this.goodsData.ID) != null);
		}
		this.SetName();
		this.SetIcon();
		this.SetCurrency();
		this.SetTag();
		this.SetAttribute();
		// -1 means "take the sold state from goodsInfo", which is null on this path, so the sold
		// mark stays hidden as Init left it.
		this.SetSold(-1);
	}

	public void SetShopItemByGoodsInfo(WELVAVEX.EFShopGetGoods.Ack.Goods _goodsInfo)
	{
		this.Init();
		this.goodsInfo = _goodsInfo;
		if (this.goodsInfo.type == 5)
		{
			this.itemListData = TableManager.GetItemListByItemID(this.goodsInfo.value);
			this.plusIcon.SetActive(TableManager.GetCharGrpListByNeedEquipItemID(this.goodsInfo.value) != null);
		}
		this.SetName();
		this.SetIcon();
		this.SetCurrency();
		this.SetTag();
		this.SetAttribute();
		this.SetSold(-1);
		// The count label is written last, e.g. a count of 3 shows "x 3".
		if (this.goodsInfo != null)
		{
			this.itemCountSprite.text = "x " + this.goodsInfo.count;
		}
	}

	private void Awake()
	{
		// Both handlers stay registered for the life of the object and are removed in OnDestroy
		// with delegates to the same methods.
		EventListener.RegistEvent(new EventListener.OneParameterFunc(this.UpdateGoodsInfo));
		EventListener.RegistEvent(new EventListener.NoParameterFunc(this.UpdateInAppList));
	}

	private void OnDestroy()
	{
		EventListener.RemoveEvent(new EventListener.OneParameterFunc(this.UpdateGoodsInfo));
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.UpdateInAppList));
	}

	private void SetName()
	{
		if (this.goodsData != null)
		{
			// Items use the plain label, tinted by the LDColor row for the item's sub type, and
			// the label stays white from Init when no colour row exists. Every other kind uses the
			// gradient label.
			if (this.goodsData.Kind == 5)
			{
				this.nameNormalLabel.gameObject.SetActive(true);
				this.nameNormalLabel.text = TextInterpretor.LDStringParser.Format(this.goodsData.Name, new object[0]);
				if (this.itemListData != null)
				{
					RowDataContainer.LDColor.DataSegment ldcolorByID = TableManager.GetLDColorByID(this.itemListData.ItemSubType);
					if (ldcolorByID != null)
					{
						this.nameNormalLabel.color = Util.GetLDColor(ldcolorByID);
					}
				}
			}
			else
			{
				this.nameGradientLabel.gameObject.SetActive(true);
				this.nameGradientLabel.text = TextInterpretor.LDStringParser.Format(this.goodsData.Name, new object[0]);
			}
		}
		else if (this.goodsInfo != null)
		{
			// Server entries always show the gradient label, with text derived from the entry's
			// type and value.
			this.nameGradientLabel.gameObject.SetActive(true);
			this.nameGradientLabel.text = Util.GetCurrencyName(this.goodsInfo.type, this.goodsInfo.value);
			if (this.goodsInfo.type == 5)
			{
				RowDataContainer.LDColor.DataSegment ldcolorByID2 = TableManager.GetLDColorByID(this.itemListData.ItemSubType);
				if (ldcolorByID2 != null)
				{
					this.nameNormalLabel.color = Util.GetLDColor(ldcolorByID2);
				}
			}
		}
	}

	private void SetIcon()
	{
		// An item row takes priority over both sources: a gray panel, a tinted background, a 90 by
		// 90 icon, and the material mark when the item is a piece.
		if (this.itemListData != null)
		{
			GameManager.instance.UIManager.SetIcon(this.outlineBgSprite, "gray_gradient_pannel");
			RowDataContainer.LDColor.DataSegment ldcolorByID = TableManager.GetLDColorByID(this.itemListData.ItemSubType);
			if (ldcolorByID != null)
			{
				this.itemIconBgSprite.gameObject.SetActive(true);
				GameManager.instance.UIManager.SetIcon(this.itemIconBgSprite, "material_bg_02");
				this.itemIconBgSprite.color = Util.GetLDColor(ldcolorByID);
			}
			if (this.goodsData != null)
			{
				GameManager.instance.UIManager.SetIcon(this.itemIconSprite, this.goodsData.Icon);
			}
			else
			{
				GameManager.instance.UIManager.SetIcon(this.itemIconSprite, this.itemListData.Image);
			}
			this.itemIconSprite.width = 90;
			this.itemIconSprite.height = 90;
			if (this.meterialIconSprite != null)
			{
				this.meterialIconSprite.gameObject.SetActive(this.itemListData.Piece);
			}
		}
		else if (this.goodsData != null)
		{
			// The sprite picked by GetCurrencyIcon is replaced at once by the row's own Icon, so
			// only the panel, frame and size from SetIconFunc remain.
			this.SetIconFunc(this.goodsData.Kind, this.GetCurrencyIcon(this.goodsData.Kind, (long)this.goodsData.ID));
			GameManager.instance.UIManager.SetIcon(this.itemIconSprite, this.goodsData.Icon);
		}
		else if (this.goodsInfo != null)
		{
			// Type 8 uses a fixed energy sprite instead of a currency lookup.
			if (this.goodsInfo.type == 8)
			{
				this.SetIconFunc(this.goodsInfo.type, "icon_energy_lobby");
			}
			else
			{
				this.SetIconFunc(this.goodsInfo.type, this.GetCurrencyIcon(this.goodsInfo.type, this.goodsInfo.value));
			}
		}
	}

	private void SetIconFunc(int currencyType, string IconName)
	{
		// Type 9 gets a gray panel and a 98 by 98 icon with no background. Every other type gets
		// the blue panel, a tinted twinkle frame and a 59 by 53 icon.
		if (currencyType == 9)
		{
			GameManager.instance.UIManager.SetIcon(this.outlineBgSprite, "gray_gradient_pannel");
			GameManager.instance.UIManager.SetIcon(this.itemIconSprite, IconName);
			this.itemIconSprite.width = 98;
			this.itemIconSprite.height = 98;
		}
		else
		{
			GameManager.instance.UIManager.SetIcon(this.outlineBgSprite, "blue_gradient_pannel");
			this.itemIconBgSprite.gameObject.SetActive(true);
			GameManager.instance.UIManager.SetIcon(this.itemIconBgSprite, "twinkle_frame");
			this.itemIconBgSprite.color = Variable.GetColor(0f, 0.6f, 223f / 255f);
			GameManager.instance.UIManager.SetIcon(this.itemIconSprite, IconName);
			this.itemIconSprite.width = 59;
			this.itemIconSprite.height = 53;
		}
	}

	private void UpdateInAppList()
	{
		// Re-reads only the price; the name, icon and tag stay as they are.
		this.SetCurrency();
	}

	private void SetCurrency()
	{
		if (this.goodsData != null)
		{
			GameManager.instance.UIManager.SetIcon(this.currencyIconSprite, Util.GetCurrencyIconSpriteName(this.goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
			// Currency 4 is priced from the in-app list, keyed by the row's Index, instead of
			// through GetGoodsPrice.
			if (this.goodsData.Currency != 4)
			{
				GameManager.instance.UIManager.SetCurrencyCountLabel(this.currencyCountLabel, this.goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(this.goodsData), 0L, false);
			}
			else
			{
				Debug.Log("SetCurrency : goodsData.Index - " + this.goodsData.Index + " = " + GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goodsData.Index));
				if (GameManager.instance.NetdataManager.GetInAppItemList() != null && GameManager.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goodsData.Index))
				{
					Debug.Log(string.Concat(new object[]
					{
						"currency_symbol - ",
						GameManager.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].currency_symbol,
						" , price - ",
						GameManager.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].price
					}));
					// Shows the currency and the price joined by a space. If there is no list, or
					// no entry for the Index, the label is emptied.
					this.currencyCountLabel.text = GameManager.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].currency + " " + GameManager.instance.NetdataManager.GetInAppItemList()[this.goodsData.Index].price;
				}
				else
				{
					this.currencyCountLabel.text = string.Empty;
				}
			}
		}
		else if (this.goodsInfo != null)
		{
			// Server entries carry their own currency and price.
			GameManager.instance.UIManager.SetIcon(this.currencyIconSprite, Util.GetCurrencyIconSpriteName(this.goodsInfo.currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
			GameManager.instance.UIManager.SetCurrencyCountLabel(this.currencyCountLabel, this.goodsInfo.currency, this.goodsInfo.price, 0L, false);
		}
	}

	private void SetTag()
	{
		// Only table rows get tags, and only for category 2 or category 4; every other cell keeps
		// the tag group hidden from Init.
		if (this.goodsData != null)
		{
			if (this.goodsData.Category == 2)
			{
				this.tagGroup.SetActive(true);
				GameManager.instance.UIManager.SetIcon(this.tagIconSprite, "icon_flat_tag");
				this.tagLabel.text = TableManager.ParseUICode("Shop_UI_26", true);
			}
			else if (this.goodsData.Category == 4)
			{
				this.tagGroup.SetActive(true);
				GameManager.instance.UIManager.SetIcon(this.tagIconSprite, "icon_gift_tag");
				this.tagLabel.text = TableManager.ParseUICode("Shop_UI_28", true);
			}
		}
	}

	private void SetAttribute()
	{
		this.attributeGroup.SetActive(false);
		// Types 9, 21 and 8001 show an attribute icon, read from a character property built from
		// the entry's value.
		if (this.goodsInfo != null && (this.goodsInfo.type == 9 || this.goodsInfo.type == 21 || this.goodsInfo.type == 8001))
		{
			this.attributeGroup.SetActive(true);
			LDCharacterProperty ldcharacterProperty = new LDCharacterProperty(this.goodsInfo.value);
			GameManager.instance.UIManager.SetIcon(this.attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)ldcharacterProperty.Attribute));
		}
	}

	public void SetSold(int sold = -1)
	{
		// An explicit value overrides the entry, and anything other than 1 hides the mark. With
		// -1, the mark follows goodsInfo.sold, and nothing changes when there is no goodsInfo.
		if (sold != -1)
		{
			this.soldGroup.SetActive(sold == 1);
		}
		else if (this.goodsInfo != null)
		{
			this.soldGroup.SetActive(this.goodsInfo.sold == 1);
		}
	}

	public void SetSelect(bool isSelect)
	{
		this.selectGroup.SetActive(isSelect);
	}

	private string GetCurrencyIcon(int currencyType, long value)
	{
		// Types 2 and 6 share one diamond sprite. Other types are looked up with the value
		// narrowed to int.
		if (currencyType == 2 || currencyType == 6)
		{
			return "icon_market_diamond_01";
		}
		return Util.GetCurrencyIconSpriteName(currencyType, (int)value, ICON_SPRITE_SIZE.SMALL_SPRITE);
	}

	private void UpdateGoodsInfo(object _goodsInfo)
	{
		// Cells filled from a table row ignore server updates. The others re-fill only when the
		// incoming idx matches, which also refreshes the sold mark and the count.
		if (this.goodsInfo == null)
		{
			return;
		}
		WELVAVEX.EFShopGetGoods.Ack.Goods goods = _goodsInfo as WELVAVEX.EFShopGetGoods.Ack.Goods;
		if (this.goodsInfo.idx == goods.idx)
		{
			this.SetShopItemByGoodsInfo(goods);
		}
	}

	public void SetAddSlot(int categoryType, int slotNum)
	{
		this.Init();
		// Takes the first row in goods category 26 whose Kind equals categoryType and whose ID
		// equals slotNum. That row supplies only the currency and the price; the name and the icon
		// below are fixed.
		RowDataContainer.Goods.DataSegment[] goodsByCategory = TableManager.GetGoodsByCategory(26);
		for (int i = 0; i < goodsByCategory.Length; i++)
		{
			if (goodsByCategory[i].Kind == categoryType && goodsByCategory[i].ID == slotNum)
			{
				this.goodsData = goodsByCategory[i];
				break;
			}
		}
		this.nameGradientLabel.gameObject.SetActive(true);
		this.nameGradientLabel.text = TableManager.ParseUICode("Shop_UI_50", true);
		GameManager.instance.UIManager.SetIcon(this.outlineBgSprite, "gray_gradient_pannel");
		GameManager.instance.UIManager.SetIcon(this.itemIconSprite, "icon_plus");
		// The plus icon is drawn at 140 by 140, larger than any goods icon, and with its own
		// colour.
		this.itemIconSprite.width = 140;
		this.itemIconSprite.height = 140;
		this.itemIconSprite.color = Variable.GetColor(0, 255, 13);
		GameManager.instance.UIManager.SetIcon(this.currencyIconSprite, Util.GetCurrencyIconSpriteName(this.goodsData.Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		GameManager.instance.UIManager.SetCurrencyCountLabel(this.currencyCountLabel, this.goodsData.Currency, GameManager.instance.NetdataManager.GetGoodsPrice(this.goodsData), 0L, false);
	}
}
