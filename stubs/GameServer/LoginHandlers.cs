// Stands in for the game server: the start-up and login messages (protocol order: EFClientLogin,
// EFUserLogin, server list, EFUserServerListIn, withdraw status, EFAccountData, nickname).
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class LoginHandlers
	{
		// Name the CDN files Server/tables.<DataVersion>.json, Server/bpRef.<DataVersion>.dat,
		// Server/groups.<ServerGroupVersion>.json and Event/event.<EventVersion>.json.
		public const long DataVersion = 1;
		public const long ServerGroupVersion = 1;
		public const long EventVersion = 1;
		// 1 = normal service; 2 hides the review prompts and some events.
		const int Service = 1;

		[BeforeLogin]
		public static void EFClientLogin(Call kCall)
		{
			Session kSession = kCall.kWorld.NewSession();
			kCall.kAck["flag"] = 0;
			kCall.kAck["redirect"] = string.Empty;
			kCall.kAck["appSessionKey"] = kSession.strKey;
			kCall.kAck["eventVersion"] = EventVersion;
			kCall.kAck["service"] = Service;
			kCall.kAck["serverGroupVersion"] = ServerGroupVersion;
			kCall.kAck["dataVersion"] = DataVersion;
		}

		// userKey is the typed ID without the SDK; with the SDK the access token names the account.
		[BeforeLogin]
		public static void EFUserLogin(Call kCall)
		{
			string strUserKey = kCall.Str("userKey");
			if (string.IsNullOrEmpty(strUserKey))
			{
				strUserKey = kCall.Str("accessToken");
			}
			if (kCall.kSession == null || string.IsNullOrEmpty(strUserKey))
			{
				kCall.Fail("__expired_session");
				return;
			}
			kCall.kSession.kPlayer = kCall.kWorld.GetOrCreatePlayer(strUserKey);
			kCall.kAck["iFlag"] = 0;
			kCall.kAck["count"] = 0;
			kCall.kAck["serverTime"] = Wire.Now();
			kCall.kAck["expired"] = DateTime.Now.AddDays(1).ToString(Wire.TimeFormat);
		}

		// The server groups this player has an account on.
		public static void EFUserServerListGet(Call kCall)
		{
			JsonArray ltItems = new JsonArray();
			if (kCall.kPlayer.iServerGroup != 0)
			{
				ltItems.Add(new JsonObject
				{
					["serverGroup"] = kCall.kPlayer.iServerGroup,
					["nick"] = kCall.kPlayer.strNick,
					["accountLevel"] = kCall.kPlayer.iLevel,
				});
			}
			kCall.kAck["items"] = ltItems;
		}

		public static void EFUserServerListIn(Call kCall)
		{
			kCall.kPlayer.iServerGroup = kCall.Int("serverGroup");
			kCall.kAck["offset"] = 0;
		}

		public static void EFUserWithdrawStatus(Call kCall)
		{
			kCall.kAck["status"] = kCall.kPlayer.iWithdrawStatus;
			kCall.kAck["date"] = kCall.kPlayer.kWithdrawDate.ToString(Wire.TimeFormat);
		}

		public static void EFUserWithDraw(Call kCall)
		{
			kCall.kPlayer.iWithdrawStatus = 1;
			kCall.kPlayer.kWithdrawDate = DateTime.Now;
		}

		public static void EFUserWithdrawCancel(Call kCall)
		{
			kCall.kPlayer.iWithdrawStatus = 0;
		}

		public static void EFAccountData(Call kCall)
		{
			foreach (int iTicket in Player.ltTickets)
			{
				kCall.kPlayer.Refill(kCall.kWorld.kTables, iTicket);
			}
			JsonObject kSanctumTicket = kCall.kPlayer.Refill(kCall.kWorld.kTables, Player.SanctumTicket);
			kCall.kAck["account"] = kCall.kPlayer.AccountNode();
			kCall.kAck["account"]["vip"] = kCall.kPlayer.VipNode(kCall.kWorld.kTables);
			kCall.kAck["account"]["weeklyDungeons"] = WeeklyBattleHandlers.Node(kCall);
			kCall.kAck["account"]["sanctumTicket"] = kSanctumTicket;
		}

		public static void EFNickCheck(Call kCall)
		{
			Player kOwner = kCall.kWorld.FindByNick(kCall.Str("nick"));
			kCall.kAck["bExisted"] = kOwner != null && kOwner != kCall.kPlayer ? 1 : 0;
		}

		// The client checks the name with EFNickCheck first. The first name is free; a change
		// costs what the options screen shows.
		public static void EFNickUpdate(Call kCall)
		{
			string strNick = kCall.Str("nick");
			JsonObject kAsset;
			if (!(kCall.kPlayer.strNick.Length == 0 ? kCall.kPlayer.Change(Currency.Dia, 0, out kAsset) : OptionHandlers.PayNickChange(kCall, out kAsset)))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			kCall.kPlayer.strNick = strNick;
			kCall.kAck["nick"] = strNick;
			kCall.kAck["asset"] = kAsset;
		}
	}
}
