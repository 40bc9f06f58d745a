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
		kGame.UIManager.NewObj = Resources.Load<GameObject>("UI/Common/NewObject");
		string strFile = Path.Combine(SocialServer.strRoot, "Data", "CDN", "Dev", "Event", "event.1.json");
		kGame.EventManager.eventData = NJson.Decode<WELVAVEX.Event>(File.ReadAllText(strFile));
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
	public void GiftTakenFromTheGiftBoxRaisesTheDiamonds()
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
		GameScreen.Until(() => kGame.MailManager.GiftList.Count == 1);
	}
}
