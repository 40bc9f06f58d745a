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
		Assert.Equal("Push Change On", Message(kGame));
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
		Assert.Equal("AO_UI_5", GameScreen.Text("nickDiscriptionLabel"));
		GameScreen.Click("NickCheckButton");
		GameScreen.Until(() => GameScreen.Text("nickDiscriptionLabel") == "AO_UI_7");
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
		GameScreen.Until(() => GameScreen.Text("nickDiscriptionLabel") == "AO_UI_6");
		GameScreen.Click("NickChangeButton");
		Assert.Equal("AO_UI_5", GameScreen.Text("nickDiscriptionLabel"));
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
		Assert.Equal("LogOut Question", Message(kGame));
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
		Assert.Equal("Game Drop Out", Message(kGame));
		Ok(kGame);
		Assert.Equal("Game Drop Out Ok", Message(kGame));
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
		GameScreen.Find("ItemSellPanel(Clone)/sellSlider").GetComponent<UISlider>().value = 1f;
		Assert.Equal("80", GameScreen.Text("ItemSellPanel(Clone)/sellButton/sellCountLabel"));
		GameScreen.Click("ItemSellPanel(Clone)/sellButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(1) == 10080);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.ITEM_SELL_PANEL));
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

	[Fact]
	public void TrainingSlotIsOpenedFilledAndATicketGivesExp()
	{
		GameManager kGame = Lobby("Tina");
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
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		Assert.Equal("Buy training tickets? (VIP 0: 1 of 1 left today)", Message(kGame));
		Assert.True(UICamera.Click(kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL).GetComponent<PopupPanel2>().buttonRoot.transform.GetChild(0).gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetTrainingTicket() > 0);
		GameScreen.Click("trainingGrid/0/OpenGroup/TrainingButton");
		kGame.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL).GetComponent<TrainingPanel_N>().SelectBack();
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(102).exp == 10);
	}

	[Fact]
	public void JewelTreeIsPlantedForGoldAndOffersAFastHarvest()
	{
		GameManager kGame = Lobby("Jade");
		kGame.UIManager.ShowPanel(UI_PANEL.JEWEL_FOREST_PANEL);
		GameScreen.Until(() => Shows("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button"));
		Assert.Equal("0 / 1", GameScreen.Text("MileageGroup/MileageCountLabel"));
		GameScreen.Click("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/Button");
		Assert.Equal("Plant this jewel tree?", Message(kGame));
		Ok(kGame);
		GameScreen.Until(() => Shows("TreeGroup/2/Common_JewelTreeItem(Clone)/BotGroupTable/CurrencyButton"));
		Assert.Equal(9500, kGame.NetdataManager.GetCurrency(1));
		Assert.StartsWith("2,0,1,1,", (string)JsonNode.Parse(kServer.Call("EFJewelTreeInfo", strKey))["_list"][1]);
	}

	[Fact]
	public void VisitShowsTheOtherPlayersAccountAndSummary()
	{
		(string strOther, Account kOther) = kServer.NewPlayer("Vera");
		GameManager kGame = Lobby("Vic");
		kGame.UIManager.ShowVisitPanel(kOther.uid);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null);
		UnityHost.RunFrame();
		Assert.Equal("Vera", GameScreen.Text("VisitPanel(Clone)/AccountGroup/nameLabel"));
		Assert.Equal("1", GameScreen.Text("VisitPanel(Clone)/AccountGroup/levelLabel"));
		kGame.UIManager.ShowUserSummaryPanel(kOther.uid);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.USER_SUMMARY_POPUP_PANEL) != null);
		UnityHost.RunFrame();
		Assert.Equal("Vera", GameScreen.Text("UserSummaryPopupPanel(Clone)/nickLabel"));
		Assert.Equal("Lv. 1", GameScreen.Text("UserSummaryPopupPanel(Clone)/levelLabel"));
	}

	[Fact]
	public void TutorialStepIsSavedAndTheHelpPopupOpens()
	{
		GameManager kGame = Lobby("Tom");
		Assert.Equal(0, kGame.NetdataManager.GetGuide().step);
		kGame.TutorialManager.CheckTutorial();
		GameScreen.Until(() => (int)Account()["guide"]["step"] == 1);
		GameScreen.Until(() => kGame.NetdataManager.GetGuide().step == 1);
		kGame.UIManager.ShowHelpPopup((int)HELP_POPUP_TYPE.TRAINING);
		Assert.Equal("Training_Help_UI_1", GameScreen.Text("UIHelpPopupPanel(Clone)/titleLabel"));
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
