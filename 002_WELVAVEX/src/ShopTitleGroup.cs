/*
 * Builds the header of the shop panel for the category group the panel has selected: a VIP
 * progress bar for the VIP shop, or a refresh countdown plus a paid renew button for the other
 * handled groups. SetShopTitle is the entry point. It hides every group and then calls one setter,
 * and groups it does not handle leave the header empty. Each countdown setter replaces the single
 * timer layer named "SetShopLeftTime", and when the countdown ends it asks the server for that
 * shop's goods again. The renew button opens a confirmation before sending a renew request. The
 * hidden and dark shops share one setter and fall back to the normal shop once they are no longer
 * available.
 */
using UnityEngine;

using TextInterpretor;

public class ShopTitleGroup : MonoBehaviour
{
	public GameObject vipGroup;
	public GameObject vipItemRoot;
	public GameObject vipItemObj;
	public UISlider vipSlider;
	public UILabel vipPointLabel;
	
	public GameObject leftTimeGroup;
	public UILabel leftTimeLabel;
	public GameObject leftTimeButton;
	public UILabel leftTimeButtonLabel;
	public UISprite leftTimeButtonCurrencyIcon;
	public UILabel leftTimeButtonCurrencyLabel;

	public GameObject closeGroup;
	public UILabel closeLabel;

	/// <summary>
	/// Assigned at the start of every SetShopTitle call, before any timer or button callback that
	/// reads it is registered.
	/// </summary>
	[HideInInspector]
	private ShopPanel shopPanel;

	private void Init()
	{
		vipGroup.SetActive(false);
		leftTimeGroup.SetActive(false);
		closeGroup.SetActive(false);
	}

	public void SetShopTitle(ShopPanel _shopPanel)
	{
		this.shopPanel = _shopPanel;

		Init();
		// HIDDEN_SHOP and DARK_SHOP both go to SetHiddenShopLeftTime, which checks the group again
		// to pick its category. HEART_SHOP maps to the CP setter and POLLEN_SHOP to the multi PvP
		// setter. Any other group leaves all three groups hidden.
		if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.VIP_SHOP)
		{
			SetVipGroup();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.NORMAL_SHOP)
		{
			SetNormalShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.CLAN_SHOP)
		{
			SetClanShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.PVP_SHOP)
		{
			SetPvPShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.HIDDEN_SHOP)
		{
			SetHiddenShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.DARK_SHOP)
		{
			SetHiddenShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.HEART_SHOP)
		{
			SetCPShopLeftTime();
		}
		else if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.POLLEN_SHOP)
		{
			SetMultiPvPShopLeftTime();
		}
	}

	private void SetVipGroup()
	{
		vipGroup.SetActive(true);
		Util.RemoveAllChild(vipItemRoot);
		// Empties the root first so repeated calls keep a single VipItem child.
		VipItem vipItem = NGUITools.AddChild(vipItemRoot, vipItemObj).GetComponent<VipItem>();
		vipItem.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade, false);

		RowDataContainer.VIP.DataSegment myVipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
		// The next grade's Acc_Exp is the bar's target; a null row means no higher grade exists in
		// the table.
		RowDataContainer.VIP.DataSegment nextVipData = TableManager.GetVIPByGrade(myVipData.Grade + 1);

		if(nextVipData != null)
		{
			int myVipPoint = Singleton<GameManager>.instance.NetdataManager.GetVIP().points;
			// Format "###,##0" adds group separators and keeps one digit for zero. For example,
			// 12345 points toward 20000 shows "12,345 / 20,000" and sets the slider to about
			// 0.617.
			vipPointLabel.text = myVipPoint.ToString("###,##0") + " / " + nextVipData.Acc_Exp.ToString("###,##0");
			vipSlider.value = (float)myVipPoint / (float)nextVipData.Acc_Exp;
		}
		else
		{
			// With no next grade, the bar is full and shows the grade's own Acc_Exp on both sides.
			vipPointLabel.text = myVipData.Acc_Exp.ToString("###,##0") + " / " + myVipData.Acc_Exp.ToString("###,##0");
			vipSlider.value = 1.0f;
		}
	}

	private void SetNormalShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime((int)Const.SHOP_RULE.CATEGORY_TYPE.NORMAL_SHOP_LEFT);

		// Removing the layer by name first keeps only one "SetShopLeftTime" timer alive, so
		// switching tabs does not leave an older countdown firing for another shop.
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		// When the countdown ends, the normal shop's goods are requested again. The layer is then
		// cast to LDLabelTimeLayer so it writes the remaining time into leftTimeLabel in
		// hour-minute-second form after the Shop_UI_36 prefix.
		TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.NORMAL_SHOP);
		}, "SetShopLeftTime", leftTime);
		(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType((int)Const.SHOP_RULE.CATEGORY_TYPE.NORMAL_SHOP_LEFT)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);

		// Binds NormalShopRenewClick with the category's renewal currency and price; the trailing
		// number differs per setter, 3 here.
		Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, NormalShopRenewClick, null, 3);

		// When the VIP row's Normal_Shop_Renew flag is not 1, the button text is replaced by
		// Shop_UI_37 formatted with the VIP_Grade_Name that GetMinAbleVipData returns for
		// NORMAL_SHOP_RENEW. The click binding above stays as registered.
		if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Normal_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.NORMAL_SHOP_RENEW).VIP_Grade_Name);
		}

		// Fills the button's currency icon and price label from the same category row.
		SetRenewButton((int)Const.SHOP_RULE.CATEGORY_TYPE.NORMAL_SHOP_LEFT);
	}

	/// <summary>
	/// Same sequence as the normal shop, using the clan category, the CLAN_SHOP refresh, the
	/// Guild_Shop_Renew flag and trailing value 5.
	/// </summary>
	private void SetClanShopLeftTime()
	{
		leftTimeGroup.SetActive(true);
		
		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime((int)Const.SHOP_RULE.CATEGORY_TYPE.CLAN_SHOP_LEFT);

		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.CLAN_SHOP);
		}, "SetShopLeftTime", leftTime);
		(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType((int)Const.SHOP_RULE.CATEGORY_TYPE.CLAN_SHOP_LEFT)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);

		Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, ClanShopRenewClick, null, 5);
		if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Guild_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_GUILD_RENEW).VIP_Grade_Name);
		}

		SetRenewButton((int)Const.SHOP_RULE.CATEGORY_TYPE.CLAN_SHOP_LEFT);
	}

	/// <summary>
	/// Same sequence, using the PvP category, the PVP_SHOP refresh, the PvP_Shop_Renew flag and
	/// trailing value 6.
	/// </summary>
	private void SetPvPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime((int)Const.SHOP_RULE.CATEGORY_TYPE.PVP_SHOP_LEFT);

		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.PVP_SHOP);
		}, "SetShopLeftTime", leftTime);
		(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType((int)Const.SHOP_RULE.CATEGORY_TYPE.PVP_SHOP_LEFT)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);
		
		Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, PVPShopRenewClick, null, 6);
		if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_PVP_RENEW).VIP_Grade_Name);
		}

		SetRenewButton((int)Const.SHOP_RULE.CATEGORY_TYPE.PVP_SHOP_LEFT);
	}


	/// <summary>
	/// Same sequence for the POLLEN_SHOP group, using the multi PvP category and trailing value 20;
	/// its VIP gate reads the PvP_Shop_Renew flag together with SHOP_POLLEN_RENEW for the grade
	/// name.
	/// </summary>
	private void SetMultiPvPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);
		
		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime((int)Const.SHOP_RULE.CATEGORY_TYPE.MULTI_PVP_SHOP_LEFT);
		
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.POLLEN_SHOP);
		}, "SetShopLeftTime", leftTime);
		(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_36") + " : ");
		
		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");
		
		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType((int)Const.SHOP_RULE.CATEGORY_TYPE.MULTI_PVP_SHOP_LEFT)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);
		
		Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, MultiPVPShopRenewClick, null, 20);
		if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_POLLEN_RENEW).VIP_Grade_Name);
		}
		
		SetRenewButton((int)Const.SHOP_RULE.CATEGORY_TYPE.MULTI_PVP_SHOP_LEFT);
	}

	/// <summary>
	/// Runs when the hidden shop countdown ends: it reloads the hidden goods while IsAbleHiddenShop
	/// holds, and otherwise switches the panel to the normal shop.
	/// </summary>
	private void SetHiddenLeftTimeCallback()
	{
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleHiddenShop())
		{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.HIDDEN_SHOP);
		}
		else
		{
			shopPanel.ShowShopPanel((int)Const.SHOP_GROUP_TYPE.NORMAL_SHOP);
		}
	}

	/// <summary>
	/// Dark-shop version of the hidden-shop expiry handler, gated by IsAbleDarkShop.
	/// </summary>
	private void SetDarkLeftTimeCallback()
	{
		if(Singleton<GameManager>.instance.NetdataManager.IsAbleDarkShop())
		{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.DARK_SHOP);
		}
		else
		{
			shopPanel.ShowShopPanel((int)Const.SHOP_GROUP_TYPE.NORMAL_SHOP);
		}
	}

	private void SetHiddenShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		// Defaults to the hidden category and switches to the dark one when the panel is on
		// DARK_SHOP; every later lookup in this method uses this index.
		int leftTime_CategoryIndex = (int)Const.SHOP_RULE.CATEGORY_TYPE.HIDDEN_SHOP_LEFT;
		if(this.shopPanel.curCategoryGroup == (int)Const.SHOP_GROUP_TYPE.DARK_SHOP)
		{
			leftTime_CategoryIndex = (int)Const.SHOP_RULE.CATEGORY_TYPE.DARK_SHOP_LEFT;
		}

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime(leftTime_CategoryIndex);

		// The hidden shop always gets a new countdown with the Shop_UI_41 prefix. The dark shop
		// gets one only while leftTime is above zero, so at zero or below no timer is created or
		// removed here.
		if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.HIDDEN_SHOP_LEFT)
		{
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
			TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
				SetHiddenLeftTimeCallback();
			}, "SetShopLeftTime", leftTime);
			(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");
		}
		else if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.DARK_SHOP_LEFT && leftTime > 0)
		{
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
			TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
				SetDarkLeftTimeCallback();
			}, "SetShopLeftTime", leftTime);
			(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");
		}

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType(leftTime_CategoryIndex)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);

		// Both shops bind HiddenShopRenewClick, which renews shopPanel.curCategoryGroup and so
		// covers both hidden and dark; they differ only in the trailing value, 4 or 17.
		if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.HIDDEN_SHOP_LEFT)
		{
			Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, HiddenShopRenewClick, null, 4);
		}
		else if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.DARK_SHOP_LEFT)
		{
			Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, HiddenShopRenewClick, null, 17);
		}
		// The VIP gate reads Secret_Shop_Renew for the hidden shop and Dark_Shop_Renew for the
		// dark shop.
		if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.HIDDEN_SHOP_LEFT)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Secret_Shop_Renew != 1)
			{
				leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_SECRET_RENEW).VIP_Grade_Name);
			}
		}
		else if(leftTime_CategoryIndex == (int)Const.SHOP_RULE.CATEGORY_TYPE.DARK_SHOP_LEFT)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Dark_Shop_Renew != 1)
			{
				leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_DARK_RENEW).VIP_Grade_Name);
			}
		}

		SetRenewButton(leftTime_CategoryIndex);
	}

	/// <summary>
	/// Countdown setter for HEART_SHOP, using the CP category, the Heart_Shop_Renew flag, the
	/// Shop_UI_41 prefix and trailing value 7.
	/// </summary>
	private void SetCPShopLeftTime()
	{
		leftTimeGroup.SetActive(true);

		float leftTime = Singleton<GameManager>.instance.NetdataManager.GetShopGetGoodsInfoLeftTime((int)Const.SHOP_RULE.CATEGORY_TYPE.CP_SHOP_LEFT);
		
		Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetShopLeftTime");
		TimerLayer timerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((obj)=>{
			Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup((int)Const.SHOP_GROUP_TYPE.HEART_SHOP);
		}, "SetShopLeftTime", leftTime);
		(timerLayer as LDLabelTimeLayer).SetLDLabelTimeLayer(leftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, TableManager.ParseUICode("Shop_UI_41") + " : ");

		leftTimeButtonLabel.text = TableManager.ParseUICode("Shop_UI_40");

		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType((int)Const.SHOP_RULE.CATEGORY_TYPE.CP_SHOP_LEFT)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);
		
		Util.RegistCurrencyButton(shopCategoryData.Renewal_Currency, renewalPrice, 0, leftTimeButton, CPShopRenewClick, null, 7);
		if(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Heart_Shop_Renew != 1)
		{
			leftTimeButtonLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_37", false), TableManager.GetMinAbleVipData((int)Const.VIP_TYPE.SHOP_HEART_RENEW).VIP_Grade_Name);
		}

		SetRenewButton((int)Const.SHOP_RULE.CATEGORY_TYPE.CP_SHOP_LEFT);
	}

	private void SetRenewButton(int categoryType)
	{
		// Looks up the first row for the given category type again and puts its renewal currency
		// icon and price on the button's own icon and label.
		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType(categoryType)[0];
		Singleton<GameManager>.instance.UIManager.SetIcon(leftTimeButtonCurrencyIcon, Util.GetCurrencyIconSpriteName(shopCategoryData.Renewal_Currency, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));

		var renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(leftTimeButtonCurrencyLabel, shopCategoryData.Renewal_Currency, renewalPrice, 0, false);
	}

	/// <summary>
	/// These handlers ignore the clicked object and pass a fixed shop group to RenewReq;
	/// HiddenShopRenewClick instead uses the panel's current group.
	/// </summary>
	private void CPShopRenewClick(GameObject go)
	{
		RenewReq((int)Const.SHOP_GROUP_TYPE.HEART_SHOP);
	}

	private void HiddenShopRenewClick(GameObject go)
	{
		RenewReq(shopPanel.curCategoryGroup);
	}

	private void NormalShopRenewClick(GameObject go)
	{
		RenewReq((int)Const.SHOP_GROUP_TYPE.NORMAL_SHOP);
	}

	private void PVPShopRenewClick(GameObject go)
	{
		RenewReq((int)Const.SHOP_GROUP_TYPE.PVP_SHOP);
	}

	private void MultiPVPShopRenewClick(GameObject go)
	{
		RenewReq((int)Const.SHOP_GROUP_TYPE.POLLEN_SHOP);
	}

	private void ClanShopRenewClick(GameObject go)
	{
		RenewReq((int)Const.SHOP_GROUP_TYPE.CLAN_SHOP);
	}

	private void RenewReq(int categoryGroup)
	{
		// The category comes from the first goods row of the group rather than from a
		// CATEGORY_TYPE constant, and that category's row then gives the renewal currency and
		// price.
		int categoryId = TableManager.GetGoodsByShopGroupType(categoryGroup)[0].Category;
		RowDataContainer.ShopCategory.DataSegment shopCategoryData = TableManager.GetShopCategoryByCategoryType(categoryId)[0];
		int renewalPrice = Singleton<GameManager>.instance.NetdataManager.GetShopRenewalPrice(shopCategoryData);

		// Asks for confirmation, passing the currency name and price as the two message arguments.
		// Only the confirm action sends the goods request, with an extra argument of 1 that the
		// timer-driven refresh does not pass. The cancel callback is null.
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Reset_Shop", new object[2]{ Util.GetCurrencyName(shopCategoryData.Renewal_Currency), renewalPrice.ToString() }, 
			() => {
				Singleton<GameManager>.instance.NetworkManager.ShopGetGoodsReqByCategoryGroup(categoryGroup, 1);
		}, null);
	}

	public void ShowVipInfo()
	{
		// Opens the VIP info panel and sets it to the player's current grade; the object ShowPanel
		// returns is expected to carry a VipInfoPanel component.
		GameObject go = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_INFO_PANEL);
		VipInfoPanel vipInfoPanel = go.GetComponent<VipInfoPanel>();
		vipInfoPanel.Set(Singleton<GameManager>.instance.NetdataManager.GetVIP().grade);
	}
	
}
