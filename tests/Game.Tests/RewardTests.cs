using System;
using System.IO;
using System.Text;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Mail, story and daily quests, achievements, events, attendance and bingo: the screens driven as
/// a player taps them, against the server stand-in.
/// </summary>
public class RewardTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public RewardTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	static bool Shown(string strPath)
	{
		return UnityHost.Find(strPath) != null || GameObject.Find(strPath) != null;
	}

	// A game at the lobby's UI root with what the start scene gives the UI manager (the new-badge
	// prefab) and the event file the login downloads from the CDN.
	static GameManager Game(SocialServer kServer, string strNick)
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		string strFile = Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Event", "event.1.json");
		kGame.EventManager.eventData = NJson.Decode<WELVAVEX.Event>(File.ReadAllText(strFile));
		// As the lobby's main panel does when it starts; the answer also gives the server's time.
		kGame.EventManager.EventListReq();
		Settle();
		return kGame;
	}

	// Frames until the answers asked for have come (the busy overlay is gone).
	static void Settle()
	{
		UnityHost.RunFrame(0.05f);
		GameScreen.Until(() => !Shown("IndicatorPanel(Clone)/backGround"));
	}

	static void Type(string strPath, string strText)
	{
		UIInput kInput = GameScreen.Find(strPath).GetComponent<UIInput>();
		kInput.value = strText;
		kInput.Submit();
	}

	static string Base64(string strText)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(strText));
	}

	[Fact]
	public void MailFromAPlayerIsReadAndAnswered()
	{
		GameManager kGame = Game(kServer, "Mina");
		(string strBruno, Account kBruno) = kServer.NewPlayer("Bruno");
		kServer.Call("EFMsgBoxSend", strBruno, "\"nick\":\"Mina\",\"context\":\"" + Base64("Hello Mina") + "\"");

		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		GameScreen.Until(() => Shown("MailItem(Clone)"));
		Assert.Equal("From Bruno", GameScreen.Text("MailItem(Clone)/SenderLabel"));
		GameScreen.Click("MailItem(Clone)/ReadButton");
		Assert.Equal("Hello Mina", GameScreen.Text("MailReadPanel(Clone)/ContextLabel"));

		GameScreen.Click("MailReadPanel(Clone)/SendButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIL_WRITE_PANEL) != null);
		Type("MailWritePanel(Clone)/ContextInput", "Hi Bruno");
		Assert.Equal("8 / 45", GameScreen.Text("MailWritePanel(Clone)/CountLabel"));
		GameScreen.Click("MailWritePanel(Clone)/SendButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIL_WRITE_PANEL) == null);
		Assert.Contains(Base64("Hi Bruno"), kServer.Call("EFMailBoxList", strBruno, "\"category\":1,\"startIdx\":1,\"count\":10"));
	}

	[Fact]
	public void MailToAnUnknownNicknameIsRefusedOnTheWritingScreen()
	{
		GameManager kGame = Game(kServer, "Nadia");
		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/WriteButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FIND_USER_PANEL) != null);
		Type("ETCNickInput", "Nobody");
		GameScreen.Click("ETCFindGroup/WriteButton");
		Assert.Equal("No player has this nickname", GameScreen.Text("ETCNickResultLabel"));
		Assert.Null(kGame.UIManager.GetPanel(UI_PANEL.MAIL_WRITE_PANEL));
	}

	[Fact]
	public void GiftTakenFromTheGiftBoxRaisesTheDiamondsOnTheAccountBar()
	{
		GameManager kGame = Game(kServer, "Omar");
		int iDiamonds = kGame.NetdataManager.GetAccDiamond();
		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GiftTap");
		GameScreen.Until(() => Shown("GiftItem(Clone)"));
		GameObject goGift = Array.Find(GameObject.FindObjectsOfType<GiftItem>(), kItem => kItem.transform.Find("DescLabel").GetComponent<UILabel>().text.EndsWith("x100")).gameObject;
		Assert.True(UICamera.Click(goGift.transform.Find("RewardButton").gameObject));
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == iDiamonds + 100);
		GameScreen.Until(() => kGame.MailManager.GiftList.Count == 4);
		// The account bar shows it at once (its count animation leaves scale marks in the text).
		GameScreen.Until(() => System.Text.RegularExpressions.Regex.Replace(GameScreen.Text("AssetPanel(Clone)/currencyGroupTable/diaGroup/diaCountLabel"), @"\[scale\][0-9.]+f|\[/scale\]", "") == (iDiamonds + 100).ToString("###,##0"));
	}

	[Fact]
	public void JewelSelectBoxGiftGivesThePickedJewel()
	{
		GameManager kGame = Game(kServer, "Lena");
		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GiftTap");
		Settle();
		GiftItem kBox = Array.Find(GameObject.FindObjectsOfType<GiftItem>(), kItem => kItem.transform.Find("DescLabel").GetComponent<UILabel>().text == "Ruby x1");
		Assert.True(UICamera.Click(kBox.transform.Find("RewardButton").gameObject));
		Settle();
		GameScreen.Click("Wrapcontent/1");
		GameScreen.Click("JewelSelectBoxPanel(Clone)/OkButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccJewelList().Count == 1);
		Assert.Equal(21, kGame.NetdataManager.GetAccJewelList()[0].idx);
	}

	[Fact]
	public void SpiritSelectBoxGiftGivesThePickedSpirit()
	{
		GameManager kGame = Game(kServer, "Sven");
		int iSpirits = kGame.NetdataManager.GetAccSpiritList().Count;
		kGame.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
		Settle();
		GameScreen.Click("MailPanel(Clone)/GiftTap");
		Settle();
		GiftItem kBox = Array.Find(GameObject.FindObjectsOfType<GiftItem>(), kItem => kItem.transform.Find("DescLabel").GetComponent<UILabel>().text == "Ember x1");
		Assert.True(UICamera.Click(kBox.transform.Find("RewardButton").gameObject));
		Settle();
		GameScreen.Click("Wrapcontent/1");
		GameScreen.Click("SpiritSelectBoxPanel(Clone)/OkButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccSpiritList().Count == iSpirits + 1);
		Assert.Contains(kGame.NetdataManager.GetAccSpiritList(), kSpirit => kSpirit.group == 2 && kSpirit.grade == 1);
	}

	[Fact]
	public void StoryQuestDialogueEndsWithItsRewardAndTheNextQuest()
	{
		GameManager kGame = Game(kServer, "Pia");
		int iGold = kGame.NetdataManager.GetAccGold();
		kGame.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_MAIN);
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null);
		Assert.Equal("Episode 1", GameScreen.Text("QuestPanel(Clone)/TitleGroup/TitleLabel"));
		for (int i = 0; i < 10 && kGame.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) != null; ++i)
		{
			GameScreen.Click("QuestPanel(Clone)/NextButton");
			Settle();
		}
		GameScreen.Until(() => kGame.NetdataManager.GetQuest().idx == 2);
		Assert.Equal(1, kGame.NetdataManager.GetLastQuestIndex());
		Assert.Equal(iGold + 2000, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void DailyQuestDoneTodayIsClaimedOnce()
	{
		GameManager kGame = Game(kServer, "Quinn");
		int iGold = kGame.NetdataManager.GetAccGold();
		kGame.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL);
		Settle();
		DailyQuestItem kCheckIn = Array.Find(GameObject.FindObjectsOfType<DailyQuestItem>(), kItem => kItem.TitleLabel.text == "Check in today(1/1)");
		Assert.Null(Array.Find(GameObject.FindObjectsOfType<DailyQuestItem>(), kItem => kItem != kCheckIn && kItem.RewardButton.activeSelf));
		Assert.True(UICamera.Click(kCheckIn.RewardButton));
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == iGold + 1000);
		Settle();
		Assert.False(Array.Exists(GameObject.FindObjectsOfType<DailyQuestItem>(), kItem => kItem.RewardButton.activeSelf));
	}

	[Fact]
	public void AchievementReachedIsClaimed()
	{
		GameManager kGame = Game(kServer, "Rosa");
		kServer.NewPlayer("Rex");
		kServer.Call("EFMsgBoxSend", kGame.NetdataManager.GetSessionKey(), "\"nick\":\"Rex\",\"context\":\"" + Base64("Hi") + "\"");
		int iGold = kGame.NetdataManager.GetAccGold();
		kGame.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL);
		Settle();
		GameScreen.Click("AchievementPanel(Clone)/BattleTab");
		AchievementItem kPenPal = Array.Find(GameObject.FindObjectsOfType<AchievementItem>(), kItem => kItem.TitleLabel.text == "Pen pal");
		Assert.Equal("1 / 1", kPenPal.ProgressLabel.text);
		Assert.True(UICamera.Click(kPenPal.RewardButton));
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == iGold + 500);
		Settle();
		Assert.True(kPenPal.CompleteGroup.activeSelf);
	}

	[Fact]
	public void EventListShowsConditionsAndACouponGivesItsReward()
	{
		GameManager kGame = Game(kServer, "Sven");
		int iGold = kGame.NetdataManager.GetAccGold();
		kGame.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL);
		Settle();
		Assert.Equal("Level-up rewards", GameScreen.Text("EventMainPanel(Clone)/eventTitleLabel"));
		Assert.Equal("Level 1 / 2", GameScreen.Text("EventCondListItem(Clone)/titleLabel"));
		Assert.True(UICamera.Click(Array.Find(GameObject.FindObjectsOfType<EventMainListItem>(), kItem => kItem.titleLabel.text == "Coupons").gameObject));
		GameScreen.Click("EventInfoCoupon/CouponButton");
		Type("CouponPanel(Clone)/input", "LOCALSERVER2026-GIFT");
		GameScreen.Click("CouponPanel(Clone)/OKButton");
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.COUPON_PANEL) == null);
		Assert.Equal(iGold + 5000, kGame.NetdataManager.GetAccGold());
	}

	[Fact]
	public void LevelEventWithEveryRewardTakenIsListedLastAsEnded()
	{
		GameManager kGame = Game(kServer, "Lars");
		kServer.Call("EFUpdateMyData", kGame.NetdataManager.GetSessionKey(), "\"uptDatas\":[{\"key\":\"set_account_level\",\"value1\":5}]");
		kGame.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL);
		Settle();
		Assert.Equal("Level-up rewards", GameScreen.Text("EventMainPanel(Clone)/eventTitleLabel"));
		// The one sequence's three conditions, each reward taken; each claim redraws the rows.
		for (int i = 0; i < 3; ++i)
		{
			Assert.True(UICamera.Click(Array.Find(GameObject.FindObjectsOfType<EventCondListItem>(), kItem => kItem.rewardButton.activeInHierarchy).rewardButton));
			Settle();
		}
		kGame.UIManager.HidePanel(UI_PANEL.EVENT_MAIN_PAENL);
		kGame.UIManager.ShowPanel(UI_PANEL.EVENT_MAIN_PAENL);
		Settle();
		Transform kList = GameObject.FindObjectOfType<EventMainListItem>().transform.parent;
		Assert.Equal("Level-up rewards", kList.GetChild(kList.childCount - 1).GetComponent<EventMainListItem>().titleLabel.text);
		Assert.NotEqual("Level-up rewards", GameScreen.Text("EventMainPanel(Clone)/eventTitleLabel"));
	}

	[Fact]
	public void ShortCouponCodeShowsItsMessage()
	{
		GameManager kGame = Game(kServer, "Tara");
		kGame.UIManager.ShowPanel(UI_PANEL.COUPON_PANEL);
		Type("CouponPanel(Clone)/input", "ABC-123");
		GameScreen.Click("CouponPanel(Clone)/OKButton");
		Assert.Equal("That coupon code is not valid.", GameScreen.Text("PopupPanel(Clone)/MessageRoot/messageLabel"));
		Assert.NotNull(kGame.UIManager.GetPanel(UI_PANEL.COUPON_PANEL));
	}

	[Fact]
	public void LaunchingEventDayRewardIsClaimed()
	{
		GameManager kGame = Game(kServer, "Uma");
		int iGold = kGame.NetdataManager.GetAccGold();
		kGame.UIManager.ShowPanel(UI_PANEL.DAILY_EVENT_PANEL);
		Settle();
		Assert.Equal("Day 1 check-in", GameScreen.Text("DailyEventListItem(Clone)/titleLabel"));
		GameScreen.Click("DailyEventListItem(Clone)/rewardGroup/rewardButton");
		GameScreen.Until(() => kGame.NetdataManager.GetAccGold() == iGold + 500);
		Settle();
		Assert.True(Shown("DailyEventListItem(Clone)/completeGroup"));
	}

	[Fact]
	public void AttendanceChecksInTodayAndShowsTheDays()
	{
		GameManager kGame = Game(kServer, "Vera");
		kGame.UIManager.ShowAttendancePanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.ATTENDANCE_PANEL) != null);
		Assert.Equal("Checked in 1 days", GameScreen.Text("AttendancePanel(Clone)/descLabel"));
		Assert.Equal("Day 1", GameScreen.Text("AttendanceListItem(Clone)/dayLabel"));
		Assert.True(Shown("AttendanceListItem(Clone)/completeGroup"));
	}

	[Fact]
	public void BingoRunBoughtWithDiamondsMarksACell()
	{
		GameManager kGame = Game(kServer, "Wes");
		int iDiamonds = kGame.NetdataManager.GetAccDiamond();
		kGame.UIManager.ShowPanel(UI_PANEL.BINGO_PANEL);
		Settle();
		Assert.Equal("Run (0)", GameScreen.Text("BingoPanel(Clone)/RunButton/runButtonLabel"));
		GameScreen.Click("BingoPanel(Clone)/RunButton");
		GameScreen.Click("PopupPanel(Clone)/buttonRoot/Common_CurrencyButton(Clone)");
		GameScreen.Until(() => kGame.NetdataManager.GetAccDiamond() == iDiamonds - 10);
		Assert.Equal("Run (1)", GameScreen.Text("BingoPanel(Clone)/RunButton/runButtonLabel"));
		GameScreen.Click("BingoPanel(Clone)/RunButton");
		GameScreen.Until(() => Array.Exists(GameObject.FindObjectsOfType<BingoItem>(), kItem => kItem.bingoGroup.activeSelf));
	}
}
