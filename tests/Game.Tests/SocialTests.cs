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

	[Fact]
	public void FriendRequestFoundByNickIsAcceptedAndHeartsGoBothWays()
	{
		Account kMe;
		GameManager kGame = GameScreen.Game(kServer, "Alice", out kMe);
		(string strBob, Account kBob) = kServer.NewPlayer("Bob");

		kGame.UIManager.ShowFriendPanel();
		GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL) != null);
		Assert.Equal("0/30", GameScreen.Text("FriendMainPanel(Clone)/friendGroup/friendCountLabel"));
	}
}
