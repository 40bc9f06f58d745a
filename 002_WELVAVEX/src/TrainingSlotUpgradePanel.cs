/*
 * Upgrades one training slot by a single level. Init takes the slot index from the relay data,
 * reads that slot's current level and loads the table rows for that level and the next one, then
 * ShowPanel fills both columns and the price. SelectUpgrade checks funds and sends a level-up
 * request for the slot. SlotUpgradeAck then stores the returned assets and level, refreshes that
 * slot on the training panel and closes this panel.
 */
using UnityEngine;


public class TrainingSlotUpgradePanel : BasePanel
{
	public UILabel curLevelLabel;
	public UISprite curSlotBackground;
	public UILabel curExpLabel;
	public UILabel nextLevelLabel;
	public UISprite nextSlotBackground;
	public UILabel nextExpLabel;

	public UISprite currencyIcon;
	public UILabel currencyLabel;

	private int slotIndex;
	private int slotLevel;

	private RowDataContainer.Training.DataSegment curTraining;
	private RowDataContainer.Training.DataSegment nextTraining;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		slotIndex = (int)data.relayValue;
		slotLevel = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotLevel(slotIndex);
		curTraining = TableManager.GetTraingByLevle(slotLevel);
		// The next level's row supplies both the upgrade price and its currency type, so
		// SelectUpgrade and ShowPanel read everything about the cost from it.
		nextTraining = TableManager.GetTraingByLevle(slotLevel + 1);

		ShowPanel();
	}

	void ShowPanel()
	{
		curLevelLabel.text = TableManager.ParseUICode("Hero_UI_29") + slotLevel.ToString();
		// The table stores outline colours as 0–255 channel values, and dividing by 255 maps them
		// to the 0–1 range, so a channel of 128 becomes about 0.502.
		curSlotBackground.color = Variable.GetColor(curTraining.OutLine_R / 255.0f, curTraining.OutLine_G / 255.0f, curTraining.OutLine_B / 255.0f);
		curExpLabel.text = "EXP : " + curTraining.Training_EXP.ToString();

		nextLevelLabel.text = TableManager.ParseUICode("Hero_UI_30") + (slotLevel + 1).ToString();
		nextSlotBackground.color = Variable.GetColor(nextTraining.OutLine_R / 255.0f, nextTraining.OutLine_G / 255.0f, nextTraining.OutLine_B / 255.0f);
		nextExpLabel.text = "EXP : " + nextTraining.Training_EXP.ToString();

		Singleton<GameManager>.instance.UIManager.SetIcon(currencyIcon, Util.GetCurrencyIconSpriteName(nextTraining.Currency_Type, 0, ICON_SPRITE_SIZE.SMALL_SPRITE));
		currencyLabel.text = nextTraining.Upgrade_Price.ToString();
		// The price is turned red when the player cannot afford it, but the upgrade button stays
		// usable and SelectUpgrade repeats the check.
		if(!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(nextTraining.Currency_Type, nextTraining.Upgrade_Price, 0))
			currencyLabel.color = Color.red;
	}

	public void SelectClose()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL);
	}

	public void SelectUpgrade()
	{
        // Funds are checked again at click time. When they fall short, a message is shown whose
        // confirm action opens the shop for that currency, and no request is sent.
        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(nextTraining.Currency_Type, nextTraining.Upgrade_Price, 0))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(nextTraining.Currency_Type), Util.GetCurrencyName(nextTraining.Currency_Type) },
                () =>
                { Util.ShowCurrencyShop(nextTraining.Currency_Type); });
            return;
        }

		WELVAVEX.EFTrainingLvlUp.Req req = new WELVAVEX.EFTrainingLvlUp.Req();
		req.slot = slotIndex;

		// The server's reply arrives as a raw JSON string in SlotUpgradeAck.
		req.SetCallBack(SlotUpgradeAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	public void SlotUpgradeAck(string data)
	{
		WELVAVEX.EFTrainingLvlUp.Ack ack = NJson.Decode<WELVAVEX.EFTrainingLvlUp.Ack>(data);

		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[(int)UI_SOUND.SLOT_LEVEL_UP]);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

		// The server's level is written into the cached slot list before UpdateSlot runs, so the
		// training panel's refresh reads the new level.
		Singleton<GameManager>.instance.NetdataManager.GetTrainingSlot()[slotIndex].level = ack.level;
		TrainingPanel_N mainhero = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		mainhero.UpdateSlot(slotIndex);

		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL);

		LDNotiManager.SetLocalPushTraining();
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
