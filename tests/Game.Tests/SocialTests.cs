using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// Friends, guilds, chat and rankings: the screens driven as a player taps them, against the
/// server stand-in, with other players as accounts the test makes.
/// </summary>
public class SocialTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public SocialTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The fixture's game, with the UI sound list the start scene gives the UI manager (blank clips).
	GameManager Game(string strNick, out Account kAccount)
	{
		GameManager kGame = GameScreen.Game(kServer, strNick, out kAccount);
		kGame.UIManager.UISoundList.AddRange(new AudioClip[32]);
		return kGame;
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
}
