using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Characters: the list, a character's details, evolution, skills and the collection, opened
/// through their entry points and tapped as a player would, against the server stand-in.
/// </summary>
public class CharacterTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public CharacterTests(SocialServer kServer)
	{
		this.kServer = kServer;
		// The battle-power reference the loading scene downloads from the CDN.
		GameScreen.LoadBattlePowerReference();
	}

	// A game at the lobby with the account's characters, as the way to the lobby fetches them.
	static GameManager Lobby(SocialServer kServer, string strNick)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		kGame.NetworkManager.CharacterListByGrpIDReq(new System.Collections.Generic.List<int>(kGame.NetdataManager.GetCharacterGroupIndexList()));
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101) != null);
		return kGame;
	}

	// The lobby scene, whose state the character panels tell of their groups; the character
	// button's panel, open (after what the player does first at the lobby).
	static GameManager List(SocialServer kServer, string strNick, System.Action<GameManager> fnFirst = null)
	{
		GameManager kGame = Lobby(kServer, strNick);
		fnFirst?.Invoke(kGame);
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		GameScreen.Click("RM_Grid/CharacterButton");
		// Cells and popups take taps once the panel has finished opening.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<BasePanel>().panelState == BasePanel.PANEL_STATE.SHOW);
		return kGame;
	}

	// The info panel of the character list's cell named after the character group.
	static GameManager Info(SocialServer kServer, string strNick, string strCharGrp, System.Action<GameManager> fnFirst = null)
	{
		GameManager kGame = List(kServer, strNick, fnFirst);
		GameScreen.Click("CharacterListParent/" + strCharGrp);
		GameScreen.Until(() => GameObject.Find("CharacterInfoTabCharacter(Clone)/button") != null);
		return kGame;
	}

	[Fact]
	public void CharacterListCountsOwnedHeroesAmongTheOpenOnes()
	{
		GameManager kGame = Lobby(kServer, "Lister");
		CharacterListPanel.InitIsOnSortList();
		kGame.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL);
		Assert.Equal("3", GameScreen.Text("CharacterListPanel(Clone)/CharacterCount"));
		Assert.Equal(" / 5", GameScreen.Text("CharacterListPanel(Clone)/CharacterMaxCount"));
		Assert.Equal("40 / 20", GameScreen.Text("CharacterListParent/101/SoulStoneGroup/SoulStoneValue"));
		// The guardian, not owned but with its soul stones, heads the list.
		Assert.Equal("104", GameScreen.Find("CharacterListParent").transform.GetChild(0).name);
	}

	[Fact]
	public void CharacterInfoShowsLevelAndItsDetailTheStats()
	{
		Info(kServer, "Viewer", "101");
		Assert.Equal("Lv.5", GameScreen.Text("charInfoGroup/charInfoLevelLabel"));
		Assert.Equal("EXP 0 / 600", GameScreen.Text("CharacterInfoTabCharacter(Clone)/expLabel"));
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/DetailButton");
		Assert.Contains("Attack: [EAEAEA] 137", GameScreen.Text("CharacterInfoDetailPanel(Clone)/statLabel"));
	}

	[Fact]
	public void EvolutionTakesTheNextGradesSoulStonesAndGold()
	{
		GameManager kGame = Info(kServer, "Evolver", "101");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		Assert.Equal("Team power: 350", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/nowBPLabel"));
		Assert.Equal("2,000", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/priceLabel"));
		GameScreen.Click("CharacterInfoEvolutionPanel(Clone)/evolutionButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).grade == 2);
		Assert.Equal(20, kGame.NetdataManager.GetCharacter(101).soulStone);
		Assert.Equal(8000, kGame.NetdataManager.GetAccGold());
	}

	// The knight is of Earth: strong against Aqua, weak against Wind.
	[Fact]
	public void EvolutionAndDetailNameTheAttributeTheHeroIsWeakAgainst()
	{
		Info(kServer, "Weakling", "101");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		Assert.Equal("[EEC891]Strong against [EAEAEA] Against Aqua: attack +100 percent", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/strongAttributeLabel"));
		Assert.Equal("[EEC891]Weak against [EAEAEA] Against Wind: defence -100 percent", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/weakAttributeLabel"));
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/DetailButton");
		Assert.EndsWith("Weak against [EAEAEA] Against Wind: defence -100 percent", GameScreen.Text("CharacterInfoDetailPanel(Clone)/statLabel"));
	}

	[Fact]
	public void RecruitedGuardiansEnterLeadsBackToTheListWhereItIsOwned()
	{
		GameManager kGame = Info(kServer, "Recruiter", "104");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) != null);
		// Enter takes taps once the guardian's model has loaded and the panel's delay has passed.
		UnityHost.RunFrame(2f);
		GameScreen.Click("CharacterGetDirectionPanel(Clone)/enterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL) == null);
		GameScreen.Click("AssetPanel(Clone)/Anchor_TopLeft/A_Top1/BackButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL) != null && GameObject.Find("CharacterListParent/104/Name") != null);
		Assert.Equal("4", GameScreen.Text("CharacterListPanel(Clone)/CharacterCount"));
		Assert.Equal("Lv.1 Guardian[FFFFFF]+0[-]", GameScreen.Text("CharacterListParent/104/Name"));
	}

	[Fact]
	public void EvolutionWithTooFewSoulStonesShowsItsMessage()
	{
		Info(kServer, "Short", "102");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		Assert.Equal("5 / 20", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/soulStoneLabel"));
		GameScreen.Click("CharacterInfoEvolutionPanel(Clone)/evolutionButton");
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)/MessageRoot/messageLabel") != null
			&& GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "Not enough soul stones.");
	}

	[Fact]
	public void SkillLevelRisesForGoldAndASkillPoint()
	{
		GameManager kGame = Info(kServer, "Skiller", "101");
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/2");
		Assert.Equal("1", GameScreen.Text("CharacterInfoSkillListItem(Clone)/LevelGroup/LevelLabel"));
		GameScreen.Click("CharacterInfoSkillListItem(Clone)/PlusButton");
		GameScreen.Click("ApplyGroup/ApplyButton");
		GameScreen.Until(() => GameScreen.Text("CharacterInfoSkillListItem(Clone)/LevelGroup/LevelLabel") == "2");
		GameScreen.Until(() => GameScreen.Text("CharacterInfoTabSkill(Clone)/SkillPointLabel").StartsWith("2/10"));
		Assert.Equal(9800, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void EquipmentEvolvesForItsMaterialAndGold()
	{
		GameManager kGame = Info(kServer, "Smith", "101");
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/1");
		Assert.Equal("Attack: 6", GameScreen.Text("evolutionGroup/evoValueLabel"));
		Assert.Equal("8 [FFFFFF]/ 1", GameScreen.Text("evoMaterialItemGrid/Common_Item(Clone)/MaterialCount"));
		GameScreen.Click("evolutionGroup/evoButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).items.ContainsKey("1") && kGame.NetdataManager.GetCharacter(101).items["1"].grade == 2);
		Assert.Equal(9900, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void CostumeFromTheCostumeShopIsBoughtForDiamondsAndWorn()
	{
		GameManager kGame = Lobby(kServer, "Dresser");
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		// The lobby's costume shop lists the costumes on sale; one opens its character's costume tab.
		GameScreen.Click("RM_Grid/CostumeButton");
		GameScreen.Until(() => GameObject.Find("costumeGrid/CostumeShopItem(Clone)") != null);
		Assert.Equal("Crimson Knight", GameScreen.Text("costumeGrid/CostumeShopItem(Clone)/costumeName"));
		GameScreen.Click("costumeGrid/CostumeShopItem(Clone)");
		GameScreen.Until(() => GameObject.Find("1012/buyGroup/buyButton") != null);
		Assert.Equal("30", GameScreen.Text("1012/buyGroup/buyButton/priceLabel"));
		GameScreen.Click("1012/buyGroup/buyButton");
		GameScreen.Until(() => GameObject.Find("buttonRoot/Common_CurrencyButton(Clone)") != null);
		GameScreen.Click("buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).costume.id == 1012);
		Assert.Equal(70, kGame.NetdataManager.GetAccDiamond());
		// The basic costume is still owned and is worn again.
		GameScreen.Click("1011/equipGroup/equipButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).costume.id == 1011);
	}

	// The hero list's order chosen from its sort popups as the player chooses it: the owned heroes (Knight 101 Lv.5
	// with 40 soul stones, Archer 102 with 5, Mage 103 with none) between the guardian that can be recruited and the
	// priest that cannot.
	[Fact]
	public void CharacterListSortPopupsChosenReorderTheHeroes()
	{
		List(kServer, "Sorter");
		System.Func<string> fnOrder = () =>
		{
			string strOrder = "";
			foreach (Transform t in GameScreen.Find("CharacterListParent").transform)
				strOrder += t.gameObject.activeSelf ? (strOrder.Length > 0 ? " " : "") + t.name : "";
			return strOrder;
		};
		GameScreen.Until(() => fnOrder() == "104 102 103 101 105");
		System.IO.StringWriter kOutput = new System.IO.StringWriter();
		Program.Execute("choose SortList1 Descending", kOutput);
		Assert.Equal("104 101 103 102 105", fnOrder());
		Program.Execute("choose SortList2 Soul stones", kOutput);
		Assert.Equal("104 101 102 103 105", fnOrder());
		Program.Execute("choose SortList2 Battle power", kOutput);
		Assert.Equal("chose Descending in SortList1\nchose Soul stones in SortList2\nno item \"Battle power\" in SortList2: Level | Grade | Team power | Soul stones\n",
			kOutput.ToString().Replace("\r", ""));
		Assert.Equal("Soul stones", GameScreen.Find("SortList2").GetComponent<UIPopupList>().value);
	}

	// A lobby hero tapped where the camera sees it is focused, its card showing; a drag turns it; the ground
	// tapped goes back.
	[Fact]
	public void LobbyHeroTappedIsFocusedTurnedByADragAndLeftOnTheGround()
	{
		GameManager kGame = Lobby(kServer, "Focuser");
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => GameObject.Find("characterGroupFront/3/Common_3dCharacter(Clone)") != null);
		System.IO.StringWriter kOutput = new System.IO.StringWriter();
		Program.Execute("click MainGroupObj/Positions/1", kOutput);
		GameScreen.Until(() => GameObject.Find("MainFocusPlayerInfo(Clone)") != null);
		Assert.Equal("Young Knight", GameScreen.Text("MainFocusPlayerInfo(Clone)/NameLabel"));
		Assert.Equal("Lv.5", GameScreen.Text("MainFocusPlayerInfo(Clone)/LevelLabel"));
		Assert.Equal("Team power: 350", GameScreen.Text("MainFocusPlayerInfo(Clone)/BattlePointLabel"));
		Transform tModel = GameScreen.Find("MainGroupObj/Positions/1").GetComponentInChildren<LDPawn>().transform;
		float fYaw = tModel.localEulerAngles.y;
		Program.Execute("drag MainGroupObj/Positions/1 30 0", kOutput);
		Assert.Equal((fYaw + 330f) % 360f, tModel.localEulerAngles.y, 2);
		Program.Execute("click MainGroupObj/Terrain", kOutput);
		GameScreen.Until(() => GameObject.Find("MainFocusPlayerInfo(Clone)") == null);
	}

	// A post written on the character's board (the test server's guest-book port).
	static void Post(SocialServer kServer, string strNick, string strCharGrp, string strText)
	{
		Info(kServer, strNick, strCharGrp);
		NetworkMessenger.GuestBookAddress = "127.0.0.1";
		NetworkMessenger.GuestBookPort = kServer.iGuestBookPort.ToString();
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/BoardButton");
		GameScreen.Until(() => GameObject.Find("CharacterInfoBoardPanel(Clone)/chatInput") != null);
		GameScreen.Find("CharacterInfoBoardPanel(Clone)/chatInput").GetComponent<UIInput>().value = strText;
		GameScreen.Click("CharacterInfoBoardPanel(Clone)/writeButton");
		GameScreen.Until(() => GameObject.Find("messageRoot/descLabel") != null);
	}

	[Fact]
	public void SupportBoardPostIsListedAsItsWritersOwn()
	{
		Post(kServer, "Writer", "101", "Hello board");
		Assert.Equal("Hello board", GameScreen.Text("messageRoot/descLabel"));
		Assert.Equal("Writer", GameScreen.Text("messageRoot/nickLabel"));
		Assert.True(GameScreen.Find("messageRoot/deleteButton").activeSelf);
		// The best tab holds no post yet; the latest tab lists it again.
		GameScreen.Click("CharacterInfoBoardPanel(Clone)/bestTab");
		GameScreen.Until(() => GameObject.Find("messageRoot/descLabel") == null);
		GameScreen.Click("CharacterInfoBoardPanel(Clone)/latelyTab");
		GameScreen.Until(() => GameObject.Find("messageRoot/descLabel") != null);
	}

	[Fact]
	public void CollectionListsTheCategorysHeroesAndOpensOnesDetail()
	{
		GameManager kGame = Lobby(kServer, "Collector");
		kGame.UIManager.ShowPanel(UI_PANEL.COLLECTION_PANEL, new BaseUIRelayData(UI_PANEL.COLLECTION_PANEL, 0));
		Assert.Equal(5, GameScreen.Find("characterListScroll/characterListGrid").transform.childCount);
		GameScreen.Until(() => GameScreen.Text("CollectionPanel(Clone)/achievementMaxCountLabel").EndsWith("/  3"));
		GameScreen.Click("characterListGrid/CollectionCharacter(Clone)");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.COLLECTION_DETAIL_PANEL) != null);
		Assert.Equal("Knight story", GameScreen.Text("CollectionDetailPanel(Clone)/StoryLabel"));
		Assert.Equal("Knight Strike", GameScreen.Text("collectionSkillRoot/CollectionSkillItem(Clone)/SkillNameLabel"));
	}

	// Frames until the answers asked for have come (the busy overlay is gone).
	static void Settle()
	{
		UnityHost.RunFrame(0.05f);
		GameScreen.Until(() => UnityHost.Find("IndicatorPanel(Clone)/backGround") == null && GameObject.Find("IndicatorPanel(Clone)/backGround") == null);
	}

	// The first popup's button (OK, or the price button of a purchase question).
	static void Ok()
	{
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)/buttonRoot") != null);
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/" + GameScreen.Find("PopupPanel(Clone)/buttonRoot").transform.GetChild(0).name);
	}

	[Fact]
	public void EquipmentAdvancesAndCraftsWhatItsEvolutionLacks()
	{
		GameManager kGame = Info(kServer, "Crafter", "101");
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/1");
		// Every part evolves once (one after another), then the character advances.
		GameScreen.Click("evolutionGroup/evoAllButton");
		GameScreen.Until(() => GameObject.Find("advenceGroup/AdvenceButton") != null);
		Assert.Equal(9400, kGame.NetdataManager.GetAccGold());
		Assert.Equal(2, kGame.NetdataManager.GetAccItemCountByItemID(1001));
		// The grade it advances to, over the six parts, above the character's panel.
		GameScreen.Click("advenceGroup/AdvenceInfoButton");
		Assert.Equal("Evolve every part to advance to [00FF00]Rare +1[-]", GameScreen.Text("CharacterInfoAdvenceInfoPanel(Clone)/descLabel"));
		Assert.Equal(6, GameScreen.Find("CharacterInfoAdvenceInfoPanel(Clone)/grid").transform.childCount);
		GameScreen.Click("CharacterInfoAdvenceInfoPanel(Clone)/closeButton");
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL));
		GameScreen.Click("advenceGroup/AdvenceButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_ADVENCE_RESULT_PANEL) != null);
		Assert.Equal("[00FF00]+1[-]", GameScreen.Text("etcInfoGroup/etcInfoAdvanceLabel"));
		// The advance adds its bonus to each part's stat.
		Assert.Equal("Attack : 139", GameScreen.Text("CharacterAdvenceResultPanel(Clone)/atkNowLabel"));
		Assert.Equal("140", GameScreen.Text("CharacterAdvenceResultPanel(Clone)/atkNextLabel"));
		GameScreen.Click("CharacterAdvenceResultPanel(Clone)/closeButton");
		// The next grade needs steel, which the quick evolution makes from ore and leather.
		GameScreen.Until(() => GameScreen.Text("evolutionGroup/evoButton/evoButtonLabel") == "Quick evolve");
		int iParts = kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().selectEquipmentItem.GetPartType();
		GameScreen.Click("evolutionGroup/evoButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacterEquip(101, iParts).grade == 3);
		Assert.Equal(9150, kGame.NetdataManager.GetAccGold());
		Assert.Equal(1, kGame.NetdataManager.GetAccItemCountByItemID(1001));
		// Steel made from the material's panel: from ore and leather, then (the ore spent) from ore
		// smelted out of fragments first.
		GameScreen.Click("EquipmentGroup/Armor/2");
		GameScreen.Click("evoMaterialItemGrid/Common_Item(Clone)");
		Assert.Equal("Steel making", GameScreen.Text("CharacterInfoMaterialMakePanel(Clone)/MaterialName"));
		GameScreen.Click("CharacterInfoMaterialMakePanel(Clone)/MakeButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccItemCountByItemID(1003) == 1);
		GameScreen.Click("evoMaterialItemGrid/Common_Item(Clone)");
		GameScreen.Click("CharacterInfoMaterialMakePanel(Clone)/MakeButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccItemCountByItemID(1003) == 2);
		Assert.Equal(2, kGame.NetdataManager.GetAccItemCountByItemID(1004));
		Assert.Equal(9040, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void InventoryFragmentsAreCombinedIntoOre()
	{
		GameManager kGame = Lobby(kServer, "Smelter");
		kGame.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 0));
		Settle();
		GameScreen.Until(() => System.Array.Exists(GameObject.FindObjectsOfType<Common_ItemSimple>(), kCell => kCell.transform.Find("CombineButton").gameObject.activeInHierarchy));
		Assert.True(UICamera.Click(System.Array.Find(GameObject.FindObjectsOfType<Common_ItemSimple>(), kCell => kCell.transform.Find("CombineButton").gameObject.activeInHierarchy).transform.Find("CombineButton").gameObject));
		GameScreen.Until(() => GameObject.Find("ItemMakePanel(Clone)/prevItemCountLabel") != null);
		Assert.Equal("[72FF00]4[-]/[999999]2[-]", GameScreen.Text("ItemMakePanel(Clone)/prevItemCountLabel"));
		GameScreen.Click("ItemMakePanel(Clone)/makeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.COMMON_REWARD_PANEL) != null);
		Assert.Equal(9, kGame.NetdataManager.GetAccItemCountByItemID(1001));
		Assert.Equal(2, kGame.NetdataManager.GetAccItemCountByItemID(1004));
		Assert.Equal(1, GameScreen.Find("rewardGrid").transform.childCount);
	}

	// The gift box's select box described so, its second pick taken.
	static void GiftBox(GameManager kGame, string strDesc, string strSelectPanel)
	{
		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GiftTap");
		Settle();
		System.Predicate<GiftItem> fnBox = kItem => kItem.transform.Find("DescLabel").GetComponent<UILabel>().text == strDesc;
		GameScreen.Until(() => System.Array.Exists(GameObject.FindObjectsOfType<GiftItem>(), fnBox));
		Assert.True(UICamera.Click(System.Array.Find(GameObject.FindObjectsOfType<GiftItem>(), fnBox).transform.Find("RewardButton").gameObject));
		GameScreen.Until(() => GameObject.Find("Wrapcontent/1") != null);
		GameScreen.Click("Wrapcontent/1");
		GameScreen.Click(strSelectPanel + "/OkButton");
		Settle();
		kGame.UIManager.HidePanel(UI_PANEL.MAIL_PANEL);
	}

	static void GiftJewel(GameManager kGame)
	{
		GiftBox(kGame, "Ruby x1", "JewelSelectBoxPanel(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetAccJewelList().Count == 1);
	}

	[Fact]
	public void GiftJewelReplacesTheSlotsJewelWhichThenEnchantsIt()
	{
		GameManager kGame = Info(kServer, "Jeweller", "101", GiftJewel);
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/4");
		GameScreen.Click("CharacterInfoTabJewel(Clone)/ButtonGrid/EquipButton");
		GameScreen.Until(() => GameObject.Find("JewelWarpcotent/Common_JewelSimple(Clone)") != null);
		Assert.Equal("Sapphire", GameScreen.Text("JewelWarpcotent/Common_JewelSimple(Clone)/JewelNameLabel"));
		GameScreen.Click("JewelWarpcotent/Common_JewelSimple(Clone)");
		// The ruby goes back to the stash for its exchange price.
		GameScreen.Click("JewelAdminPanel(Clone)/ButtonGrid/ChangeButton");
		Ok();
		GameScreen.Until(() => kGame.NetdataManager.GetCharacterJewelSlot(101, 1).idx == 21);
		Assert.Equal(9000, kGame.NetdataManager.GetAccGold());
		Assert.Equal(11, kGame.NetdataManager.GetAccJewelList()[0].idx);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.JEWEL_ADMIN_PANEL) == null);
		// The sapphire melts the ruby in: its 20 exp reach level 1.
		GameScreen.Click("CharacterInfoTabJewel(Clone)/ButtonGrid/ReforgeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.JEWEL_ADMIN_PANEL) != null);
		Settle();
		GameScreen.Click("JewelWarpcotent/Common_JewelSimple(Clone)");
		Assert.Equal("Defence: +12[FFE400](+2)[-]", GameScreen.Text("ReforgeGroup/ValueLabel"));
		GameScreen.Click("JewelAdminPanel(Clone)/ButtonGrid/ReforgeButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacterJewelSlot(101, 1).level == 1);
		Assert.Empty(kGame.NetdataManager.GetAccJewelList());
		Assert.Equal(8800, kGame.NetdataManager.GetAccGold());
		Assert.Equal("LV.1", GameScreen.Text("CharacterInfoTabJewel(Clone)/DescRoot/Common_JewelDesc(Clone)/JewelLevelLabel"));
	}

	// Things given by the developer console's command (its update list as JSON), seen as a new
	// login sees them.
	static void Given(SocialServer kServer, GameManager kGame, string strUpdates)
	{
		string strKey = kGame.NetdataManager.GetSessionKey();
		kServer.Call("EFUpdateMyData", strKey, "\"uptDatas\":" + strUpdates);
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", strKey)).account);
	}

	[Fact]
	public void TopLevelJewelIsPromotedThenTranscendedWithAShiningJewel()
	{
		GameManager kGame = Info(kServer, "Promoter", "103", kLobby => Given(kServer, kLobby, "[{\"key\":\"add_jewel\",\"value1\":\"32\",\"value2\":\"1\"}]"));
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/4");
		// The emerald's main stat with its level's upgrade (ItemUpgradeValue).
		Assert.Contains("Health: +220", GameScreen.Text("Common_JewelDesc(Clone)/LabelPanel/LTLabel"));
		Assert.Equal("Promote", GameScreen.Text("CharacterInfoTabJewel(Clone)/ButtonGrid/ReforgeButton/EnterCurrencyGroup/EnterCurrency1/TitleLabel"));
		GameScreen.Click("CharacterInfoTabJewel(Clone)/ButtonGrid/ReforgeButton");
		Ok();
		GameScreen.Until(() => kGame.NetdataManager.GetCharacterJewelSlot(103, 1).idx == 32);
		Assert.Equal(9000, kGame.NetdataManager.GetAccGold());
		GameScreen.Until(() => GameScreen.Text("CharacterInfoTabJewel(Clone)/DescRoot/Common_JewelDesc(Clone)/JewelNameLabel") == "Shining Emerald");
		// The shining emerald at its top level transcends on the shining jewel of the stash.
		GameScreen.Click("CharacterInfoTabJewel(Clone)/ButtonGrid/ReforgeButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.JEWEL_ADMIN_PANEL) != null);
		Settle();
		GameScreen.Click("JewelWarpcotent/Common_JewelSimple(Clone)");
		GameScreen.Click("JewelAdminPanel(Clone)/ButtonGrid/ReforgeButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacterJewelSlot(103, 1).superGrade == 1);
		Assert.Empty(kGame.NetdataManager.GetAccJewelList());
	}

	// The inventory's jewel tab opens on Descending; its jewel's info panel lists the stash high
	// first under Descending and low first under Ascending.
	[Fact]
	public void JewelSortPopupChosenOrdersTheStashAsItReads()
	{
		GameManager kGame = Lobby(kServer, "Gemsorter");
		Given(kServer, kGame, "[{\"key\":\"add_jewel\",\"value1\":\"21\",\"value2\":\"1\"},{\"key\":\"add_jewel\",\"value1\":\"32\",\"value2\":\"1\"}]");
		InvenTab(kGame, 1);
		Assert.Equal("Descending", GameScreen.Find("TabRoot1/1/PopupListPanel/SortPopup1").GetComponent<UIPopupList>().value);
		GameScreen.Click("TabRoot1/1/ScrollView/WrapContent/Common_JewelSimple(Clone)");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.JEWEL_INFO_PANEL) != null);
		Settle();
		System.Func<string> fnOrder = () => Names("JewelInfoPanel(Clone)/JewelScrollView/JewelWarpcotent", "JewelNameLabel");
		Assert.Equal("Shining Emerald, Sapphire", fnOrder());
		System.IO.StringWriter kOutput = new System.IO.StringWriter();
		Program.Execute("choose JewelInfoPanel(Clone)/PopupListPanel/SortPopup1 Ascending", kOutput);
		Assert.Equal("Sapphire, Shining Emerald", fnOrder());
		Program.Execute("choose JewelInfoPanel(Clone)/PopupListPanel/SortPopup1 Descending", kOutput);
		Assert.Equal("Shining Emerald, Sapphire", fnOrder());
	}

	// The inventory's spirit tab opens on Descending with the higher grade first, and lists the
	// lower grade first under Ascending.
	[Fact]
	public void SpiritSortPopupChosenOrdersTheStashAsItReads()
	{
		GameManager kGame = Lobby(kServer, "Spiritsorter");
		Given(kServer, kGame, "[{\"key\":\"add_spirit\",\"value1\":\"1\",\"value2\":\"1\"},{\"key\":\"add_spirit\",\"value1\":\"1\",\"value2\":\"2\"}]");
		InvenTab(kGame, 2);
		System.Func<string> fnOrder = () => Names("TabRoot2/2/ScrollView/WrapContent", "nameLabel");
		Assert.Equal("Descending", GameScreen.Find("TabRoot2/2/PopupListPanel/SortPopup1").GetComponent<UIPopupList>().value);
		Assert.Equal("Blaze, Ember", fnOrder());
		Program.Execute("choose TabRoot2/2/PopupListPanel/SortPopup1 Ascending", new System.IO.StringWriter());
		Assert.Equal("Ember, Blaze", fnOrder());
	}

	[Fact]
	public void SupportBoardOwnPostIsDeletedAfterItsQuestion()
	{
		Post(kServer, "Eraser", "102", "Gone soon");
		GameScreen.Click("messageRoot/deleteButton");
		Assert.Equal("Delete this message?", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		Ok();
		GameScreen.Until(() => GameObject.Find("messageRoot/descLabel") == null);
		Assert.Equal("More", GameScreen.Text("CharacterInfoBoardPanel(Clone)/scrollView/listRoot/-1/moreRoot/ContentLabel"));
	}

	[Fact]
	public void GiftSpiritBreaksIntoAStoneFromTheInventory()
	{
		GameManager kGame = Lobby(kServer, "Breaker");
		GiftBox(kGame, "Ember x1", "SpiritSelectBoxPanel(Clone)");
		Assert.Single(kGame.NetdataManager.GetAccSpiritList());
		SpiritInfo(kGame);
		Assert.Equal("Breeze", GameScreen.Text("SpiritInfoPanel(Clone)/SpiritDescRoot/Common_SpiritDesc(Clone)/SpiritNameLabel"));
		GameScreen.Click("SpiritInfoPanel(Clone)/PieceButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_BREAK_PANEL) != null);
		Settle();
		GameScreen.Click("SpiritBreakPanel(Clone)/ButtonGrid/BreakButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccSpiritList().Count == 0);
		Assert.Equal(1, kGame.NetdataManager.GetAccItemCountByItemID(2001));
		// The broken spirit leaves its info page, which goes back to the inventory's spirit tab under its title.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_INFO_PANEL) == null);
		Assert.Equal("0", GameScreen.Text("TabRoot2/2/CurStashCountLabel"));
		Assert.Equal("Inventory", kGame.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().titleLabel.text);
	}

	// The inventory's tab (as the lobby's inventory button opens it).
	static void InvenTab(GameManager kGame, int iTab)
	{
		kGame.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 0));
		Settle();
		GameScreen.Click("InvenPanel(Clone)/TabGroup/" + iTab);
		Settle();
	}

	// The names that a list's shown cells read, in the list's order.
	static string Names(string strList, string strLabel)
	{
		string strOrder = "";
		foreach (Transform t in GameScreen.Find(strList).transform)
			strOrder += t.gameObject.activeSelf ? (strOrder.Length > 0 ? ", " : "") + t.Find(strLabel).GetComponent<UILabel>().text : "";
		return strOrder;
	}

	// The inventory's spirit tab and the info panel of its first spirit.
	static void SpiritInfo(GameManager kGame)
	{
		InvenTab(kGame, 2);
		GameScreen.Click("TabRoot2/2/ScrollView/WrapContent/Common_SpiritSimple(Clone)");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_INFO_PANEL) != null);
		Settle();
	}

	// The admin panel of the inventory's first spirit, from its info panel's left button (so labelled).
	static void SpiritAdmin(GameManager kGame, string strButton)
	{
		SpiritInfo(kGame);
		Assert.Equal(strButton, GameScreen.Text("SpiritInfoPanel(Clone)/LeftButton/Label"));
		GameScreen.Click("SpiritInfoPanel(Clone)/LeftButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_ADMIN_PANEL) != null);
		Settle();
	}

	[Fact]
	public void InventorySpiritLevelsUpOnAnotherSpirit()
	{
		GameManager kGame = Lobby(kServer, "Spiritist");
		Given(kServer, kGame, "[{\"key\":\"add_spirit\",\"value1\":\"2\",\"value2\":\"1\"},{\"key\":\"add_spirit\",\"value1\":\"2\",\"value2\":\"1\"}]");
		SpiritAdmin(kGame, "Enchant");
		// The first row is the spirit being enchanted; the second, not yet chosen, melts into it.
		Assert.False(GameScreen.Find("SpiritWarpcontent").transform.GetChild(1).Find("selectCheck").gameObject.activeSelf);
		Assert.True(UICamera.Click(GameScreen.Find("SpiritWarpcontent").transform.GetChild(1).gameObject));
		Assert.Equal("Dodge: +14[FFE400](+2)[-]", GameScreen.Text("SpiritAdminPanel(Clone)/SpiritDescRoot/Common_SpiritDesc(Clone)/DescGroup/ReforgeGroup/ValueLabel"));
		GameScreen.Click("SpiritAdminPanel(Clone)/ButtonGrid/ReforgeButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccSpiritList().Count == 1);
		Assert.Equal(2, kGame.NetdataManager.GetAccSpiritList()[0].level);
		Assert.Equal(9900, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void InventorySpiritAwakensASlotForItsStone()
	{
		GameManager kGame = Lobby(kServer, "Awakener");
		Given(kServer, kGame, "[{\"key\":\"add_spirit\",\"value1\":\"1\",\"value2\":\"1\"},{\"key\":\"add_item\",\"value1\":\"2001\",\"value2\":\"1\"}]");
		SpiritInfo(kGame);
		GameScreen.Click("SpiritInfoPanel(Clone)/RightButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_AWAKE_PANEL) != null);
		Settle();
		// The first slot, then the first awakening grade (the grid lists the grades from the top).
		Assert.True(UICamera.Click(GameScreen.Find("AwakeSlotGrid").transform.GetChild(0).Find("EmptyGroup/AddButton").gameObject));
		Transform tGrade1 = GameScreen.Find("AwakeItemGrid").transform.GetChild(1);
		Assert.Equal("1 / 1", tGrade1.Find("StoneGrid/0/Label").GetComponent<UILabel>().text);
		Assert.True(UICamera.Click(tGrade1.Find("AwakeButton").gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetAccSpiritList()[0].option[0] == 1);
		Assert.Equal(0, kGame.NetdataManager.GetAccItemCountByItemID(2001));
		Assert.Equal(9800, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void TopLevelInventorySpiritEvolvesOnAnotherOfItsGrade()
	{
		GameManager kGame = Lobby(kServer, "Evolver");
		// Two grade-1 spirits brought to their top level, each on 45 others (10 EXP apiece, 450 to level 10).
		Given(kServer, kGame, "[" + string.Join(",", System.Linq.Enumerable.Repeat("{\"key\":\"add_spirit\",\"value1\":\"1\",\"value2\":\"1\"}", 92)) + "]");
		string[] strGids = kGame.NetdataManager.GetAccSpiritList().ConvertAll(kSpirit => kSpirit.gid.ToString()).ToArray();
		for (int i = 0; i < 2; ++i)
		{
			kServer.Call("EFSpiritLvlUp", kGame.NetdataManager.GetSessionKey(), "\"spiritGid\":" + strGids[i] + ",\"burnSpirits\":[" + string.Join(",", strGids, 2 + i * 45, 45) + "]");
		}
		Given(kServer, kGame, "[]");
		SpiritAdmin(kGame, "Evolve");
		// Both top-level spirits are listed; the tap on the one being evolved does nothing, the other is its material.
		Assert.True(UICamera.Click(GameScreen.Find("SpiritWarpcontent").transform.GetChild(0).gameObject));
		Assert.True(UICamera.Click(GameScreen.Find("SpiritWarpcontent").transform.GetChild(1).gameObject));
		GameScreen.Click("SpiritAdminPanel(Clone)/ButtonGrid/EvolutionButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.SPIRIT_GET_DIRECTION_PANEL) != null);
		Assert.Equal("Blaze", GameScreen.Text("SpiritGetDirectionPanel(Clone)/EvolutionGroup/evolNameLabel"));
		Assert.Equal(2, kGame.NetdataManager.GetAccSpiritList()[0].grade);
		Assert.Equal(500, kGame.NetdataManager.GetAccGold());
	}
}
