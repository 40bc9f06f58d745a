using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RowDataContainer;
using UnityEngine;
using WELVAVEX;
using Xunit;

/// <summary>
/// The player's server data as the network callbacks store it (the server's answers decoded as
/// they decode them) and as the game's screens ask for it.
/// </summary>
public class NetDataTests
{
	static Repository kTables;

	// Tables of the shipped sources, with skill points for 50 diamonds (category 63), the diamond
	// shop's first-purchase offer (account limit 1) beside its plain goods, and a knight's costume
	// on sale from level 5.
	static Repository BuildTables()
	{
		string strRoot = SocialServer.strRoot, strSources = SocialServer.NewFolder(), strOut = SocialServer.NewFolder();
		foreach (string strFile in Directory.GetFiles(Path.Combine(strRoot, "Data", "Tables"), "*.csv", SearchOption.AllDirectories))
		{
			string strTarget = Path.Combine(strSources, Path.GetRelativePath(Path.Combine(strRoot, "Data", "Tables"), strFile));
			Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
			File.Copy(strFile, strTarget);
		}
		string strShop = Path.Combine(strSources, "Table_Shop");
		File.AppendAllLines(Path.Combine(strShop, "Goods.csv"), new[]
		{
			"0,40,1,63,1,Skill Points,10,Skill Points,2,50,40,icon_sp,-,-,0,10 skill points,0,1",
			"1,41,1,3,1,First Diamonds,1,First Diamonds,2,1,41,icon_dia,-,-,0,first purchase,0,1",
			"0,42,2,3,1,Diamonds,1,Diamonds,2,3,42,icon_dia,-,-,0,diamonds,0,1",
		});
		File.AppendAllLines(Path.Combine(strShop, "ShopCategory.csv"), new[] { "3,1,2,1,3,0", "63,1,2,1,63,0" });
		File.AppendAllLines(Path.Combine(strSources, "Table_Character", "CharacterCostume.csv"), new[] { "101,1013,icon_knight_red,2,Dawn Knight,1,-,1205,ATK:50,1:5,knight_red,1,1,0,0" });
		// A side guide (grade 2) that no condition starts, as panels look for one when they open.
		File.AppendAllLines(Path.Combine(strSources, "Table_Guide", "Guide.csv"), new[] { "2,2,0,0,NONE,Guide,0" });
		Assert.Equal(0, TableTool.Main(new[] { "build", strSources, strOut, "KOR" }));
		Repository kRepository = new Repository();
		foreach (string strTable in kRepository.GetTableNamesToArray())
			Assert.True(kRepository.LoadTableFromPath(strOut, Path.GetFileNameWithoutExtension(strTable)));
		return kRepository;
	}

	// A fresh game (other tests reset the engine's world) with the test tables and nothing stored.
	static GameManager Game()
	{
		if (kTables == null)
			kTables = BuildTables();
		UnityHost.Init(SocialServer.strRoot, SocialServer.NewFolder());
		// As the Start scene holds them: the managers' object with the UI manager, and the UI root.
		GameObject goManager = new GameObject("GameManager");
		goManager.AddComponent<UIManager>();
		GameManager kGame = goManager.AddComponent<GameManager>();
		GameObject goUIRoot = new GameObject("UIRoot");
		goUIRoot.AddComponent<UIRoot>();
		GameObject goCamera = new GameObject("UICamera");
		goCamera.transform.parent = goUIRoot.transform;
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<UICamera>();
		Assert.Same(kGame, Singleton<GameManager>.instance);
		kGame.LDRepository.kRepository = kTables;
		return kGame;
	}

	// The next request of type T the game queued for the game server.
	static T Sent<T>(GameManager kGame) where T : ReqBase
	{
		while (kGame.NetworkManager.queueMessages.Count > 0)
		{
			NetworkManager.HttpMessageUnit kUnit = kGame.NetworkManager.queueMessages.Dequeue() as NetworkManager.HttpMessageUnit;
			if (kUnit.kMessageUnit is T)
				return (T)kUnit.kMessageUnit;
		}
		Assert.Fail("no " + typeof(T).Name + " was sent");
		return null;
	}

	// The server's answer, handed to the request's callback as NetworkManager does.
	static void Answer(ReqBase kRequest, string strJson)
	{
		kRequest.GetCallBack()(strJson);
	}

	[Fact]
	public void LoginChainStoresTheAccountThenAsksForAndStoresItsCharacters()
	{
		GameManager kGame = Game();
		NetDataManager kNetData = kGame.NetdataManager;
		PlayerPrefs.SetString("ShowIntro_7", "1");
		LoginPanel kLogin = new GameObject("LoginPanel").AddComponent<LoginPanel>();

		typeof(LoginPanel).GetMethod("AccountData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(kLogin, new object[]
		{
			"{\"result\":\"success\",\"account\":{\"uid\":7,\"nick\":\"Tester\",\"level\":3,\"exp\":450,\"charGrps\":[101,102],"
			+ "\"assets\":[{\"currency\":1,\"value\":0,\"count\":500,\"remain\":500}]}}"
		});

		Assert.Equal(7, kNetData.GetAccountUID());
		Assert.Equal(3, kNetData.GetAccLevel());
		Assert.Equal(500, kNetData.GetAccGold());
		// Account_Level: level 3 is reached at 300 exp and level 4 at 600.
		Assert.Equal(50f, kNetData.GetAccExpPercent());

		// With a nickname and the intro seen, the friend list's answer leads to the characters the
		// account names.
		Answer(Sent<EFFriendsList.Req>(kGame), "{\"result\":\"success\",\"version\":3,\"friends\":{}}");
		Assert.Equal(3, kNetData.GetFriendsList().version);
		EFCharacterDetail.Req kDetail = Sent<EFCharacterDetail.Req>(kGame);
		Assert.Equal(new List<int> { 101, 102 }, kDetail.charGrps);
		Answer(kDetail, "{\"result\":\"success\",\"characters\":{"
			+ "\"101\":{\"charGrp\":101,\"grade\":2,\"level\":5},\"102\":{\"charGrp\":102,\"grade\":0,\"soulStone\":4}}}");

		Assert.Equal(new List<int> { 101, 102 }, kNetData.GetCharacterList().ConvertAll(x => x.charGrp));
		Assert.Equal(5, kNetData.GetCharacter(101).level);
		// Grade 0: only the character's soul stones are held.
		Assert.Equal(new[] { "101" }, new List<string>(kNetData.GetUseAbleCharacterList().Keys));
		Assert.Equal(4, kNetData.GetCurrency(CURRENCY.SOUL_STONE, 102));
	}

	// The knight at level 5 and grade 1 meets the costume's level 5: it is on sale to him (5), not
	// short of its conditions (6).
	[Fact]
	public void CostumeNeedingALevelIsOnSaleToAHeroOfThatLevel()
	{
		GameManager kGame = Game();
		kGame.NetworkManager.CharacterListByGrpIDReq(new List<int> { 101 });
		Answer(Sent<EFCharacterDetail.Req>(kGame), "{\"result\":\"success\",\"characters\":{\"101\":{\"charGrp\":101,\"grade\":1,\"level\":5,\"costume\":{\"id\":1011}}}}");

		Assert.Equal(5, kGame.NetdataManager.GetCostumeState(101, 1013));
	}

	[Fact]
	public void SkillPointPriceShowsRefusedUntilTheDiamondsPayForItThenThePurchaseIsSent()
	{
		GameManager kGame = Game();
		NetDataManager kNetData = kGame.NetdataManager;
		kNetData.SetAccount(NJson.Decode<Account>("{\"uid\":7,\"assets\":[{\"currency\":2,\"value\":0,\"count\":49,\"remain\":49}]}"));
		Goods.DataSegment kSkillPoints = TableManager.GetGoodsByIndex(40);
		UILabel kPrice = new GameObject("Price").AddComponent<UILabel>();
		Color kPayable = kPrice.color;

		kGame.UIManager.SetCurrencyCountLabel(kPrice, kSkillPoints.Currency, kNetData.GetGoodsPrice(kSkillPoints), kSkillPoints.BuyID);
		Assert.Equal(Variable.GetColor(255, 36, 36), kPrice.color);

		// A purchase's answer leaves 50 diamonds.
		kNetData.SetAssetInfo(NJson.Decode<Asset>("{\"currency\":2,\"value\":0,\"count\":1,\"remain\":50}"));
		kGame.UIManager.SetCurrencyCountLabel(kPrice, kSkillPoints.Currency, kNetData.GetGoodsPrice(kSkillPoints), kSkillPoints.BuyID);
		Assert.Equal(kPayable, kPrice.color);
		kGame.NetworkManager.BuySkillPoint();
		Sent<EFSkillPointBuy.Req>(kGame);
	}

	[Fact]
	public void ServerTimeRunsOnRealTimeWithTheServerGroupOffset()
	{
		NetDataManager kNetData = Game().NetdataManager;
		DateTime kServer = new DateTime(2024, 3, 1, 10, 0, 0);

		// Every successful answer's time (NetworkManager), then EFUserServerListIn's offset in
		// milliseconds (LoginPanel).
		kNetData.SetServerTime(kServer);
		Assert.Equal(kServer, kNetData.GetServerTime());
		kNetData.SetTimeOffset(2 * 60 * 60 * 1000);
		UnityHost.RunFrame(1.5f);

		Assert.Equal(kServer.AddHours(2).AddSeconds(1.5), kNetData.GetServerTime());
	}

	// Hears the shop's purchase-limit event, which is keyed by the handler's name.
	class LimitListener
	{
		public int iCount;

		public void BuyGoodsAccLimit()
		{
			iCount++;
		}
	}

	[Fact]
	public void FirstPurchaseOfferGivesWayToThePlainGoodsOnceItsLimitIsUsed()
	{
		GameManager kGame = Game();
		NetDataManager kNetData = kGame.NetdataManager;
		kNetData.SetAccount(NJson.Decode<Account>("{\"uid\":7}"));
		Goods.DataSegment kFirst = TableManager.GetGoodsByIndex(41);
		LimitListener kListener = new LimitListener();
		EventListener.RegistEvent(kListener.BuyGoodsAccLimit);

		Assert.True(kNetData.IsAbleBuyGoods(kFirst.Account_Limit));
		Assert.Equal(41, kNetData.GetGoodsByBuyAble_AccLimit(3, 1).Index);
		// Nothing bought yet: the category's sell count.
		Assert.Equal(1, kNetData.GetAbleBuyGoodsCount(kFirst));

		kGame.NetworkManager.ShopBuy(3, 41);
		Answer(Sent<EFShopBuyGoods.Req>(kGame), "{\"result\":\"success\",\"category\":3,\"idx\":41,\"limit\":{\"count\":0}}");
		EventListener.RemoveEvent(kListener.BuyGoodsAccLimit);

		Assert.Equal(1, kListener.iCount);
		Assert.False(kNetData.IsAbleBuyGoods(kFirst.Account_Limit));
		Assert.Equal(0, kNetData.GetAbleBuyGoodsCount(kFirst));
		Assert.Equal(42, kNetData.GetGoodsByBuyAble_AccLimit(3, 1).Index);
		Assert.Equal(int.MaxValue, kNetData.GetAbleBuyGoodsCount(TableManager.GetGoodsByIndex(42)));
	}
}
