using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Friends, guilds, chat and rankings: the screens driven as a player taps them, against the
/// server stand-in, with other players as accounts the test makes.
/// </summary>
public class SocialTests : IClassFixture<SocialServer>, System.IDisposable
{
	readonly SocialServer kServer;
	GameManager kGame;

	public SocialTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The fixture's game, with what the start scene gives the UI manager: its sound list (blank
	// clips) and the badge and pointer prefabs.
	GameManager Game(string strNick, out Account kAccount)
	{
		kGame = GameScreen.Game(kServer, strNick, out kAccount);
		return kGame;
	}

	// The game's web socket (guilds and chat open it) is closed as the game's restart closes it, so
	// none keeps running after its test.
	public void Dispose()
	{
		if (kGame != null)
			kGame.NetworkManager.Clear();
	}

	// A label's text once its object is there, else null (for waiting on a server's answer).
	static string Shown(string strPath)
	{
		GameObject go = UnityHost.Find(strPath) ?? GameObject.Find(strPath);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	[Fact]
	public void FriendRequestFoundByNickIsAcceptedAndHeartsGoBothWays()
	{
		Account kMe;
		GameManager kGame = Game("Alice", out kMe);
		(string strBob, Account kBob) = kServer.NewPlayer("Bob");

		kGame.UIManager.ShowFriendPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		Assert.Equal("0/30", GameScreen.Text("FriendMainPanel(Clone)/friendGroup/friendCountLabel"));

		// Add friends: find Bob by nick and ask him.
		GameScreen.Click("FriendMainPanel(Clone)/tabs/2");
		UIInput kFind = GameScreen.Find("requestGroup/findInput").GetComponent<UIInput>();
		kFind.value = "Bob";
		GameScreen.Click("requestGroup/findButton");
		GameScreen.Until(() => Shown("recommendGrid/FriendRecommendItem(Clone)/nameLabel") == "Bob");
		GameScreen.Click("FriendRecommendItem(Clone)/requestButton");
		GameScreen.Until(() => Shown("requestGroup/requestCountLabel") == "1/30");
		Assert.Equal("Bob", GameScreen.Text("requestGrid/FriendRequestItem(Clone)/nameLabel"));

		// Bob accepts and sends a heart; the friends tab shows him with a heart to take.
		Assert.Contains("success", kServer.Call("EFFriendAccept", strBob, "\"uid\":" + kMe.uid));
		Assert.Contains("success", kServer.Call("EFFriendCPSend", strBob, "\"uid\":" + kMe.uid));
		GameScreen.Click("FriendMainPanel(Clone)/tabs/0");
		kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>().UpdateFriendTData();
		GameScreen.Until(() => Shown("friendGroup/friendCountLabel") == "1/30");
		string strItem = "friendGrid/" + kBob.uid + "/";
		Assert.Equal("Bob", GameScreen.Text(strItem + "nameLabel"));
		Assert.Equal("icon_heart", GameScreen.Find(strItem + "receiveButton/receiveIcon").GetComponent<UISprite>().spriteName);

		// Taking it adds one friendship point; sending one back reaches Bob.
		GameScreen.Click(strItem + "receiveButton");
		GameScreen.Until(() => kGame.NetdataManager.GetCurrency(CURRENCY_TYPE.FRIEND_HEART) == 1);
		Assert.Equal("icon_sandclock", GameScreen.Find(strItem + "receiveButton/receiveIcon").GetComponent<UISprite>().spriteName);
		GameScreen.Click(strItem + "sendButton");
		GameScreen.Until(() => !GameScreen.Find(strItem + "sendButton").GetComponent<UIButton>().isEnabled);
		Assert.Contains("\"recvCnt\":1", kServer.Call("EFFriendsList", strBob));
	}

	// A friend who sent a heart after the player's own heart of the day shows it to take.
	[Fact]
	public void HeartFromAFriendAlreadySentToIsShownToTake()
	{
		Account kMe;
		GameManager kGame = Game("Carol", out kMe);
		(string strDan, Account kDan) = kServer.NewPlayer("Dan");
		string strMe = kGame.NetdataManager.GetSessionKey();
		Assert.Contains("success", kServer.Call("EFFriendAdd", strMe, "\"uid\":" + kDan.uid));
		Assert.Contains("success", kServer.Call("EFFriendAccept", strDan, "\"uid\":" + kMe.uid));
		Assert.Contains("success", kServer.Call("EFFriendCPSend", strMe, "\"uid\":" + kDan.uid));
		Assert.Contains("success", kServer.Call("EFFriendCPSend", strDan, "\"uid\":" + kMe.uid));

		kGame.UIManager.ShowFriendPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		GameScreen.Click("FriendMainPanel(Clone)/tabs/0");
		GameScreen.Until(() => Shown("friendGroup/friendCountLabel") == "1/30");
		string strItem = "friendGrid/" + kDan.uid + "/";
		Assert.Equal("icon_heart", GameScreen.Find(strItem + "receiveButton/receiveIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Take", GameScreen.Text(strItem + "receiveButton/receiveLabel"));
		Assert.False(GameScreen.Find(strItem + "sendButton").GetComponent<UIButton>().isEnabled);
	}

	// Looking oneself up as a friend is refused with its message, before any request.
	[Fact]
	public void SearchingOneselfAsFriendShowsItsMessage()
	{
		Account kMe;
		GameManager kGame = Game("Jack", out kMe);
		kGame.UIManager.ShowFriendPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		GameScreen.Click("FriendMainPanel(Clone)/tabs/2");
		GameScreen.Find("requestGroup/findInput").GetComponent<UIInput>().value = "Jack";
		GameScreen.Click("requestGroup/findButton");
		Assert.Equal("That is your own nickname.", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
	}

	// A guild name shorter than GUILD_MIN_NAME_LEN is refused on the spot, its message over the open
	// create popup: the field asks for a name and no gold goes.
	[Fact]
	public void TooShortGuildNameIsRefusedAndCostsNothing()
	{
		Account kMe;
		GameManager kGame = Game("Carol", out kMe);
		CreateGuild(kGame, "K");
		Assert.Equal("Enter a guild name", GameScreen.Find("GuildCreatePopupPanel(Clone)/input").GetComponent<UIInput>().value);
		Assert.Equal("A guild name takes 2 to 12 letters.", Shown("PopupPanel(Clone)/MessageRoot/messageLabel"));
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL));
		Assert.Equal(10000, kGame.NetdataManager.GetCurrency(1));
		Assert.Equal(0, kGame.NetdataManager.GetJoinClan().gid);
	}

	// Bob's guild, found by name from the guild screen, takes Dave's application.
	[Fact]
	public void GuildFoundByNameTakesAnApplication()
	{
		(string strBob, Account kBob) = kServer.NewPlayer("Bob2");
		Assert.Contains("success", kServer.Call("EFClanOpen", strBob, "\"name\":\"Lancers\",\"intro\":\"Hi\",\"joinType\":1"));
		Account kMe;
		GameManager kGame = Game("Dave", out kMe);
		kGame.UIManager.ShowGuildPanel();
		GameScreen.Until(() => Shown("grid/GuildInfoListItem(Clone)/nameLabel") != null);
		GameScreen.Click("GuildCreatePanel(Clone)/findButton");
		GameScreen.Find("GuildFindPopupPanel(Clone)/input").GetComponent<UIInput>().value = "Lancers";
		GameScreen.Click("GuildFindPopupPanel(Clone)/findButton");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/infoGroup/nameLabel") == "Lancers");
		Assert.Equal("Bob2", GameScreen.Text("GuildMainPanel(Clone)/infoGroup/masterNameLabel"));
		Assert.Equal("Apply", GameScreen.Text("GuildMainPanel(Clone)/buttons/button02/Label"));
		GameScreen.Click("GuildMainPanel(Clone)/buttons/button02");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/buttons/button02/Label") == "Cancel application");
		Assert.Equal(9, kGame.NetdataManager.GetJoinClan().grade);
	}

	// A new guild's master, back from the lobby, accepts an applicant, makes him officer, sets the
	// notice and hands the guild over; as a member he cannot manage any more.
	[Fact]
	public void GuildMasterAcceptsPromotesAndHandsOver()
	{
		Account kMe;
		GameManager kGame = Game("Erin", out kMe);
		CreateGuild(kGame, "Archers");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/infoGroup/nameLabel") == "Archers");
		Assert.Equal(5000, kGame.NetdataManager.GetCurrency(1));
		(string strFrank, Account kFrank) = kServer.NewPlayer("Frank");
		Assert.Contains("success", kServer.Call("EFClanJoin", strFrank, "\"clanGid\":" + kGame.NetdataManager.GetJoinClan().gid));

		// From the lobby again: the master's own guild, with Frank waiting.
		kGame.UIManager.HidePanel(UI_PANEL.GUILD_MAIN_PANEL);
		GameScreen.Until(() => GameObject.Find("GuildMainPanel(Clone)") == null);
		kGame.UIManager.ShowGuildPanel();
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/buttons/button02/Label") == "Manage");
		GameScreen.Click("GuildMainPanel(Clone)/buttons/button02");
		Assert.Equal("Frank", GameScreen.Text("grid/GuildMemberManagerListItem(Clone)/nameLabel"));
		GameScreen.Click("grid/GuildMemberManagerListItem(Clone)/button01");
		GameScreen.Until(() => kGame.NetdataManager.GetClan().members.Count == 2);
		GuildMemberManagerListItem kFrankRow = null;
		GameScreen.Until(() => (kFrankRow = FindRow("Frank")) != null && kFrankRow.gradeLabel.text == "Member");
		Assert.True(UICamera.Click(kFrankRow.button01.gameObject));
		GameScreen.Until(() => (kFrankRow = FindRow("Frank")) != null && kFrankRow.gradeLabel.text == "Officer");

		GameScreen.Click("GuildMainPanel(Clone)/buttons/button02");
		GameScreen.Find("GuildNoticePopupPanel(Clone)/input").GetComponent<UIInput>().value = "Hunt at nine";
		GameScreen.Click("GuildNoticePopupPanel(Clone)/okButton");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/infoGroup/noticeButton/noticeLabel") == "Hunt at nine");

		Assert.True(UICamera.Click(kFrankRow.button01.gameObject));
		GameScreen.Click("buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/buttons/button02/Label") == "Leave");
		Assert.Contains("\"grade\":1", kServer.Call("EFClanSummaryGet", strFrank, "\"clanGid\":" + kGame.NetdataManager.GetJoinClan().gid));
	}

	// The ranking screen as the lobby opens it; the gold tab lists the richest player first.
	[Fact]
	public void RankingByGoldListsTheRichestFirst()
	{
		Account kMe;
		GameManager kGame = Game("Hank", out kMe);
		string strGina = kServer.NewPlayer("Gina").Item1;
		Assert.Contains("success", kServer.Call("EFUpdateMyData", strGina, "\"uptDatas\":[{\"key\":\"set_account_asset\",\"value1\":1,\"value2\":90000}]"));
		kGame.UIManager.ShowPanel(UI_PANEL.RANKING_PANEL, new BaseUIRelayData(UI_PANEL.RANKING_PANEL, new object[] { "00", "12,0" }));
		GameScreen.Until(() => Shown("rankWrapContent/PVPUserListItem(Clone)/topLabel") != null);
		GameScreen.Click("RankingPanel(Clone)/buttonGrid/13,0");
		GameScreen.Until(() => FirstRanked() == "Gina");
		Assert.Equal("Ranked by gold held.", GameScreen.Text("RankingPanel(Clone)/descGroup/descLabel"));
		Assert.Equal("Hank", GameScreen.Text("myRankRoot/PVPUserListItem(Clone)/topLabel"));
		// The arena group's button shows its rankings' buttons.
		GameScreen.Click("RankingPanel(Clone)/buttonGrid/30");
		Assert.True(GameScreen.Find("RankingPanel(Clone)/buttonGrid/6,0").activeInHierarchy);
	}

	// A visited player's character list shows the heroes it owns, with their levels, and not the one
	// it holds as soul stones only.
	[Fact]
	public void VisitedPlayersCharacterListShowsTheHeroesItOwnsWithTheirLevels()
	{
		kGame = ModeTests.Lobby(kServer, "Lena");
		Account kMaya = kServer.NewPlayer("Maya").Item2;
		// The visit shows the visited team where the lobby scene places the player's.
		UnityHost.LoadScene("Lobby_02");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
		kGame.UIManager.ShowVisitPanel(kMaya.uid);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null);
		GameScreen.Click("VisitPanel(Clone)/CharacterButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL) != null);
		UnityHost.RunFrame();
		Transform kList = GameScreen.Find("CharacterListPanel(Clone)/CharacterListObject/CharacterListParent").transform;
		System.Collections.Generic.List<string> ltNames = new System.Collections.Generic.List<string>();
		foreach (Transform kItem in kList)
			if (kItem.gameObject.activeSelf)
				ltNames.Add(kItem.Find("Name").GetComponent<UILabel>().text);
		ltNames.Sort();
		Assert.Equal(new[] { "Lv.1 Archer[FFFFFF]+0[-]", "Lv.1 Mage[FFFFFF]+0[-]", "Lv.5 Knight[FFFFFF]+0[-]" }, ltNames);
	}

	// A line typed in the chat comes back over the web socket in the world channel, and in the
	// guild channel once the player has a guild.
	[Fact]
	public void ChatLinesComeBackInTheWorldAndGuildChannels()
	{
		Account kMe;
		GameManager kGame = Game("Ivy", out kMe);
		// The login panel's first heartbeat opens the web socket; its log-in joins the channel.
		kGame.NetworkManager.HeartBeat();
		// The socket opens in real time, and now and then an opening hangs until the game tries again
		// five seconds later; frames run until it has logged in.
		System.Diagnostics.Stopwatch kWatch = System.Diagnostics.Stopwatch.StartNew();
		while (!kGame.NetworkManager.IsSocketLogin() && kWatch.Elapsed.TotalSeconds < 20)
		{
			UnityHost.RunFrame(0.05f);
			System.Threading.Thread.Sleep(5);
		}
		GameScreen.Until(() => kGame.ChatManager.ChannelID == 1);
		kGame.UIManager.ShowPanel(UI_PANEL.CHAT_PANEL);
		GameScreen.Find("ChatPanel(Clone)/inputGroup/ChatInput").GetComponent<UIInput>().value = "Hello all";
		GameScreen.Click("ChatPanel(Clone)/inputGroup/sendButton");
		GameScreen.Until(() => Shown("chatListRoot/Common_ChatLabel(Clone)/ChatLabel") == "Hello all");
		Assert.Equal("(World) Ivy : ", GameScreen.Text("chatListRoot/Common_ChatLabel(Clone)/NickLabel"));

		kGame.UIManager.HidePanel(UI_PANEL.CHAT_PANEL);
		CreateGuild(kGame, "Scribes");
		GameScreen.Until(() => kGame.ChatManager.messageClanList.Count > 0);
		kGame.UIManager.ShowPanel(UI_PANEL.CHAT_PANEL);
		GameScreen.Click("ChatPanel(Clone)/tabs/2");
		GameScreen.Find("ChatPanel(Clone)/inputGroup/ChatInput").GetComponent<UIInput>().value = "Guild meeting";
		GameScreen.Click("ChatPanel(Clone)/inputGroup/sendButton");
		GameScreen.Until(() => Shown("chatListRoot/Common_ChatLabel(Clone)/ChatLabel").StartsWith("Guild meeting"));
	}

	// The name on the list's first place.
	static string FirstRanked()
	{
		foreach (PVPUserListItem kRow in Object.FindObjectsOfType<PVPUserListItem>())
		{
			if (kRow.transform.parent.name == "rankWrapContent" && kRow.gameObject.activeInHierarchy && kRow.rankFrontLabel.text == "1")
				return kRow.topLabel.text;
		}
		return null;
	}

	// The frames until the mail box's requests are answered.
	static void Settle()
	{
		UnityHost.RunFrame(0.05f);
		GameScreen.Until(() => GameObject.Find("IndicatorPanel(Clone)/backGround") == null);
	}

	// Herald's guild raid boss, beaten by him, leaves guild mail for every member: Gwen, a member, reads
	// it in the mail's guild tab, its quick move leads to the guild, and delete-all empties the tab.
	[Fact]
	public void BeatenRaidBossLeavesGuildMailThatMembersReadAndDelete()
	{
		(string strHerald, Account kHerald) = kServer.NewPlayer("Herald");
		string strClan = "\"clanGid\":" + NJson.Decode<EFClanOpen.Ack>(kServer.Call("EFClanOpen", strHerald, "\"name\":\"Horns\",\"intro\":\"Hi\",\"joinType\":0")).clanGid;
		Account kMe;
		GameManager kGame = Game("Gwen", out kMe);
		kServer.Call("EFClanJoin", kGame.NetdataManager.GetSessionKey(), strClan);
		kGame.NetdataManager.SetAccount(NJson.Decode<EFAccountData.Ack>(kServer.Call("EFAccountData", kGame.NetdataManager.GetSessionKey())).account);
		string strStage = strClan + ",\"stageIdx\":201101";
		kServer.Call("EFClanDungeonOpen", strHerald, strStage);
		long lKey = NJson.Decode<EFClanDungeonStart.Ack>(kServer.Call("EFClanDungeonStart", strHerald, strStage + ",\"team\":{\"slots\":[{\"charGrp\":101}]}")).gameKey;
		kServer.Call("EFClanDungeonEnd", strHerald, strStage + ",\"gameKey\":" + lKey + ",\"damage\":600");

		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GuildTap");
		GameScreen.Until(() => Shown("GuildItem(Clone)/SenderLabel") == "From Herald");
		GameScreen.Click("GuildItem(Clone)/ReadButton");
		GameScreen.Until(() => Shown("MailReadPanel(Clone)/ContextLabel") == "Our guild beat the boss of Red Dragon in the guild raid!");
		GameScreen.Click("MailReadPanel(Clone)/GuildQuickMoveButton");
		GameScreen.Until(() => Shown("GuildMainPanel(Clone)/infoGroup/nameLabel") == "Horns" && kGame.UIManager.GetPanel(UI_PANEL.MAIL_READ_PANEL) == null);

		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GuildTap");
		Settle();
		GameScreen.Click("MailPanel(Clone)/AllDeleteButton");
		GameScreen.Until(() => Shown("PopupPanel(Clone)/MessageRoot/messageLabel") == "Delete all guild mail?");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_LabelButton(Clone)");
		GameScreen.Until(() => Shown("MailPanel(Clone)/guildEmptyLabel") != null);
		Assert.Equal(0, NJson.Decode<EFMailBoxInfo.Ack>(kServer.Call("EFMailBoxInfo", kGame.NetdataManager.GetSessionKey())).clanBox.total);
		Assert.Equal(1, NJson.Decode<EFMailBoxInfo.Ack>(kServer.Call("EFMailBoxInfo", strHerald)).clanBox.total);
	}

	// The guild screen's create popup, with the name typed and create tapped.
	static void CreateGuild(GameManager kGame, string strName)
	{
		kGame.UIManager.ShowGuildPanel();
		GameScreen.Click("GuildCreatePanel(Clone)/createButton");
		GameScreen.Find("GuildCreatePopupPanel(Clone)/input").GetComponent<UIInput>().value = strName;
		GameScreen.Click("GuildCreatePopupPanel(Clone)/createButton");
	}

	static GuildMemberManagerListItem FindRow(string strNick)
	{
		foreach (GuildMemberManagerListItem kRow in Object.FindObjectsOfType<GuildMemberManagerListItem>())
		{
			if (kRow.nameLabel.text == strNick && kRow.gameObject.activeInHierarchy)
				return kRow;
		}
		return null;
	}
}
