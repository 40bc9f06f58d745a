// Stands in for the game server: one player's state, kept in memory for the server's lifetime, and
// its wire forms (the Account, Character and Asset shapes of the WELVAVEX classes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	// Currency types as the client's CheckCurrency/GetCurrency calls number them.
	public static class Currency
	{
		public const int Gold = 1;
		public const int Dia = 2;
		public const int Energy = 8;
	}

	public partial class Player
	{
		// What a new account starts with: character groups (Char_List Evolution_Group_Index) and
		// currencies by type.
		public static readonly int[] ltStartCharacters = { 101, 102, 103 };
		static readonly Dictionary<int, long> dicStartCurrencies = new Dictionary<int, long>
		{
			{ Currency.Gold, 10000 },
			{ Currency.Dia, 100 },
			{ Currency.Energy, 60 },
		};

		public long lUid;
		public string strUserKey;
		public string strNick = string.Empty;
		public int iLevel = 1;
		public long lExp;
		public int iServerGroup;
		public int iLastQuestIdx;
		public int iQuestIdx = 1;
		public int iQuestValue1;
		public int iWithdrawStatus;
		public DateTime kWithdrawDate;
		public long lClanGid;
		// Main tutorial step and the side guides done.
		public int iGuideStep;
		public List<int> ltGuides = new List<int>();
		// Profile image: Account_Image index and Account_BGColor index.
		public JsonObject kDelegatee = new JsonObject { ["type"] = 0, ["idx"] = 1, ["bg"] = 1 };
		// Keyed by "type:value"; value is 0 for plain currencies, the item or character id otherwise.
		public Dictionary<string, long> dicCurrencies = new Dictionary<string, long>();
		// Character wire objects keyed by charGrp.
		public Dictionary<int, JsonObject> dicCharacters = new Dictionary<int, JsonObject>();

		public Player(long lUid, string strUserKey)
		{
			this.lUid = lUid;
			this.strUserKey = strUserKey;
			foreach (KeyValuePair<int, long> kv in dicStartCurrencies)
			{
				dicCurrencies[kv.Key + ":0"] = kv.Value;
			}
			foreach (int iCharGrp in ltStartCharacters)
			{
				dicCharacters[iCharGrp] = NewCharacter(iCharGrp);
			}
			StartCharacterStock();
		}

		public static JsonObject NewCharacter(int iCharGrp)
		{
			return new JsonObject
			{
				["charGrp"] = iCharGrp,
				["grade"] = 1,
				["level"] = 1,
				["exp"] = 0,
				["itemAdvance"] = 0,
				["soulStone"] = 0,
				["costume"] = new JsonObject { ["id"] = 0, ["expire"] = 0 },
				["spirit"] = new JsonObject { ["gid"] = 0, ["group"] = 0, ["grade"] = 0, ["level"] = 0, ["exp"] = 0, ["option"] = new JsonArray() },
				["items"] = new JsonObject(),
				["jewels"] = new JsonObject(),
				["active"] = new JsonObject(),
				["passive"] = new JsonObject(),
			};
		}

		public long GetCurrency(int iType, long lValue = 0)
		{
			long lCount;
			dicCurrencies.TryGetValue(iType + ":" + lValue, out lCount);
			return lCount;
		}

		// Adds (or with a negative count takes) and returns the Asset wire form; false when short.
		public bool Change(int iType, long lCount, out JsonObject kAsset, long lValue = 0)
		{
			long lRemain = GetCurrency(iType, lValue) + lCount;
			if (lRemain < 0)
			{
				kAsset = null;
				return false;
			}
			dicCurrencies[iType + ":" + lValue] = lRemain;
			kAsset = new JsonObject { ["currency"] = iType, ["value"] = lValue, ["count"] = lCount, ["remain"] = lRemain };
			return true;
		}

		public JsonObject GuideNode()
		{
			JsonArray ltList = new JsonArray();
			foreach (int iGuide in ltGuides)
			{
				ltList.Add(iGuide);
			}
			return new JsonObject { ["step"] = iGuideStep, ["list"] = ltList };
		}

		public JsonObject AccountNode()
		{
			JsonArray ltAssets = new JsonArray();
			foreach (KeyValuePair<string, long> kv in dicCurrencies)
			{
				string[] ltKey = kv.Key.Split(':');
				ltAssets.Add(new JsonObject { ["currency"] = int.Parse(ltKey[0]), ["value"] = long.Parse(ltKey[1]), ["count"] = kv.Value, ["remain"] = kv.Value });
			}
			JsonArray ltCharGrps = new JsonArray();
			foreach (JsonObject kCharacter in dicCharacters.Values)
			{
				ltCharGrps.Add(kCharacter["charGrp"].DeepClone());
			}
			return new JsonObject
			{
				["uid"] = lUid,
				["nick"] = strNick,
				["level"] = iLevel,
				["exp"] = lExp,
				["lastQuestIdx"] = iLastQuestIdx,
				["quest"] = new JsonObject { ["idx"] = iQuestIdx, ["value"] = 0, ["value1"] = iQuestValue1 },
				["delegatee"] = kDelegatee.DeepClone(),
				["charGrps"] = ltCharGrps,
				["assets"] = ltAssets,
				["team"] = TeamNode(),
				["joinClan"] = JoinClanNode(),
				["vip"] = VipNode(),
				["funds"] = FundsNode(),
				["guide"] = GuideNode(),
				["jewels"] = new JsonArray(dicJewels.Values.Select(x => x.DeepClone()).ToArray()),
				["spirits"] = new JsonArray(dicSpirits.Values.Select(x => x.DeepClone()).ToArray()),
				["jewelSize"] = CharacterHandlers.InventorySize(this, 5),
				["spiritSize"] = CharacterHandlers.InventorySize(this, 16),
				["stDungeons"] = STDungeonNode(),
				["towers"] = TowersNode(),
				["resetDate"] = DateTime.Today.ToString(Wire.TimeFormat),
				["weekIdx"] = (int)DateTime.Today.DayOfWeek,
				["pvp"] = PvPNode(),
				["multiPvp"] = MultiPvPNode(),
				["immortals"] = new JsonArray(dicImmortal.Values.Select(x => (JsonNode)x.Node()).ToArray()),
				["dungeons"] = DungeonsNode(),
			};
		}
	}
}
