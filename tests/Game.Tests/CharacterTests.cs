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
		TableManager.BpTable = NJson.Decode<BpRef>(System.IO.File.ReadAllText(System.IO.Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Server", "bpRef.1.json")));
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
	// button's panel; the info panel of the cell named after the character group.
	static GameManager Info(SocialServer kServer, string strNick, string strCharGrp)
	{
		GameManager kGame = Lobby(kServer, strNick);
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		GameScreen.Click("RM_Grid/CharacterButton");
		// Cells take taps once the panel has finished opening.
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL) != null
			&& kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL).GetComponent<BasePanel>().panelState == BasePanel.PANEL_STATE.SHOW);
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
	}

	[Fact]
	public void CharacterInfoShowsLevelAndItsDetailTheStats()
	{
		Info(kServer, "Viewer", "101");
		Assert.Equal("Lv.5", GameScreen.Text("charInfoGroup/charInfoLevelLabel"));
		Assert.Equal("EXP 0 / 600", GameScreen.Text("CharacterInfoTabCharacter(Clone)/expLabel"));
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/DetailButton");
		Assert.Contains("ATK: [EAEAEA] 134", GameScreen.Text("CharacterInfoDetailPanel(Clone)/statLabel"));
	}

	[Fact]
	public void EvolutionTakesTheNextGradesSoulStonesAndGold()
	{
		GameManager kGame = Info(kServer, "Evolver", "101");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		Assert.Equal("Team power: 344", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/nowBPLabel"));
		Assert.Equal("2,000", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/priceLabel"));
		GameScreen.Click("CharacterInfoEvolutionPanel(Clone)/evolutionButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).grade == 2);
		Assert.Equal(20, kGame.NetdataManager.GetCharacter(101).soulStone);
		Assert.Equal(8000, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void EvolutionWithTooFewSoulStonesShowsItsMessage()
	{
		Info(kServer, "Short", "102");
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/button");
		Assert.Equal("5 / 20", GameScreen.Text("CharacterInfoEvolutionPanel(Clone)/soulStoneLabel"));
		GameScreen.Click("CharacterInfoEvolutionPanel(Clone)/evolutionButton");
		GameScreen.Until(() => GameObject.Find("PopupPanel(Clone)/MessageRoot/messageLabel") != null
			&& GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel") == "  character soul stone lack");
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
		Assert.Equal("ATK: 6", GameScreen.Text("evolutionGroup/evoValueLabel"));
		Assert.Equal("8 [FFFFFF]/ 1", GameScreen.Text("evoMaterialItemGrid/Common_Item(Clone)/MaterialCount"));
		GameScreen.Click("evolutionGroup/evoButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).items.ContainsKey("1") && kGame.NetdataManager.GetCharacter(101).items["1"].grade == 2);
		Assert.Equal(9900, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void CostumeBoughtForDiamondsIsWorn()
	{
		GameManager kGame = Info(kServer, "Dresser", "101");
		GameScreen.Click("CharacterInfoPanel(Clone)/Tabs/5");
		Assert.Equal("30", GameScreen.Text("1012/buyGroup/buyButton/priceLabel"));
		GameScreen.Click("1012/buyGroup/buyButton");
		GameScreen.Until(() => GameObject.Find("buttonRoot/Common_CurrencyButton(Clone)") != null);
		GameScreen.Click("buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetCharacter(101).costume.id == 1012);
		Assert.Equal(70, kGame.NetdataManager.GetAccDiamond());
	}

	[Fact]
	public void SupportBoardPostIsListedAsItsWritersOwn()
	{
		Info(kServer, "Writer", "101");
		NetworkMessenger.GuestBookAddress = "127.0.0.1";
		NetworkMessenger.GuestBookPort = kServer.iGuestBookPort.ToString();
		GameScreen.Click("CharacterInfoTabCharacter(Clone)/BoardButton");
		GameScreen.Until(() => GameObject.Find("CharacterInfoBoardPanel(Clone)/chatInput") != null);
		GameScreen.Find("CharacterInfoBoardPanel(Clone)/chatInput").GetComponent<UIInput>().value = "Hello board";
		GameScreen.Click("CharacterInfoBoardPanel(Clone)/writeButton");
		GameScreen.Until(() => GameObject.Find("messageRoot/descLabel") != null);
		Assert.Equal("Hello board", GameScreen.Text("messageRoot/descLabel"));
		Assert.Equal("Writer", GameScreen.Text("messageRoot/nickLabel"));
		Assert.True(GameScreen.Find("messageRoot/deleteButton").activeSelf);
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
}
