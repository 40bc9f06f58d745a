using System.Text.Json.Nodes;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Options and account, inventory, visits, training, the jewel forest, tutorials and notices: the
/// screens driven as a player taps them, against the server stand-in.
/// </summary>
public class AccountTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;
	string strKey;

	public AccountTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// A new player at the lobby with its currency bar, whose buttons open the options.
	GameManager Lobby(string strNick)
	{
		Account kMe;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kMe);
		strKey = kGame.NetdataManager.GetSessionKey();
		kGame.NetdataManager.SetCharacterList(NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail", strKey)).characters);
		kGame.UIManager.ShowPanel(UI_PANEL.ASSET_PANEL, new BaseUIRelayData(UI_PANEL.ASSET_PANEL, UI_PANEL.MAIN_PANEL));
		UnityHost.RunFrame();
		return kGame;
	}

	GameManager Options(string strNick)
	{
		GameManager kGame = Lobby(strNick);
		kGame.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SelectOption();
		UnityHost.RunFrame();
		return kGame;
	}

	JsonNode Account()
	{
		return JsonNode.Parse(kServer.Call("EFAccountData", strKey))["account"];
	}

	// The developer console's entry on the player's account (add_seconds moves on the clock that
	// training slots and jewel trees grow on); the account after it.
	JsonNode Cheat(string strCheat, long lValue)
	{
		return JsonNode.Parse(kServer.Call("EFUpdateMyData", strKey, "\"uptDatas\":[{\"key\":\"" + strCheat + "\",\"value1\":\"" + lValue + "\"}]"))["account"];
	}

	static bool Shows(string strPath)
	{
		return UnityHost.Find(strPath) != null || GameObject.Find(strPath) != null;
	}

	// The message popup's text, once it is up.
	static string Message(GameManager kGame)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		return kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().messageLabel.text;
	}

	// The popup's first button, then the popup closing.
	static void Ok(GameManager kGame)
	{
		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.transform.GetChild(0).gameObject));
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) == null);
	}

	[Fact]
	public void OptionsAreKeptAndPushGoesToTheServer()
	{
		GameManager kGame = Options("Olive");
		GameScreen.Click("BGMGroup/0");
		GameScreen.Click("GraphicGroup/0");
		GameScreen.Click("PushGroup/0");
		GameScreen.Click("GameOptionGroup/EnterButton");
		Assert.StartsWith("Notifications OFF, night notifications OFF (", Message(kGame));
		Assert.False(kGame.OptionManager.bPushStatus);
		Assert.Equal(0, PlayerPrefs.GetInt(kGame.OptionManager.strPrefsPrefix + "bBGMStatus", 1));
		Assert.Equal(OptionManager.GraphicLevel.Level_Low, kGame.OptionManager.enGraphicLevel);
	}

	[Fact]
	public void NicknameChangeIsCheckedThenPaidInDiamonds()
	{
		GameManager kGame = Options("Nora");
		GameScreen.Click("OptionPanel(Clone)/AccountButton");
		UnityHost.RunFrame();
		Assert.Equal("50", GameScreen.Text("NickChangeButton/CurrencyLabel"));
		GameScreen.Find("accountGroup/nickInput").GetComponent<UIInput>().value = "Nadia";
		GameScreen.Click("NickChangeButton");
		Assert.Equal("Check the nickname first.", GameScreen.Text("nickDiscriptionLabel"));
		GameScreen.Click("NickCheckButton");
		GameScreen.Until(() => GameScreen.Text("nickDiscriptionLabel") == "This nickname is free.");
		GameScreen.Click("NickChangeButton");
		GameScreen.Until(() => GameScreen.Text("accountGroup/nicknameLabel") == "Nadia");
		Assert.Equal("Nadia", (string)Account()["nick"]);
		Assert.Equal(50, kGame.NetdataManager.GetCurrency(2));
	}

	[Fact]
	public void NicknameTakenIsRefused()
	{
		kServer.NewPlayer("Taken");
		GameManager kGame = Options("Tess");
		GameScreen.Click("OptionPanel(Clone)/AccountButton");
		GameScreen.Find("accountGroup/nickInput").GetComponent<UIInput>().value = "Taken";
		GameScreen.Click("NickCheckButton");
		GameScreen.Until(() => GameScreen.Text("nickDiscriptionLabel") == "This nickname cannot be used.");
		GameScreen.Click("NickChangeButton");
		Assert.Equal("Check the nickname first.", GameScreen.Text("nickDiscriptionLabel"));
		Assert.Equal("Tess", (string)Account()["nick"]);
	}

	[Fact]
	public void ProfileImageAndColourAreSaved()
	{
		GameManager kGame = Options("Iris");
		GameScreen.Click("OptionPanel(Clone)/ImageButton");
		UnityHost.RunFrame();
		Assert.Equal("3  /  4", GameScreen.Text("imageGroup/countLabel"));
		Assert.True(UICamera.Click(GameScreen.Find("accImgWrapContent").transform.GetChild(1).gameObject));
		Assert.True(GameScreen.Find("accImgWrapContent").transform.GetChild(1).GetComponent<Common_AccountImage>().isSelectOn);
		GameScreen.Click("accountBgGrid/2");
		GameScreen.Click("imageGroup/okButton");
		GameScreen.Until(() => kGame.NetdataManager.GetDelegatee().bg == 3);
		Assert.Equal(2, (int)Account()["delegatee"]["idx"]);
	}

	[Fact]
	public void LogoutAsksAndRestartsAtTheLogo()
	{
		GameManager kGame = Options("Lou");
		bool bOpen = false;
		DradevoSessionManager.Login(AuthType.NONE, new LDSystem.LDAction<SessionState, DradevoException>((state, exception) => bOpen = true));
		GameScreen.Until(() => bOpen);
		GameScreen.Click("optionGroup/GameInfoButton");
		GameScreen.Click("LogoutButton");
		Assert.Equal("Log out?", Message(kGame));
		Ok(kGame);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LOGO_PANEL) != null);
		Assert.False(DradevoSessionManager.isOpened());
	}

	[Fact]
	public void WithdrawIsAskedAndRecorded()
	{
		GameManager kGame = Options("Wendy");
		GameScreen.Click("optionGroup/GameInfoButton");
		GameScreen.Click("WithDrawButton");
		Assert.Equal("Delete your account? It is deleted after 7 days; until then you can cancel the deletion by logging in.", Message(kGame));
		Ok(kGame);
		Assert.Equal("Your account will be deleted in 7 days. Log in before then to cancel the deletion.", Message(kGame));
		Assert.Equal(1, (int)JsonNode.Parse(kServer.Call("EFUserWithdrawStatus", strKey))["status"]);
	}

	[Fact]
	public void InventoryItemIsSoldForGold()
	{
		GameManager kGame = Lobby("Ivan");
		kGame.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL);
		for (int i = 0; i < 10; ++i)
			UnityHost.RunFrame(0.1f);
		GameScreen.Click("TabRoot0/0/ScrollView/WrapContent/Common_ItemSimple(Clone)/SellButton");
		UnityHost.RunFrame();
		Assert.Equal("Iron Ore", GameScreen.Text("ItemSellPanel(Clone)/nameLabel"));
		Assert.Equal("8", GameScreen.Text("ItemSellPanel(Clone)/sellSliderMaxLabel"));
		// Half-way along the slider's 400 pixels: 5 of 1..8.
		Assert.True(UICamera.Drag(GameScreen.Find("ItemSellPanel(Clone)/sellSlider"), new Vector2(200f, 0f)));
		Assert.Equal("5", GameScreen.Text("ItemSellPanel(Clone)/sellSliderCurLabel"));
		Assert.Equal("50", GameScreen.Text("ItemSellPanel(Clone)/sellButton/sellCountLabel"));
		GameScreen.Click("ItemSellPanel(Clone)/sellButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(1) == 10050);
		Assert.Equal(3, kGame.NetdataManager.GetAccItemCountByItemID(1001));
		Assert.Equal("3", GameScreen.Text("ItemSellPanel(Clone)/sellSliderMaxLabel"));
	}

	[Fact]
	public void JewelStashIsExpandedForDiamonds()
	{
		GameManager kGame = Lobby("Ezra");
		kGame.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL);
		UnityHost.RunFrame();
		GameScreen.Click("InvenPanel(Clone)/TabGroup/1");
		UnityHost.RunFrame();
		UnityHost.RunFrame();
		Assert.Equal("20", GameScreen.Text("TabRoot1/1/ExtendButton/CurrencyCount"));
		Assert.Equal(" / 20", GameScreen.Text("TabRoot1/1/MaxStashCountLabel"));
		GameScreen.Click("TabRoot1/1/ExtendButton");
		Assert.Equal("Expand the jewel stash by 5 slots?", Message(kGame));
		Ok(kGame);
		GameScreen.Until(() => GameScreen.Text("TabRoot1/1/MaxStashCountLabel") == " / 25");
		Assert.Equal(80, kGame.NetdataManager.GetCurrency(2));
	}

	// The training screen with slot 0 opened for 100 gold and the archer (102) put in it.
	GameManager Training(string strNick)
	{
		GameManager kGame = Lobby(strNick);
		kGame.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
		GameScreen.Until(() => Shows("trainingGrid/0/lockGroup/OpenButton"));
		Assert.Equal("100", GameScreen.Text("trainingGrid/0/lockGroup/OpenButton/openCurrencyLabel"));
		GameScreen.Click("trainingGrid/0/lockGroup/OpenButton");
		Assert.Equal("Open this training slot?", Message(kGame));
		Ok(kGame);
		GameScreen.Until(() => Shows("trainingGrid/0/OpenGroup/emptyGroup"));
		Assert.Equal(9900, kGame.NetdataManager.GetCurrency(1));
		GameScreen.Click("trainingGrid/0/OpenGroup/emptyGroup");
		UnityHost.RunFrame();
		GameScreen.Click("characterGrid/102");
		GameScreen.Until(() => kGame.NetdataManager.GetTrainingSlotIndex(102) == 0);
		return kGame;
	}

	// The jewel forest with its first buyable tree (2) planted for 500 gold.
	GameManager Forest(string strNick)
	{
		GameManager kGame = Lobby(strNick);
		kGame.UIManager.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL);
		GameScreen.Until(() => Shows("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button"));
		Assert.Equal("0 / 1", GameScreen.Text("MileageGroup/MileageCountLabel"));
		GameScreen.Click("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button");
		Assert.Equal("Plant this jewel tree?", Message(kGame));
		Ok(kGame);
		GameScreen.Until(() => Shows("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/CurrencyButton"));
		Assert.Equal(9500, kGame.NetdataManager.GetCurrency(1));
		return kGame;
	}

	[Fact]
	public void TrainingSlotIsOpenedFilledAndATicketGivesExp()
	{
		GameManager kGame = Training("Tina");
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		Assert.Equal("Buy training tickets? (VIP 0: 1 of 1 left today)", Message(kGame));
		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.transform.GetChild(0).gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetTrainingTicket() > 0);
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		kGame.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>().SelectBack();
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(102).exp == 10);
	}

	// A hero at the account's level cap, the exp table's last level, shows in its training slot, and
	// the slots after it and their dots are built too.
	[Fact]
	public void HeroAtTheLevelCapShowsInItsTrainingSlot()
	{
		GameManager kGame = Training("Tom");
		kGame.UIManager.HidePanel(UI_PANEL.TRAINING_PANEL);
		UnityHost.RunFrame();
		kServer.Call("EFUpdateMyData", strKey, "\"uptDatas\":[{\"key\":\"set_character_level\",\"value1\":102,\"value2\":10}]");
		kGame.NetdataManager.SetCharacterList(NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail", strKey)).characters);
		TrainingPanel_N kPanel = kGame.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>();
		// The slots are built once the server answered on the training's exp.
		GameScreen.Until(() => kPanel.dotGrid.transform.childCount == kPanel.trainingGrid.transform.childCount && kPanel.dotGrid.transform.childCount > 1);
		Assert.True(kPanel.trainingGrid.transform.Find("0/OpenGroup/selectGroup").gameObject.activeSelf);
	}

	// A fast harvest pays diamonds for the growing jewel and earns a mileage point, which buys a
	// shining jewel.
	[Fact]
	public void JewelTreeIsPlantedForGoldAndItsFastHarvestEarnsMileage()
	{
		GameManager kGame = Forest("Jade");
		Assert.StartsWith("2,0,1,1,", (string)JsonNode.Parse(kServer.Call("EFJewelTreeInfo", strKey))["_list"][1]);
		// The fast harvest takes taps from three seconds after the planting's answer.
		UnityHost.RunFrame(3.1f);
		GameScreen.Click("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/CurrencyButton");
		GameScreen.Until(() => GameScreen.Text("MileageGroup/MileageCountLabel") == "1 / 1");
		Assert.True(kGame.NetdataManager.GetCurrency(2) < 100);
		GameScreen.Click("MileageGroup/MileageReceiveButton");
		GameScreen.Until(() => GameScreen.Text("MileageGroup/MileageCountLabel") == "0 / 1");
		Assert.Equal("2 / 20", GameScreen.Text("JewelInvenButton/CountLabel"));
	}

	// A planted tree grows a jewel a minute; its harvest puts it in the jewel stash.
	[Fact]
	public void GrownJewelIsHarvestedIntoTheStash()
	{
		GameManager kGame = Forest("Hal");
		kGame.UIManager.HidePanel(UI_PANEL.JEWEL_FOREST_PANEL);
		UnityHost.RunFrame();
		Cheat("add_seconds", 61);
		kGame.UIManager.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL);
		GameScreen.Until(() => Shows("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button"));
		Assert.Equal("Harvest 1", GameScreen.Text("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button/Label"));
		GameScreen.Click("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button");
		GameScreen.Until(() => Shows("GainScrollGroup/ScrollView/WrapContent/Common_JewelSimple(Clone)"));
		Assert.Equal("1 / 20", GameScreen.Text("JewelInvenButton/CountLabel"));
		Assert.Single(kGame.NetdataManager.GetAccJewelList());
	}

	[Fact]
	public void TrainingResultShowsTheExpGainedWhileAway()
	{
		GameManager kGame = Training("Ted");
		Assert.Equal("Every 60 seconds", GameScreen.Text("trainingGrid/0/OpenGroup/descLabel"));
		kGame.UIManager.HidePanel(UI_PANEL.TRAINING_PANEL);
		UnityHost.RunFrame();
		Cheat("add_seconds", 125);
		kGame.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TRAINING_RESULT_PANEL) != null);
		UnityHost.RunFrame();
		Assert.Equal("Characters trained while you were away: 1", GameScreen.Text("TrainingResultPanel(Clone)/descLabel"));
		Assert.Equal("EXP +20", GameScreen.Text("TrainingResultListItem(Clone)/expLabel"));
		Assert.Equal(20, kGame.NetdataManager.GetCharacter(102).exp);
		GameScreen.Click("TrainingResultPanel(Clone)/CloseButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TRAINING_RESULT_PANEL) == null);
	}

	[Fact]
	public void SlotIsUpgradedForDiamondsOnceTheAccountHasItsLevel()
	{
		GameManager kGame = Lobby("Uma");
		kGame.NetdataManager.SetAccount(NJson.Decode<Account>(Cheat("set_account_level", 2).ToJsonString()));
		kGame.UIManager.ShowPanel(UI_PANEL.TRAINING_PANEL);
		GameScreen.Until(() => Shows("trainingGrid/0/lockGroup/OpenButton"));
		GameScreen.Click("trainingGrid/0/lockGroup/OpenButton");
		Ok(kGame);
		GameScreen.Until(() => Shows("trainingGrid/0/OpenGroup/upgradeButton"));
		Assert.Equal("Slot Lv. 1", GameScreen.Text("trainingGrid/0/OpenGroup/levelLabel"));
		GameScreen.Click("trainingGrid/0/OpenGroup/upgradeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL) != null);
		Assert.Equal("EXP : 20", GameScreen.Text("TrainingSlotUpgradePanel(Clone)/nextExpLabel"));
		Assert.Equal("20", GameScreen.Text("TrainingSlotUpgradePanel(Clone)/UpgradeButton/currencyLabel"));
		GameScreen.Click("TrainingSlotUpgradePanel(Clone)/UpgradeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TRAINING_SLOT_UPGRADE_PANEL) == null);
		Assert.Equal("Slot Lv. 2", GameScreen.Text("trainingGrid/0/OpenGroup/levelLabel"));
		Assert.Equal(80, kGame.NetdataManager.GetCurrency(2));
	}

	// VIP 0 buys tickets once a day, which the answer counts off: once the five bought are spent,
	// the next offer's OK is refused with the message.
	[Fact]
	public void TicketsBeyondTheDaysBuysAreRefused()
	{
		GameManager kGame = Training("Vince");
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		Message(kGame);
		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.transform.GetChild(0).gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetTrainingTicket() == 5);
		Assert.Equal(0, kGame.NetdataManager.GetVipInfoLeftValue(17));
		for (int i = 0; i < 5; ++i)
		{
			GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
			UnityHost.RunFrame();
		}
		Assert.Equal(0, kGame.NetdataManager.GetTrainingTicket());
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		// The button's press and its click each make the offer.
		for (int iOffer = 0; iOffer < 3 && Message(kGame).StartsWith("Buy training tickets?"); ++iOffer)
		{
			Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.transform.GetChild(0).gameObject));
			for (int i = 0; i < 20; ++i)
				UnityHost.RunFrame();
		}
		Assert.Equal("No more training tickets can be bought today.", Message(kGame));
	}

	[Fact]
	public void ReviewRewardIsGivenOnce()
	{
		GameManager kGame = Lobby("Rita");
		kGame.UIManager.ShowReviewPopupPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.REVIEW_POPUP_PANEL) != null);
		GameScreen.Click("ReviewPopupPanel(Clone)/OKButton");
		GameScreen.Until(() => kGame.NetdataManager.GetClientData("Review", string.Empty) == "1");
		Assert.Equal(101, kGame.NetdataManager.GetCurrency(2));
		Assert.Contains("__already_rewarded", kServer.Call("EFReviewReward", strKey));
		kGame.UIManager.ShowReviewPopupPanel();
		UnityHost.RunFrame();
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.REVIEW_POPUP_PANEL));
	}
}
