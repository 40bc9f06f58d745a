using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// What a new player holds when the lobby opens: the platform's notices shown over it.
/// </summary>
public class InventoryTests : IClassFixture<SocialServer>
{
	readonly SocialServer kServer;

	public InventoryTests(SocialServer kServer)
	{
		this.kServer = kServer;
	}

	// The lobby scene fetches the platform's notice list and pages through it in the notice popup.
	[Fact]
	public void LobbyShowsThePlatformsNoticeUntilNext()
	{
		Account kAccount;
		GameManager kGame = GameScreen.Game(kServer, "Nell", out kAccount);
		string strSys = NetworkMessenger.WelmezaSys;
		NetworkMessenger.WelmezaSys = "http://127.0.0.1:" + kServer.iPort + "/platform";
		try
		{
			UnityHost.LoadScene("Lobby_02");
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null);
			// What the lobby state does on entering: the checks the main panel held back.
			kGame.GamedataManager.CheckAccLevelUp();
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL) != null);
			Assert.Equal("Welcome", kGame.PluginManager.GetWelmezaNoticeInfo(0).title);
			Assert.Equal("http://127.0.0.1:" + kServer.iPort + "/cdn/Dev/Image/sale_gold.png", GameScreen.Find("NoticePopupPanel(Clone)/UrlTexture").GetComponent<DownloadTexture>().url);
			GameScreen.Click("NoticePopupPanel(Clone)/NextButton");
			GameScreen.Until(() => kGame.UIManager.GetPanel(UI_PANEL.NOTICE_POPUP_PANEL) == null);
		}
		finally
		{
			NetworkMessenger.WelmezaSys = strSys;
		}
	}
}
