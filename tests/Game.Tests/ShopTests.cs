using System.Text.RegularExpressions;
using UnityEngine;
using WELVAVEX;
using Welmeza.Billing;
using Xunit;

/// <summary>
/// Shops, purchases, lucky boxes and VIP: the lobby's buttons tapped as a player taps them, against
/// the server stand-in.
/// </summary>
public class ShopTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	// A new player in the lobby scene, its main panel open; with bEvents, the events read first as
	// the login reads them (from the CDN and the server).
	GameManager Lobby(string strNick, bool bEvents = false)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		// The clock the login panel sets from the server's answer and the day's reset the tower's answer brings.
		kGame.NetdataManager.SetServerTime(System.DateTime.Now);
		kGame.NetdataManager.SetResetDate(System.DateTime.Today);
		// The account's characters, as the login asks for them before the lobby.
		kGame.NetdataManager.SetCharacterList(NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail",
			kGame.NetdataManager.GetSessionKey(), "\"charGrps\":[" + string.Join(",", kGame.NetdataManager.GetCharacterGroupIndexList()) + "]")).characters);
		// The server's lookup table the loading screen reads from the CDN.
		TableManager.LoadLookupTable(NJson.Decode<LookUpTable>(System.IO.File.ReadAllText(
			System.IO.Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Server", "tables.1.json"))));
		// The guest's platform session, as the login panel opens it; the cash shop starts the store's
		// billing with it.
		bool bSignedIn = false;
		DradevoSessionManager.Login(AuthType.NONE, new LDSystem.LDAction<SessionState, DradevoException>((state, exception) =>
			DradevoSessionManager.GetProfile(new LDSystem.LDAction<bool, DradevoException>((bSuccess, profileException) => bSignedIn = bSuccess))));
		GameScreen.Until(() => bSignedIn);
		if (bEvents)
		{
			kGame.EventManager.eventData = NJson.Decode<Event>(System.IO.File.ReadAllText(
				System.IO.Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Event", "event.1.json")));
			kGame.EventManager.EventListReq();
			GameScreen.Until(() => kGame.EventManager.GetCurFundEvent() != null);
		}
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		return kGame;
	}

	public ShopTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// A label's text without the markup of its counting animation.
	static string Shown(string strPath)
	{
		return Regex.Replace(GameScreen.Text(strPath), @"\[/?scale\][0-9.]*f?", "");
	}

	[Fact]
	public void ItemShopGoodsAreBoughtWithGoldAndTheListRefreshedForADiamond()
	{
		GameManager kGame = Lobby("Shopper");
		GameScreen.Click("RM_Grid/ShopButton");
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid") != null
			&& UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid").transform.childCount == 8);
		Assert.Equal("Potion", GameScreen.Text("grid/Common_ShopItem(Clone)/nameGradientLabel"));
		Assert.Equal("100", GameScreen.Text("grid/Common_ShopItem(Clone)/currencyCountLabel"));

		Open(kGame, "grid/Common_ShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
		Assert.Equal("Restores health.", GameScreen.Text("shopItemPopupObj/descLabel"));
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == 9900);
		GameScreen.Until(() => Shown("goldCountLabel") == "9,900");
		Assert.True(GameScreen.Find("grid/Common_ShopItem(Clone)/soldGroup").activeSelf);

		Open(kGame, "leftTimeButton", UI_PANEL.POPUP_PANEL);
		GameScreen.Click("buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => Shown("diaCountLabel") == "99");
		Assert.Equal("Upgrade Stone", GameScreen.Text("grid/Common_ShopItem(Clone)/nameGradientLabel"));
		Assert.Equal("20", GameScreen.Text("leftTimeButtonCurrencyLabel"));
	}

	// A developer cheat on the server, and the account as the client then reads it again.
	void Cheat(GameManager kGame, string strKey, long lValue1, long lValue2)
	{
		string strSession = kGame.NetdataManager.GetSessionKey();
		kServer.Call("EFUpdateMyData", strSession, "\"uptDatas\":[{\"key\":\"" + strKey + "\",\"value1\":" + lValue1 + ",\"value2\":" + lValue2 + "}]");
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strSession)).account);
	}

	// Taps a button and waits for the panel it opens.
	static void Open(GameManager kGame, string strButton, UI_PANEL ePanel)
	{
		GameScreen.Click(strButton);
		GameScreen.Until(() => kGame.UIManager.GetPanel(ePanel) != null);
	}

	// The popup's message once it opened.
	static string Message(GameManager kGame)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.POPUP_PANEL) != null);
		return GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel");
	}

	[Fact]
	public void CashShopDiamondsGoThroughTheStoreWhichLeavesThemUnpaid()
	{
		GameManager kGame = Lobby("Spender");
		GameScreen.Click("RM_Grid/CashShopButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL) != null && kGame.IsInAppInitSucceed);
		Assert.Equal("0 / 100", GameScreen.Text("CashShopPanel(Clone)/vipPointLabel"));
		GameScreen.Click("CashShopPanel(Clone)/tapGrid/0");
		GameScreen.Until(() => UnityHost.Find("UIRoot/CashShopPanel(Clone)/ItemListScrollView/ItemListGrid").transform.childCount == 3);
		Assert.Equal("Diamonds x200", GameScreen.Text("ItemListGrid/CashShopItem(Clone)/NameLabel"));

		Open(kGame, "ItemListGrid/CashShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
		GameScreen.Click("ShopPopupPanel(Clone)/shopDiaPopupObj/buyButton");
		Assert.Equal("The purchase was not completed.", Message(kGame));
		Assert.Equal(100, kGame.NetdataManager.GetAccDiamond());
		Assert.Equal(0, kGame.NetdataManager.GetVIP().points);
		// Leaving the shop lets go of its events.
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Click("TopRightGrid/HomeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL) == null);
	}

	[Fact]
	public void GoldAndEnergyAreBoughtWithDiamondsFromTheCurrencyButtons()
	{
		GameManager kGame = Lobby("Miner");
		Open(kGame, "goldGroup/goldButton", UI_PANEL.GOLD_SHOP_PANEL);
		Assert.Equal("x 1,000", GameScreen.Text("GoldShopPanel(Clone)/goldCountLabel"));
		GameScreen.Click("GoldShopPanel(Clone)/buyButton");
		GameScreen.Until(() => Shown("goldCountLabel") == "11,000" && Shown("diaCountLabel") == "90");
		Assert.Equal("+1,000", GameScreen.Text("buyEffGroup/buyEffCountLabel"));
		// The day's second purchase is dearer by the price rate, as shown and as charged.
		Assert.Equal("4 left", GameScreen.Text("GoldShopPanel(Clone)/leftCountLabel"));
		Assert.Equal("15", GameScreen.Text("GoldShopPanel(Clone)/currencyCountLabel"));
		GameScreen.Click("GoldShopPanel(Clone)/buyButton");
		GameScreen.Until(() => Shown("diaCountLabel") == "75");
		GameScreen.Click("GoldShopPanel(Clone)/closeButton");

		Open(kGame, "energyGroup/energyButton", UI_PANEL.ENERGY_SHOP_PANEL);
		Assert.Equal("x 50", GameScreen.Text("EnergyShopPanel(Clone)/energyCountLabel"));
		GameScreen.Click("EnergyShopPanel(Clone)/buyButton");
		GameScreen.Until(() => Shown("energyCountLabel") == "110" && Shown("diaCountLabel") == "70");
	}

	[Fact]
	public void GoodsTheGoldCannotPayForBringTheGoldSaleOffer()
	{
		GameManager kGame = Lobby("Pauper");
		Cheat(kGame, "set_account_asset", CURRENCY.GOLD, 50);
		GameScreen.Click("RM_Grid/ShopButton");
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid") != null
			&& UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid").transform.childCount == 8);
		Open(kGame, "grid/Common_ShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		// The offer comes over the open popup.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL) != null);
		Assert.Equal(50, kGame.NetdataManager.GetAccGold());
		GameScreen.Click("InductionPaymentPanel(Clone)/type1/1651");
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == 20050);
	}

	[Fact]
	public void VipInfoShowsTheGradesBenefitsAndSellsItsBoxOnce()
	{
		GameManager kGame = Lobby("Patron");
		Cheat(kGame, "set_vip_points", 200, 0);
		Cheat(kGame, "set_account_asset", CURRENCY.DIAMOND, 500);
		Open(kGame, "AssetPanel(Clone)/VIPRoot", UI_PANEL.VIP_INFO_PANEL);
		Assert.Equal("Buy gold 15 times and energy 8 times a day; the VIP lucky box", GameScreen.Text("VipInfoPanel(Clone)/scroll/scrollLabel"));
		Assert.Equal("200 / 300", GameScreen.Text("VipInfoPanel(Clone)/vipPointLabel"));

		GameScreen.Click("VipInfoPanel(Clone)/sellGroup/sellButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == 300);
		Assert.False(GameScreen.Find("VipInfoPanel(Clone)/sellGroup/sellButton").GetComponent<Collider>().enabled);

		GameScreen.Click("VipInfoPanel(Clone)/nextButton");
		Assert.Equal("Buy gold 20 times and energy 10 times a day; the VIP lucky box", GameScreen.Text("VipInfoPanel(Clone)/scroll/scrollLabel"));
	}

	[Fact]
	public void VipInfoPrevStopsAtTheLowestGrade()
	{
		GameManager kGame = Lobby("Newcomer");
		Open(kGame, "AssetPanel(Clone)/VIPRoot", UI_PANEL.VIP_INFO_PANEL);
		Assert.Equal("VIP 0 box", GameScreen.Text("VipInfoPanel(Clone)/goodsNameLabel"));
		Assert.False(GameScreen.Find("UIRoot/VipInfoPanel(Clone)/prevButton").activeSelf);
		GameScreen.Click("VipInfoPanel(Clone)/nextButton");
		GameScreen.Click("VipInfoPanel(Clone)/nextButton");
		GameScreen.Click("VipInfoPanel(Clone)/prevButton");
		Assert.Equal("VIP 1 box", GameScreen.Text("VipInfoPanel(Clone)/goodsNameLabel"));
		Assert.False(GameScreen.Find("UIRoot/VipInfoPanel(Clone)/prevButton").activeSelf);
	}

	[Fact]
	public void TheDailyFreeDiamondBoxOpensToACardThatShowsWhatItGave()
	{
		GameManager kGame = Lobby("Gambler");
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		string strBox = GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel");
		GameScreen.Click("LuckyBoxPanel(Clone)/FreeButton");
		// The jewel's summoning plays, then the result panel holds one hidden card.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		Assert.Equal("Touch a card to open it", GameScreen.Text("LuckyBoxResultPanel(Clone)/DescLabel"));
		GameScreen.Click("ResultRoot/LuckyBoxResultItem(Clone)");
		GameScreen.Until(() => GameObject.Find("ResultItemRoot/Common_Item(Clone)") != null);
		Assert.Equal("Touch to go on", GameScreen.Text("LuckyBoxResultPanel(Clone)/DescLabel"));
		Assert.Equal("Free Diamond Box", strBox);
		Assert.Equal(100, kGame.NetdataManager.GetAccDiamond());
		// Back returns to the box, whose paid draw then plays as the first did.
		GameScreen.Click("LuckyBoxResultPanel(Clone)/BackButton");
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL));
		GameScreen.Click("LuckyBoxPanel(Clone)/BuyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		Assert.Equal(0, kGame.NetdataManager.GetAccDiamond());
	}

	// A drag on the lucky box turns it from the diamond box to the gold box, whose free draw goes through; without
	// the gold its paid draw is refused for the gold offers, with it the ten-draw goes through. The gold the draws
	// win is counted as the server counts it.
	[Fact]
	public void LuckyBoxDraggedToTheGoldBoxDrawsThereAndNotWithoutTheGold()
	{
		GameManager kGame = Lobby("Turner");
		System.Func<int> fnServerGold = () => NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData",
			kGame.NetdataManager.GetSessionKey())).account.assets.Find(x => x.currency == (int)CURRENCY.GOLD).remain;
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		Assert.Equal("Free Diamond Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
		Assert.True(Program.Execute("drag LuckyBoxPanel(Clone)/MidBackObject -1 0", new System.IO.StringWriter()));
		Assert.Equal("Free Gold Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
		GameScreen.Click("LuckyBoxPanel(Clone)/FreeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		GameScreen.Click("ResultRoot/LuckyBoxResultItem(Clone)");
		GameScreen.Until(() => GameObject.Find("ResultItemRoot/Common_Item(Clone)") != null);
		GameScreen.Click("LuckyBoxResultPanel(Clone)/BackButton");
		Assert.Equal("Gold Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
		Assert.Equal(fnServerGold(), kGame.NetdataManager.GetAccGold());
		Cheat(kGame, "set_account_asset", CURRENCY.GOLD, 500);
		GameScreen.Click("LuckyBoxPanel(Clone)/BuyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.INDUCTION_PAYMENT_PANEL) != null);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL));
		Assert.Equal(500, kGame.NetdataManager.GetAccGold());
		Cheat(kGame, "set_account_asset", CURRENCY.GOLD, 9000);
		GameScreen.Click("LuckyBoxPanel(Clone)/MultiBuyButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null);
		Assert.Equal(fnServerGold(), kGame.NetdataManager.GetAccGold());
	}

	// A fast drag on the lucky box turns it by one box, as a slow one does, and its end turns it no further.
	[Fact]
	public void LuckyBoxFastDragTurnsByOneBox()
	{
		GameManager kGame = Lobby("Swiper");
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		Assert.Equal("Free Diamond Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
		Assert.True(Program.Execute("drag LuckyBoxPanel(Clone)/MidBackObject -30 0", new System.IO.StringWriter()));
		Assert.Equal("Free Gold Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
	}

	// What was used today of the daily allowances comes back with the next log-in: the free gold box
	// drawn and a gold pack bought on the server, then the account fetched again as a log-in does.
	[Fact]
	public void DailyAllowancesUsedTodayAreNotOfferedAgainAfterTheNextLogIn()
	{
		GameManager kGame = Lobby("Regular");
		string strKey = kGame.NetdataManager.GetSessionKey();
		kServer.Call("EFShopBuyGoods", strKey, "\"category\":7,\"idx\":1661");
		kServer.Call("EFShopChargeGold", strKey, "\"idx\":1,\"count\":1");
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		Open(kGame, "goldGroup/goldButton", UI_PANEL.GOLD_SHOP_PANEL);
		Assert.Equal("4 left", GameScreen.Text("GoldShopPanel(Clone)/leftCountLabel"));
		GameScreen.Click("GoldShopPanel(Clone)/closeButton");
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		Assert.True(Program.Execute("drag LuckyBoxPanel(Clone)/MidBackObject -1 0", new System.IO.StringWriter()));
		Assert.Equal("Gold Box", GameScreen.Text("LuckyBoxPanel(Clone)/TitleLabel"));
		Assert.True(UnityHost.Find("UIRoot/LuckyBoxPanel(Clone)/BuyButton").activeSelf);
		Assert.False(UnityHost.Find("UIRoot/LuckyBoxPanel(Clone)/FreeButton").activeSelf);
	}

	// The soul stones that the gold box's draws win add to what each hero held (Knight 101: 40, Archer 102: 5), as
	// the hero list and a new log-in's characters read them, and the Knight then evolves on them.
	[Fact]
	public void GoldBoxSoulStonesAddToWhatTheHeroHeldWhoThenEvolves()
	{
		// The gold of ten draws and an evolution.
		GameManager kGame = LuckyBox("Collector", CURRENCY.GOLD, 11000);
		Assert.True(Program.Execute("drag LuckyBoxPanel(Clone)/MidBackObject -1 0", new System.IO.StringWriter()));
		int[] arrHeld = { 40, 5, 0 };
		Draw(kGame, "FreeButton", arrHeld);
		Draw(kGame, "MultiBuyButton", arrHeld);
		HeroListReads(kGame, arrHeld);
		GameScreen.Click("CharacterListParent/101");
		GameScreen.Until(() => GameObject.Find("CharacterInfoTabCharacter(Clone)/button") != null);
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		GameScreen.Click("CharacterInfoEvolutionPanel(Clone)/evolutionButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).grade == 2);
		Assert.Equal(arrHeld[0] - 20, kGame.NetdataManager.GetCharacter(101).soulStone);
	}

	// A hero card of a hero already held (every hero card of the diamond box: 101, 102 and 103) is
	// one card of that many of its soul stones, which the hero list reads at once, as the server keeps them.
	[Fact]
	public void DiamondBoxHeroCardsOfHeldHeroesTurnIntoTheirSoulStones()
	{
		GameManager kGame = LuckyBox("Duplicate", CURRENCY.DIAMOND, 9000);
		int[] arrHeld = { 40, 5, 0 };
		Common_Item kCard = null;
		// The free draw, then ten at a time: a hero card is 15 % of them.
		for (int i = 0; i < 10 && kCard == null; ++i)
		{
			kCard = System.Array.Find(Draw(kGame, i == 0 ? "FreeButton" : "MultiBuyButton", arrHeld), x => x.storeCurrencyType == CURRENCY.GAIN_CHR || x.storeCurrencyType == CURRENCY.GAIN_CHR_EX);
		}
		Assert.Equal(CURRENCY.GAIN_CHR_EX, kCard.storeCurrencyType);
		Assert.Equal("Soul Stone x1", kCard.itemNameLabel.text + " " + kCard.itemCountLabel.text);
		HeroListReads(kGame, arrHeld);
	}

	// A new player holding iAmount of the currency, in the lucky box; the battle-power reference that the
	// hero list reads loaded, as the loading scene downloads it.
	GameManager LuckyBox(string strNick, int iCurrency, int iAmount)
	{
		GameScreen.LoadBattlePowerReference();
		GameManager kGame = Lobby(strNick);
		Cheat(kGame, "set_account_asset", iCurrency, iAmount);
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		return kGame;
	}

	// Draws with the lucky box's button, adds the soul stones that the cards give to what the heroes
	// (from 101) held, opens the cards and goes back to the box; the cards drawn.
	static Common_Item[] Draw(GameManager kGame, string strButton, int[] arrHeld)
	{
		GameScreen.Until(() => GameObject.Find("LuckyBoxPanel(Clone)/" + strButton) != null);
		GameScreen.Click("LuckyBoxPanel(Clone)/" + strButton);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_RESULT_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) == null);
		Common_Item[] arrCards = GameScreen.Find("LuckyBoxResultPanel(Clone)/ResultRoot").GetComponentsInChildren<Common_Item>(true);
		foreach (Common_Item kCard in arrCards)
			if (kCard.storeCurrencyType == CURRENCY.SOUL_STONE || kCard.storeCurrencyType == CURRENCY.GAIN_CHR_EX)
				arrHeld[kCard.storeCurrencyValue - 101] += kCard.storeCurrencyCount;
		// Back takes taps once every card is open.
		GameScreen.Click(strButton == "FreeButton" ? "ResultRoot/LuckyBoxResultItem(Clone)" : "LuckyBoxResultPanel(Clone)/AllOpenButton");
		GameScreen.Until(() => GameScreen.Text("LuckyBoxResultPanel(Clone)/DescLabel") == "Touch to go on");
		GameScreen.Click("LuckyBoxResultPanel(Clone)/BackButton");
		return arrCards;
	}

	// The hero list's soul stones of the heroes from 101, and the server's, are what they held.
	void HeroListReads(GameManager kGame, int[] arrHeld)
	{
		GameScreen.Click("AssetPanel(Clone)/Anchor_TopLeft/A_Top1/BackButton");
		Open(kGame, "RM_Grid/CharacterButton", UI_PANEL.CHARACTER_LIST_PANEL);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<BasePanel>().panelState == BasePanel.PANEL_STATE.SHOW);
		System.Collections.Generic.Dictionary<string, Character> dicServer = NJson.Decode<EFCharacterDetail.Ack>(kServer.Call("EFCharacterDetail", kGame.NetdataManager.GetSessionKey(), "\"charGrps\":[101,102,103]")).characters;
		for (int i = 0; i < arrHeld.Length; ++i)
		{
			Assert.Equal(arrHeld[i] + " / 20", GameScreen.Text("CharacterListParent/" + (101 + i) + "/SoulStoneGroup/SoulStoneValue"));
			Assert.Equal(arrHeld[i], dicServer[(101 + i).ToString()].soulStone);
		}
	}

	// The weekly gacha's slots marked received (a panel closed before may still be about).
	static int Received(GameManager kGame)
	{
		int iCount = 0;
		for (int i = 1; i <= 10; ++i)
		{
			iCount += kGame.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL).transform.Find("Board/Received" + i).gameObject.activeSelf ? 1 : 0;
		}
		return iCount;
	}

	// Once the draw's answer came, the focus runs round the board (by game time) and stops on the
	// drawn goods.
	static void Spin(GameManager kGame, int iReceived)
	{
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null);
		for (int i = 0; i < 2000 && (Received(kGame) != iReceived || kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null); ++i)
		{
			UnityHost.RunFrame(0.05f);
		}
		Assert.Equal(iReceived, Received(kGame));
	}

	// A new player opens the weekly gacha once the week's box arrived (its button shows then) and
	// starts the day's free draw.
	GameManager WeeklyGachaFreeDraw(string strNick)
	{
		GameManager kGame = Lobby(strNick);
		GameScreen.Until(() => UnityHost.Find("UIRoot/MainPanel(Clone)/RMBtnGroup/RM_Grid/WeeklyGachaButton").activeInHierarchy);
		Open(kGame, "RM_Grid/WeeklyGachaButton", UI_PANEL.WEEKLY_GACHA_PANEL);
		GameScreen.Click("WeeklyGachaPanel(Clone)/VIPFreeOpenButton");
		return kGame;
	}

	[Fact]
	public void WeeklyGachaGivesADailyFreeDrawThenDrawsForDiamonds()
	{
		GameManager kGame = WeeklyGachaFreeDraw("Alchemist");
		Spin(kGame, 1);
		Assert.Equal("0 / 10", GameScreen.Text("WeeklyGachaPanel(Clone)/GaugeLabel"));
		Assert.Single(kGame.NetdataManager.GetNetData().WeeklyGachaList.FindAll(x => x.sold == 1));

		// The day's free draw is spent: the panel offers the paid draw at once.
		Transform kPanel = kGame.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL).transform;
		Assert.False(kPanel.Find("VIPFreeOpenButton").gameObject.activeSelf);
		Assert.Equal("50", kPanel.Find("OpenButton/OpenButtonLabel").GetComponent<UILabel>().text);
		long lDiamonds = kGame.NetdataManager.GetAccDiamond();
		Assert.True(UICamera.Click(kPanel.Find("OpenButton").gameObject));
		Spin(kGame, 2);
		Assert.Equal("1 / 10", GameScreen.Text("WeeklyGachaPanel(Clone)/GaugeLabel"));
		Assert.True(kGame.NetdataManager.GetAccDiamond() <= lDiamonds - 50 + 20);
	}

	// The box's update event (as the free draw's timer fires it) while the focus runs round waits for
	// the draw: the draw ends, its goods marked received, and the board takes taps again.
	[Fact]
	public void WeeklyGachaDrawEndsWhenTheBoxUpdatesDuringItsSpin()
	{
		GameManager kGame = WeeklyGachaFreeDraw("Spinner");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL) != null);
		UnityHost.RunFrame(1f);
		EventListener.TriggerEvent("WeeklyGachaInfoUpdate", (int)VIP_FREE_ITEM_ID.V_PIECE_RANDOM);
		Spin(kGame, 1);
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.INPUT_BLOCK_PANEL));
		Assert.Single(kGame.NetdataManager.GetNetData().WeeklyGachaList.FindAll(x => x.sold == 1));
	}

	// A new player at the spirit sanctum's map, from the battle map, with a rival there.
	GameManager SanctumMap(string strNick)
	{
		kServer.NewPlayer(strNick + "Rival");
		GameManager kGame = Lobby(strNick);
		Open(kGame, "RBBtnGroup/BattleButton", UI_PANEL.BATTLE_MAP_PANEL);
		Open(kGame, "SpiritSanctumButton", UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
		return kGame;
	}

	[Fact]
	public void TheSpiritGateSummonsASpiritForDiamondsAndTurnsItsCard()
	{
		GameManager kGame = SanctumMap("Summoner");
		Open(kGame, "SpiritSanctumMapPanel(Clone)/SpiritLuckyBoxButton", UI_PANEL.SPIRIT_LUCKY_BOX_PANEL);
		Assert.Equal("Summon 10 spirits", GameScreen.Text("MultiBuyButton/MultiBuyLabel"));
		Assert.Equal("450", GameScreen.Text("MultiBuyButton/MultiBuyCostLabel"));
		GameScreen.Click("SpiritLuckyBoxPanel(Clone)/BuyGroup/BuyButton");
		Assert.Equal("Spend 50 diamonds on the spirit gate?", Message(kGame));
		GameScreen.Click("buttonRoot/Common_CurrencyButton(Clone)");
		// The gate's effect plays, the card turns and the spirit's showcase opens over it.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) != null);
		string strSpirit = GameScreen.Text("SpiritLuckyBoxResultPanel(Clone)/ScrollView/Grid/0/frontGroup/nameLabel");
		Assert.Contains(strSpirit, new[] { "Ember", "Blaze", "Breeze", "Gale" });
		Assert.Equal(strSpirit, GameScreen.Text("spiritCardRoot/Common_SpiritBig(Clone)/frontGroup/nameLabel"));
		Assert.Equal(50, kGame.NetdataManager.GetAccDiamond());
		// The showcase closes once it played; then the result can close.
		GameScreen.Until(() =>
		{
			GameObject goClose = GameObject.Find("SpiritGetDirectionPanel(Clone)/closeButton");
			if (goClose != null)
				UICamera.Click(goClose);
			return kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) == null;
		});
		GameScreen.Until(() => GameObject.Find("SpiritLuckyBoxResultPanel(Clone)/ShowCloseButton") != null);
		GameScreen.Click("SpiritLuckyBoxResultPanel(Clone)/ShowCloseButton");
		Assert.True(GameScreen.Find("SpiritLuckyBoxPanel(Clone)/BuyGroup").activeSelf);
	}

	[Fact]
	public void SanctumTicketsAreBoughtForDiamondsUpToWhatMayBeHeld()
	{
		GameManager kGame = SanctumMap("Pilgrim");
		// The account bar holds the sanctum's ticket in the energy slot; its button opens the ticket shop.
		GameScreen.Until(() => GameScreen.Text("AssetPanel(Clone)/titleGroup/titleLabel") == "Spirit Sanctum");
		Open(kGame, "energyGroup/energyButton", UI_PANEL.SANCTUN_TICKET_SHOP_PANEL);
		Assert.Equal("5 left", GameScreen.Text("SanctumTicketShopPanel(Clone)/leftCountLabel"));
		Assert.Equal("20", GameScreen.Text("SanctumTicketShopPanel(Clone)/currencyCountLabel"));
		GameScreen.Click("SanctumTicketShopPanel(Clone)/buyButton");
		GameScreen.Until(() => Shown("energyCountLabel") == "1" && Shown("diaCountLabel") == "80");
		Assert.Equal("+1", GameScreen.Text("SanctumTicketShopPanel(Clone)/buyEffGroup/buyEffCountLabel"));
		Assert.Equal("", GameScreen.Text("energyGroup/energyMaxCountLabel"));
		// One ticket may be held (FixC SPIRIT_SANCTUM_MAX_HAVE_COUNT).
		GameScreen.Click("SanctumTicketShopPanel(Clone)/buyButton");
		Assert.Equal("No more sanctum tickets fit (at most 1).", Message(kGame));
		Assert.Equal(80, kGame.NetdataManager.GetAccDiamond());
		// The slot's tip tells how tickets refill (Currency_Charge).
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Click("SanctumTicketShopPanel(Clone)/closeButton");
		Open(kGame, "energyGroup/energyInfoButton", UI_PANEL.ENERGY_TIP_PANEL);
		Assert.StartsWith("\nOne ticket every 24 hours, up to 1.", GameScreen.Text("EnergyTipPanel(Clone)/descLabel"));
	}

	// The sanctum ticket refills one a day from the date the server keeps: the log-in brings it and the
	// slot's tip counts down from it; a day later on the player's clock the server gives the ticket, which
	// the next log-in brings to the slot and the map's reset spends.
	[Fact]
	public void SanctumTicketTipCountsDownToTheRefillTheServerGives()
	{
		kServer.NewPlayer("VigilRival");
		GameManager kGame = Lobby("Vigil");
		Assert.InRange(kGame.NetdataManager.GetCurrencyChargeByChargeTime(CURRENCY.SANCTUM_RESET_TICKET), 86000, 86400);
		Open(kGame, "RBBtnGroup/BattleButton", UI_PANEL.BATTLE_MAP_PANEL);
		Open(kGame, "SpiritSanctumButton", UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL);
		GameScreen.Until(() => GameScreen.Text("AssetPanel(Clone)/titleGroup/titleLabel") == "Spirit Sanctum");
		Open(kGame, "energyGroup/energyInfoButton", UI_PANEL.ENERGY_TIP_PANEL);
		Assert.Matches(@"Next ticket in (23:59|24:00):\d\d\nFull in (23:59|24:00):\d\d$", GameScreen.Text("EnergyTipPanel(Clone)/descLabel"));
		GameScreen.Click("EnergyTipPanel(Clone)/BackCollider");
		string strKey = kGame.NetdataManager.GetSessionKey();
		GameScreen.Until(() => GameObject.Find("IndicatorPanel(Clone)/backGround") == null);
		kServer.Call("EFUpdateMyData", strKey, "\"uptDatas\":[{\"key\":\"add_seconds\",\"value1\":86400}]");
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
		GameScreen.Until(() => Shown("energyCountLabel") == "1");
		GameScreen.Click("SpiritSanctumMapPanel(Clone)/ResetButton");
		Assert.Equal("Use a sanctum ticket to draw new opponents? The sanctum starts over.", Message(kGame));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => Shown("energyCountLabel") == "0");
	}

	// The store's billing starts as the login starts it.
	static void StartBilling(GameManager kGame)
	{
		DradevoInAppManager.StartSetup(DradevoUser.Instance.LocalUser.userKey.ToString(),
			new LDSystem.LDAction<bool, DradevoException>((bSuccess, kError) => kGame.IsInAppInitSucceed = bSuccess));
		GameScreen.Until(() => kGame.IsInAppInitSucceed);
	}

	[Fact]
	public void ThePeriodPassPaidInTheStoreGivesItsDiamondsOnceADay()
	{
		GameManager kGame = Lobby("Subscriber");
		StartBilling(kGame);
		Open(kGame, "RM_Grid/BlessButton", UI_PANEL.SHOP_PERIOD_PANEL);
		Assert.Equal("Monthly Pass", GameScreen.Text("ShopPeriodPanel(Clone)/nameLabel"));
		// Only this test's own call makes the store answer paid.
		DradevoInAppRequest.TestPaymentKey = "receipt-of-subscriber";
		try
		{
			GameScreen.Click("ShopPeriodPanel(Clone)/buyButton");
			GameScreen.Until(() => kGame.NetdataManager.GetLeftCountDiaPeriodDays() == 30);
		}
		finally
		{
			DradevoInAppRequest.TestPaymentKey = null;
		}
		// The pass's points raise the VIP grade.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.VIP_LEVELUP_PANEL) != null);
		Assert.Equal("VIP 3", GameScreen.Text("VIPLevelUpPanel(Clone)/gradeNameLabel"));
		GameScreen.Click("VIPLevelUpPanel(Clone)/okButton");
		GameScreen.Click("ShopPeriodPanel(Clone)/closeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SHOP_PERIOD_PANEL) == null);
		Open(kGame, "RM_Grid/BlessButton", UI_PANEL.SHOP_PERIOD_PANEL);
		// Opened again it offers the day's diamonds (the days left shown as the game counts them).
		Transform kPanel = kGame.UIManager.GetPanel(UI_PANEL.SHOP_PERIOD_PANEL).transform;
		Assert.Equal("31d ", kPanel.Find("currencyDescLabel").GetComponent<UILabel>().text);
		Assert.True(UICamera.Click(kPanel.Find("buyButton").gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == 150);
		Assert.Contains("Not_Available_Anymore", kServer.Call("EFVipPeriodReward", kGame.NetdataManager.GetSessionKey()));
	}

	[Fact]
	public void LuckyBoxHelpTellsTheBoxsRulesAndTheCharactersItsMileageGives()
	{
		GameManager kGame = Lobby("Reader");
		Open(kGame, "RM_Grid/LuckyShopButton", UI_PANEL.LUCKY_BOX_PANEL);
		Open(kGame, "LuckyBoxPanel(Clone)/HelpButton", UI_PANEL.UIHELP_POPUP_PANEL);
		Assert.Equal("Diamond box", GameScreen.Text("UIHelpPopupPanel(Clone)/titleLabel"));
		GameScreen.Click("UIHelpPopupPanel(Clone)/CloseButton");
		Open(kGame, "LuckyBoxPanel(Clone)/MileageListButton", UI_PANEL.LUCKYBOX_CHARACTER_HELP_POPUP_PANEL);
		Assert.Equal("A character is certain after 1 draws", GameScreen.Text("LuckyBoxCharacterHelpPopupPanel(Clone)/DescLabel"));
		Assert.Equal(3, GameScreen.Find("LuckyBoxCharacterHelpPopupPanel(Clone)/ScrollView/WrapContent").transform.childCount);
		Assert.Equal("Knight", GameScreen.Text("WrapContent/Common_Item(Clone)/itemNameLabel"));
	}

	[Fact]
	public void TheFundPaidInTheStoreGivesItsJoiningReward()
	{
		GameManager kGame = Lobby("Investor", true);
		StartBilling(kGame);
		Open(kGame, "LT_Grid/FundButton", UI_PANEL.EVENT_MAIN_PAENL);
		GameScreen.Until(() => GameObject.Find("EventInfoFund/nonBuyGroup/BuyButton") != null);
		GameScreen.Click("EventInfoFund/nonBuyGroup/BuyButton");
		Assert.Equal("Join the fund? It is open up to level 1.", Message(kGame));
		string strSession = kGame.NetdataManager.GetSessionKey();
		// Only this test's own call makes the store answer paid.
		DradevoInAppRequest.TestPaymentKey = "receipt-of-investor";
		try
		{
			GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
			GameScreen.Until(() => NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strSession)).account.funds.ContainsKey("1601"));
		}
		finally
		{
			DradevoInAppRequest.TestPaymentKey = null;
		}
		// The account as the next login reads it holds the fund; tapped again, the fund's entry
		// offers its joining reward.
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strSession)).account);
		Transform kMain = kGame.UIManager.GetPanel(UI_PANEL.EVENT_MAIN_PAENL).transform;
		Assert.True(UICamera.Click(System.Array.Find(kMain.GetComponentsInChildren<EventMainListItem>(), x => x.eventItem.uiType == 6).gameObject));
		GameScreen.Until(() => kMain.GetComponentInChildren<EventInfoFund>() != null
			&& kMain.GetComponentInChildren<EventInfoFund>().transform.Find("buyGroup").gameObject.activeSelf);
		Transform kFund = kMain.GetComponentInChildren<EventInfoFund>().transform;
		long lDiamonds = kGame.NetdataManager.GetAccDiamond();
		Assert.True(UICamera.Click(kFund.Find("buyGroup/buyScrollView/buyGrid").GetChild(0).Find("rewardGroup/rewardButton").gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == lDiamonds + 100);
		Assert.Equal(1, kGame.NetdataManager.GetFundValue(1601));
	}

	// The running gold sale sells its goods at the discount it shows, and its purchases left drop.
	[Fact]
	public void TheGoldSaleChargesItsDiscountedPriceAndCountsThePurchase()
	{
		GameManager kGame = Lobby("Bargainer", true);
		Open(kGame, "LT_Grid/EventButton", UI_PANEL.EVENT_MAIN_PAENL);
		Transform kMain = kGame.UIManager.GetPanel(UI_PANEL.EVENT_MAIN_PAENL).transform;
		EventMainListItem kSale = null;
		GameScreen.Until(() => (kSale = System.Array.Find(kMain.GetComponentsInChildren<EventMainListItem>(), x => x.eventItem.uiType == 7)) != null);
		Assert.True(UICamera.Click(kSale.gameObject));
		GameScreen.Until(() => kMain.GetComponentInChildren<EventInfoSaleListItem>() != null);
		Assert.Equal("30%", GameScreen.Text("EventInfoSaleListItem(Clone)/saleLabel"));
		string strLeft = TableManager.ParseUICode("Induction_Payment_UI_2", false);
		Assert.Equal(TextInterpretor.LDStringParser.Format(strLeft, "3"), GameScreen.Text("EventInfoSaleListItem(Clone)/countLabel"));
		GameScreen.Click("EventInfoSaleListItem(Clone)/buyButton");
		Message(kGame);
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => GameScreen.Text("EventInfoSaleListItem(Clone)/countLabel") == TextInterpretor.LDStringParser.Format(strLeft, "2"));
		Assert.Equal(100 - 70, kGame.NetdataManager.GetAccDiamond());
		Assert.Equal(20000, kGame.NetdataManager.GetAccGold());
	}

	// A stage entered from its entry panel's team button, played to its victory.
	void WonFrom(GameManager kGame, string strStage)
	{
		// The first story quest done, as its panel's taps in the lobby end it: the result's retry
		// waits for that.
		string strSession = kGame.NetdataManager.GetSessionKey();
		kServer.Call("EFQuestReward", strSession, "\"idx\":" + kGame.NetdataManager.GetQuest().idx);
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strSession)).account);
		GameScreen.Click(strStage);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		NetworkMessenger.CDNPort = kServer.iPort.ToString();
		GameScreen.Click("StageMapEnterPanel(Clone)/teamSelectButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TEAM_SELECT_PANEL) != null);
		GameScreen.Click("TeamSelectPanel(Clone)/buttonGroup/EnterButton");
		Played(kGame);
	}

	// The battle's frames (a question on the way answered OK), its monsters fallen, its result.
	static void Played(GameManager kGame)
	{
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == "stage_forest" && kGame.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null); ++i)
		{
			GameObject goOk = UnityHost.Find("UIRoot/PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
			if (goOk != null && goOk.activeInHierarchy)
				UICamera.Click(goOk);
			UnityHost.RunFrame(0.1f);
		}
		ModeTests.Won(kGame);
	}

	// Past the main tutorial, the result offers the exit and the retry.
	static void Offered()
	{
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeInHierarchy);
		Assert.True(GameScreen.Find("ResultPanel(Clone)/ButtonGrid/RetryButton").activeSelf);
	}

	[Fact]
	public void TowerFloorWithTodaysEntryUsedIsEnteredAgainForDiamondsFromItsResult()
	{
		GameManager kGame = ModeTests.BattleMap(kServer, "Rebuyer");
		ModeTests.Today(kGame);
		GameScreen.Click("HeroesTowerButton");
		GameScreen.Click("HeroesTowerMapPanel(Clone)/Towers/1");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		WonFrom(kGame, "WrapContent/2/LeftStage");
		Offered();
		Assert.Equal("Heroes Tower", GameScreen.Text("ResultPanel(Clone)/StageNameGroup/dungeonTypeLabel"));
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/RetryButton");
		Assert.Equal("No entries left on this floor today. Buy one more entry?", Message(kGame));
		Assert.Equal("10", GameScreen.Text("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)/PopupGroup/PopupPriceLabel"));
		long lDiamonds = kGame.NetdataManager.GetAccDiamond();
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		// The entry bought, the floor's battle starts again.
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == lDiamonds - 10 && kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
		RowDataContainer.StageInfo.DataSegment kFloor = kGame.GamedataManager.GetLastSelectDungeonStageData().StageData;
		Assert.Equal(1, kGame.NetdataManager.GetTowerStageByStageID(kFloor.DungeonID, kFloor.StageID).charge);
	}

	[Fact]
	public void WeeklyStageWithTodaysEntriesUsedIsEnteredAgainForDiamondsFromItsResult()
	{
		GameManager kGame = ModeTests.BattleMap(kServer, "Returner");
		ModeTests.Today(kGame);
		GameScreen.Click("WeeklyButton");
		WonFrom(kGame, "StageGroup/0/301101");
		Offered();
		// The day's other two entries, each from the last result's retry.
		for (int i = 0; i < 2; ++i)
		{
			GameScreen.Click("ResultPanel(Clone)/ButtonGrid/RetryButton");
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
			Played(kGame);
			Offered();
		}
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/RetryButton");
		Assert.Equal("No entries left today. Buy one more entry? (1 more can be bought today)", Message(kGame));
		long lDiamonds = kGame.NetdataManager.GetAccDiamond();
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == lDiamonds - 10 && kGame.UIManager.GetPanel(UI_PANEL.RESULT_PANEL) == null);
		Assert.Equal(0, kGame.NetdataManager.GetWeeklyRejoinAbleCount(kGame.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID));
	}

	[Fact]
	public void SkipTicketsTheDiamondsCannotPayForAreNotBoughtForTheSweep()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Sweeper");
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("AdventureButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null);
		WonFrom(kGame, "StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		Offered();
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/ExitButton");
		for (int i = 0; i < 1000 && !(Application.loadedLevelName == "Lobby_02" && kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null); ++i)
			UnityHost.RunFrame(0.1f);
		Cheat(kGame, "set_account_asset", CURRENCY.DIAMOND, 0);
		GameScreen.Click("StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL) != null);
		GameScreen.Click("StageMapEnterPanel(Clone)/Anchor_MidCenter/Center/ButtonGroup/SkipButton");
		Assert.Equal("Not enough skip tickets: buy 1 more?", Message(kGame));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Not enough Diamonds. Get more Diamonds in the shop?");
		Assert.Equal(0, kGame.NetdataManager.GetCurrency(17));
	}

	// Guide 1 played through leaves the step at guide 3, the first stage's clear: until it passes,
	// the stage's result offers only the next stage; in the lobby the mage's line passes it.
	[Fact]
	public void BeforeTheFirstStagesGuideTheResultOffersOnlyTheNextStage()
	{
		GameManager kGame = ModeTests.Lobby(kServer, "Novice");
		kServer.Call("EFGuideSetStep", kGame.NetdataManager.GetSessionKey(), "\"guide\":3");
		kGame.NetdataManager.SetGuideStep(3);
		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("AdventureButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null);
		WonFrom(kGame, "StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		GameScreen.Until(() => UnityHost.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/NextButton").activeInHierarchy);
		Assert.False(GameScreen.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/ExitButton").activeSelf);
		Assert.False(GameScreen.Find("UIRoot/ResultPanel(Clone)/ButtonGrid/RetryButton").activeSelf);
		GameScreen.Click("ResultPanel(Clone)/ButtonGrid/NextButton");
		// Back in the lobby, the clear's level-up closed, the lobby's guide check finds guide 3.
		for (int i = 0; i < 1000 && kGame.UIManager.GetPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL) == null; ++i)
			UnityHost.RunFrame(0.1f);
		GameScreen.Click("AccountLevelUpPanel(Clone)/okButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null);
		Assert.Equal("Well fought! From now on you may retry a stage or leave the battle when you like.", GameScreen.Text("TutorialPanel(Clone)/DescGroup/DescLabel"));
		GameScreen.Until(() => kGame.NetdataManager.GetGuide().step == 4);
	}

	// The shop a result offers, accepted: the lobby's shop opens on its tab with its goods.
	static void Accepted(GameManager kGame, string strMessage, int iGroup)
	{
		Assert.Equal(strMessage, Message(kGame));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		for (int i = 0; i < 1000 && UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid/Common_ShopItem(Clone)") == null; ++i)
			UnityHost.RunFrame(0.1f);
		Assert.True(GameScreen.Find("ShopPanel(Clone)/tapGrid/" + iGroup).activeSelf);
		Open(kGame, "grid/Common_ShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
	}

	// Every third stage won opens the secret shop, every second tower floor won the dark shop.
	[Fact]
	public void TheSecretShopOpensFromTheStagesAndTheDarkShopFromTheTowerAndSellTheirGoods()
	{
		GameManager kGame = ModeTests.BattleMap(kServer, "Wanderer");
		string strKey = kGame.NetdataManager.GetSessionKey();
		DungeonModeTests.Clear(kServer, strKey, "EFDungeonGame", 10101);
		DungeonModeTests.Clear(kServer, strKey, "EFDungeonGame", 10101);
		DungeonModeTests.Clear(kServer, strKey, "EFTowerGame", 101101);
		kServer.Call("EFTowerEnterBuy", strKey, "\"stageIdx\":101101");
		ModeTests.Today(kGame);
		GameScreen.Click("AdventureButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.STAGE_MAP_PANEL) != null);
		WonFrom(kGame, "StagePanel(Clone)/Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101");
		Accepted(kGame, "A secret shop has appeared! Visit it now?", 10);
		long lGold = kGame.NetdataManager.GetAccGold();
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == lGold - 500);

		kGame.UIManager.ShowPanel(UI_PANEL.BATTLE_MAP_PANEL, new BaseUIRelayData(UI_PANEL.BATTLE_MAP_PANEL, 0));
		GameScreen.Click("HeroesTowerButton");
		GameScreen.Click("HeroesTowerMapPanel(Clone)/Towers/1");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.HEROES_TOWER_PANEL) != null);
		UnityHost.RunFrame(0.05f);
		WonFrom(kGame, "WrapContent/2/LeftStage");
		Accepted(kGame, "A dark shop has appeared! Visit it now?", 24);
		long lDiamonds = kGame.NetdataManager.GetAccDiamond();
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == lDiamonds - 30);
		// The second goods without the diamonds.
		Cheat(kGame, "set_account_asset", CURRENCY.DIAMOND, 0);
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPopupPanel(Clone)") == null);
		UICamera.Click(GameScreen.Find("ShopPanel(Clone)/scrollView/grid").transform.GetChild(1).gameObject);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SHOP_POPUP_PANEL) != null);
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		Assert.Equal("Not enough Diamonds. Get more Diamonds in the shop?", Message(kGame));
	}

	[Fact]
	public void TeamArenaShopGoodsAreBoughtWithTheTeamArenasPoints()
	{
		GameManager kGame = Lobby("Tactician");
		GameScreen.Click("RM_Grid/ShopButton");
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPanel(Clone)/tapGrid/53") != null);
		GameScreen.Click("ShopPanel(Clone)/tapGrid/53");
		// The tab's two goods, three upgrade stones each for a point, what a three-team arena win gives.
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPanel(Clone)/scrollView/grid").transform.childCount == 2);
		Open(kGame, "grid/Common_ShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		Assert.Equal("Not enough Team Arena Points.", Message(kGame));
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => UnityHost.Find("UIRoot/ShopPopupPanel(Clone)") == null);
		Cheat(kGame, "set_account_asset", CURRENCY.VICTORY_POINT, 2);
		Open(kGame, "grid/Common_ShopItem(Clone)", UI_PANEL.SHOP_POPUP_PANEL);
		GameScreen.Click("ShopPopupPanel(Clone)/shopItemPopupObj/buyButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(CURRENCY.VICTORY_POINT) == 1);
	}
}
