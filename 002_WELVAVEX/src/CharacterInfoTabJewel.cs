/*
 * Shows a character's three jewel slots and, for the selected slot, a description plus the action
 * buttons that fit its state. Set stacks child panel depths, makes the description widget once and
 * calls ShowJewelSlot, which builds or reuses slot widgets and reselects the remembered slot
 * through SelectJewelSlot. The button handlers open the jewel admin panel or send a promotion
 * request, and the reply to that request only updates stored data. UpdateJewelSlot is registered
 * with EventListener in Start and removed in OnDestroy; it redraws the slots and refreshes the
 * character info panel.
 */
using JsonFx.Json;
using JsonFx.Serialization;
using UnityEngine;
using TrunkBundle;
public class CharacterInfoTabJewel : CharacterInfoTabBase
{
	public GameObject[] jewelSlotRoot;
	public GameObject commonJewelSlotPref;
	public GameObject DescRoot;
	public GameObject commonJewelDescPref;
	Common_JewelDesc commonJewelDesc;
	public UIGrid ButtonGrid;
	public GameObject commonCurrencyButtonPref;
	/// <summary>
	/// 1-based number of the slot whose buttons are shown. It starts at the first slot and is kept
	/// across refreshes, so ShowJewelSlot reselects the same slot each time.
	/// </summary>
	int selectedSlotNum = 1;
	public override void Start()
	{
		EventListener.RegistEvent(UpdateJewelSlot);
	}
	public override void OnDestroy()
	{
		EventListener.RemoveEvent(UpdateJewelSlot);
	}
	public override void Set()
	{
		base.Set();
		// Every UIPanel under this tab, inactive ones included, is stacked just above the
		// character info panel in the order found. With a top depth of 50 and three panels, they
		// get 51, 52 and 53.
		int iTopDepth = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<UIPanel>().depth;
		int iDepthCnt = 0;
		foreach(UIPanel panel in transform.GetComponentsInChildren<UIPanel>(true))
		{
			iDepthCnt ++;
			panel.depth = iTopDepth + iDepthCnt;
		}
		// The description widget is made on the first Set only and reused on every later call.
		if( commonJewelDesc == null )
		{
			commonJewelDesc = NGUITools.AddChild(DescRoot, commonJewelDescPref).GetComponent<Common_JewelDesc>();
			commonJewelDesc.SetShape(1);
		}
		ShowJewelSlot();
	}
	void ShowJewelSlot()
	{
		// Handles slots 1 to 3, so jewelSlotRoot must hold at least three roots.
		for(int i = 0; i < 3; i ++)
		{
			GameObject slot = null;
			// A slot root's first child is reused, so repeated refreshes do not stack extra slot
			// widgets.
			if( jewelSlotRoot[i].transform.childCount == 0 )
			{
				slot = NGUITools.AddChild(jewelSlotRoot[i], commonJewelSlotPref);
			}
			else
			{
				slot = jewelSlotRoot[i].transform.GetChild(0).gameObject;
			}
			// The object name carries the 1-based slot number, which SelectJewelSlot parses back
			// with int.Parse.
			slot.name = (i + 1).ToString();
			WELVAVEX.Jewel jewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, i + 1);
			slot.GetComponent<Common_JewelSlot>().Set(i + 1, jewel);
			// The lock group is hidden here only for an empty slot that can be used. In the other
			// cases it keeps whatever state Common_JewelSlot.Set gave it.
			if( jewel == null &&
			   Singleton<GameManager>.instance.NetdataManager.IsUseAbleJewelSlot(charInfo.charGrp, i + 1) )
			{
				slot.GetComponent<Common_JewelSlot>().lockGroup.SetActive(false);
			}
			// Assigning onClick replaces any earlier handler, so refreshes do not add extra calls.
			UIEventListener.Get(slot).onClick = SelectJewelSlot;
			// Reselecting the remembered slot rebuilds its description and buttons after each
			// refresh.
			if( i == selectedSlotNum - 1 )
			{
				SelectJewelSlot(slot);
			}
		}
	}
	/// <summary>
	/// Rebuilds the description and bottom buttons for the clicked slot, in three cases checked in
	/// order. A slot not yet usable shows the needed level and no buttons. An empty usable slot
	/// gets only an equip button. A filled slot gets buttons chosen by the state mask from
	/// Util.GetJewelState.
	/// </summary>
	void SelectJewelSlot(GameObject go)
	{
		selectedSlotNum = int.Parse(go.name);
		WELVAVEX.Jewel jewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, selectedSlotNum);
		// Old buttons are removed first so only those for the new slot's state remain.
		Util.RemoveAllChild(ButtonGrid.gameObject);
		if( !Singleton<GameManager>.instance.NetdataManager.IsUseAbleJewelSlot(charInfo.charGrp, selectedSlotNum) )
		{
			commonJewelDesc.SetJewelInfo(jewel, null);
			// The level shown comes from the slot table row for this slot number.
			commonJewelDesc.SetCenterLabel(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Enchant_UI_25", false), new object[]{TableManager.GetJewelSlotByIndex(selectedSlotNum).NeedLevel.ToString()}));
			return;
		}
		if( jewel == null )
		{
			commonJewelDesc.SetJewelInfo(jewel, null);
			commonJewelDesc.SetCenterLabel(string.Empty);
			GameObject button = GetBotButton("EquipButton");
			button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_26"), SelectEquipButton);
			return;
		}
		commonJewelDesc.SetJewelInfo(jewel, null);
		// Bits are tested in priority order: bit 2 first, then bits 0 and 1 together, then bit 0
		// alone, and otherwise the last branch. For example, 5 takes the first branch, 3 the
		// second, 1 the third, and 2 or 0 the last.
		int botMask = Util.GetJewelState(jewel, null);
		if( (botMask & (int)(1 << 2)) == (int)(1 << 2) )
		{
			GameObject button = GetBotButton("EquipButton");
			button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton);
		}
		else if( (botMask & (int)((1 << 1) | (1 << 0))) == (int)((1 << 1) | (1 << 0)) )
		{
			GameObject button = GetBotButton("EquipButton");
			button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton);
			GameObject reforgeButton = GetBotButton("ReforgeButton");
			reforgeButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Jewel_5"), SelectReforgeButton, CommonButtonType.Pink);
		}
		else if( (botMask & (int)(1 << 0)) == (int)(1 << 0) )
		{
			GameObject button = GetBotButton("EquipButton");
			button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton);
			// The promotion cost is the first goods row of the jewel cost category, priced by
			// NetdataManager. SelectPromotion reads the same row, so the shown price and the
			// charged price match.
			RowDataContainer.Goods.DataSegment buyData = TableManager.GetGoodsByCategory(GoodsType_Jewel.Cost)[0];
			int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(buyData);
			CurrencyGroup.CurrencySet currencySet = new CurrencyGroup.CurrencySet(buyData.Currency, price);
			GameObject reforgeButton = GetBotButton("ReforgeButton");
			reforgeButton.GetComponent<Common_CurrencyButton>().SetCurrencyOne(TableManager.ParseUICode("Jewel_Craft_08"), currencySet, SelectPromotion, CommonButtonType.Pink);
		}
		else
		{
			GameObject button = GetBotButton("EquipButton");
			button.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Enchant_UI_13"), SelectEquipButton);
			GameObject reforgeButton = GetBotButton("ReforgeButton");
			reforgeButton.GetComponent<Common_CurrencyButton>().SetNoCurrency(TableManager.ParseUICode("Hero_UI_13"), SelectReforgeButton, CommonButtonType.Pink);
		}
		// Only the filled-slot branches reach this; the two early returns above skip it.
		ButtonGrid.Reposition();
		return;
	}
	/// <summary>
	/// Finds a child of ButtonGrid by name or creates one from the currency button prefab, so each
	/// name maps to one button. LDButtonController is added only when the button is created.
	/// </summary>
	GameObject GetBotButton(string name)
	{
		GameObject button = null;
		if( ButtonGrid.transform.Find(name) == null )
		{
			button = NGUITools.AddChild(ButtonGrid.gameObject, commonCurrencyButtonPref);
			button.AddComponent<LDButtonController>();
		}
		else
		{
			button = ButtonGrid.transform.Find(name).gameObject;
		}
		button.name = name;
		return button;
	}
	/// <summary>
	/// Opens the jewel admin panel in EQUIP mode for an empty slot, or in CAHNGE mode with the
	/// current jewel otherwise. Either way it passes the character and the slot number.
	/// </summary>
	void SelectEquipButton(GameObject go)
	{
		WELVAVEX.Jewel beforeJewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, selectedSlotNum);
		if( beforeJewel == null )
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, JewelAdminPanel.Type.EQUIP, null, charInfo, selectedSlotNum));
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, JewelAdminPanel.Type.CAHNGE, beforeJewel, charInfo, selectedSlotNum));
		}
	}
	/// <summary>
	/// Recomputes the state mask from the slot's current jewel rather than relying on which button
	/// was shown. Bits 0 and 1 together lead to super grade up, and bit 0 clear leads to reforge.
	/// Bit 0 set without bit 1 does nothing.
	/// </summary>
	void SelectReforgeButton(GameObject go)
	{
		WELVAVEX.Jewel beforeJewel = Singleton<GameManager>.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, selectedSlotNum);
		int botMask = Util.GetJewelState(beforeJewel, null);
		if( (botMask & (int)((1 << 1) | (1 << 0))) == (int)((1 << 1) | (1 << 0)) )
		{
			// A table result of -1 skips the level check. Say superGrade is 2: the requirement for
			// grade 3 is read, and if it is account level 40 while the account is 35, an error
			// naming 3 and 40 is shown and nothing opens.
			int GetJewelTranscendenceNeedAccountLevel = TableManager.GetJewelTranscendenceNeedAccountLevel(beforeJewel.superGrade+1);
			if( GetJewelTranscendenceNeedAccountLevel != -1 &&
				GetJewelTranscendenceNeedAccountLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level )
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[]{(beforeJewel.superGrade+1).ToString(), GetJewelTranscendenceNeedAccountLevel.ToString()});
				return;
			}
			
			
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, JewelAdminPanel.Type.SUPER_GRADE_UP, beforeJewel, charInfo, selectedSlotNum));
		}
		else if( (botMask & (int)(1 << 0)) != (int)(1 << 0))
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_ADMIN_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_ADMIN_PANEL, JewelAdminPanel.Type.REFORGE, beforeJewel, charInfo, selectedSlotNum));
		}
		return;
	}
	/// <summary>
	/// Charges the promotion price from the first jewel cost goods row. With too little currency, a
	/// message offers to open that currency's shop. Otherwise a buy confirmation sends the
	/// promotion request with JewelPromotion as its callback, reading charInfo and selectedSlotNum
	/// at the moment of confirmation.
	/// </summary>
	void SelectPromotion(GameObject go)
	{
		RowDataContainer.Goods.DataSegment promotionGoodsData = TableManager.GetGoodsByCategory(GoodsType_Jewel.Cost)[0];
		int price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);
		
		if( !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(promotionGoodsData.Currency, price) )
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", 
			                                                               new object[]{Util.GetCurrencyName(promotionGoodsData.Currency), Util.GetCurrencyName(promotionGoodsData.Currency)}, 
			                                                               delegate(){Util.ShowCurrencyShop(promotionGoodsData.Currency);});
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
				"Jewel_Promotion",
				promotionGoodsData.Currency,
				price,
				null,
				delegate()
				{
					WELVAVEX.EFJewelPromotion.Req req = new WELVAVEX.EFJewelPromotion.Req();
					req.charGrp = charInfo.charGrp;
					req.slot = selectedSlotNum;
					req.SetCallBack(JewelPromotion);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				});
		}
	}
	
	/// <summary>
	/// Stores the promoted jewel for the slot named in the reply, plus the new asset totals;
	/// nothing is redrawn here.
	/// </summary>
	void JewelPromotion(string data)
	{
		WELVAVEX.EFJewelPromotion.Ack ack = NJson.Decode<WELVAVEX.EFJewelPromotion.Ack>(data);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISoundListIndex.COMPLETE]);
		Singleton<GameManager>.instance.NetdataManager.SetCharacterJewelSlot(ack.charGrp, ack.slot, ack.jewel);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
	}
	/// <summary>
	/// ShowJewelSlot also reselects the current slot, so its buttons match the new data. The
	/// character info panel is refreshed only when GetPanel returns it.
	/// </summary>
	void UpdateJewelSlot(object _Params)
	{
		ShowJewelSlot();
		if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().SetLeft(CharacterInfoPanel.TAB.JEWEL);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().CheckTabNewLabel();
		}
	}
}
