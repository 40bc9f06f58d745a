// Stands in for the game server: a player's character-side stock (materials, skill points, a character held as
// soul stones only, jewels and spirits with their inventory sizes, bought costumes) and the table and currency
// helpers that the character, equipment, jewel and spirit messages share.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public const int CurrencyItem = 5;
		public const int CurrencySoulStone = 9;
		public const int CurrencySkillPoint = 37;
		// Character groups held as soul stones only at the start (level 0) and their count.
		static readonly Dictionary<int, int> dicStartSoulStones = new Dictionary<int, int> { { 104, 10 } };
		// Starting characters above level 1: group, level and the Char_EXP total it took.
		static readonly (int, int, long)[] arrStartLevels = { (101, 5, 1000) };
		// Soul stones the starting characters hold, by group.
		static readonly Dictionary<int, int> dicStartOwnedSoulStones = new Dictionary<int, int> { { 101, 40 }, { 102, 5 } };
		// Materials (ItemList IDs) and counts at the start.
		static readonly Dictionary<long, long> dicStartItems = new Dictionary<long, long> { { 1001, 8 }, { 1002, 4 }, { 1004, 4 } };
		const int StartSkillPoints = 3;
		// Jewel slots on the starting characters: group, slot, JewelStatus index, level and the exp it took.
		static readonly (int, int, long, int, long)[] arrStartJewels = { (101, 1, 11, 1, 10), (102, 1, 21, 0, 0), (103, 1, 31, 10, 550) };
		// Starting characters wearing a spirit: group, and the spirit's Spirit group, grade and awakening slots.
		static readonly (int, int, int, int)[] arrStartSpirits = { (101, 1, 1, 2) };

		public Dictionary<long, JsonObject> dicJewels = new Dictionary<long, JsonObject>();
		public Dictionary<long, JsonObject> dicSpirits = new Dictionary<long, JsonObject>();
		// Inventory sizes by EFInventoryAdd type (5 jewels, 16 spirits).
		public Dictionary<int, int> dicInventorySizes = new Dictionary<int, int>();
		public HashSet<int> setCostumes = new HashSet<int>();
		long lLastGid;

		void StartCharacterStock()
		{
			foreach (KeyValuePair<long, long> kv in dicStartItems)
			{
				dicCurrencies[CurrencyItem + ":" + kv.Key] = kv.Value;
			}
			dicCurrencies[CurrencySkillPoint + ":0"] = StartSkillPoints;
			foreach (KeyValuePair<int, int> kv in dicStartOwnedSoulStones)
			{
				dicCharacters[kv.Key]["soulStone"] = kv.Value;
			}
			foreach (KeyValuePair<int, int> kv in dicStartSoulStones)
			{
				AddSoulStones(kv.Key, kv.Value);
			}
			foreach ((int iCharGrp, int iSlot, long lIdx, int iLevel, long lExp) in arrStartJewels)
			{
				JsonObject kJewel = NewJewel(lIdx);
				kJewel["level"] = iLevel;
				kJewel["exp"] = lExp;
				((JsonObject)dicCharacters[iCharGrp]["jewels"])[iSlot.ToString()] = kJewel;
			}
			foreach ((int iCharGrp, int iGroup, int iGrade, int iSlots) in arrStartSpirits)
			{
				dicCharacters[iCharGrp]["spirit"] = NewSpirit(iGroup, iGrade, iSlots);
			}
			foreach (int iCharGrp in ltStartCharacters)
			{
				dicCharacters[iCharGrp]["itemAdvance"] = 1;
			}
			foreach ((int iCharGrp, int iLevel, long lExp) in arrStartLevels)
			{
				dicCharacters[iCharGrp]["level"] = iLevel;
				dicCharacters[iCharGrp]["exp"] = lExp;
			}
		}

		public long NewGid()
		{
			return lUid * 100000 + ++lLastGid;
		}

		public JsonObject NewJewel(long lIdx)
		{
			return new JsonObject { ["gid"] = NewGid(), ["idx"] = lIdx, ["level"] = 0, ["exp"] = 0L, ["superGrade"] = 0 };
		}

		// A spirit at level 1 with an empty option for each awakening slot.
		public JsonObject NewSpirit(int iGroup, int iGrade, int iSlots)
		{
			JsonArray ltOption = new JsonArray();
			for (int i = 0; i < iSlots; ++i)
			{
				ltOption.Add(0);
			}
			return new JsonObject { ["gid"] = NewGid(), ["group"] = iGroup, ["grade"] = iGrade, ["level"] = 1, ["exp"] = 0L, ["option"] = ltOption };
		}

		public JsonObject Character(int iCharGrp)
		{
			JsonObject kCharacter;
			dicCharacters.TryGetValue(iCharGrp, out kCharacter);
			return kCharacter;
		}

		// Adds soul stones to the count the hero's character keeps; a hero not held yet is kept as its soul
		// stones only (level 0).
		public JsonObject AddSoulStones(int iCharGrp, int iCount)
		{
			JsonObject kCharacter = Character(iCharGrp);
			if (kCharacter == null)
			{
				kCharacter = dicCharacters[iCharGrp] = NewCharacter(iCharGrp);
				kCharacter["grade"] = 0;
				kCharacter["level"] = 0;
			}
			kCharacter["soulStone"] = (int)kCharacter["soulStone"] + iCount;
			return kCharacter;
		}

		// An owned character: one held as soul stones only (level 0) is not.
		public JsonObject OwnedCharacter(int iCharGrp)
		{
			JsonObject kCharacter = Character(iCharGrp);
			return kCharacter == null || (int)kCharacter["level"] == 0 ? null : kCharacter;
		}

		// Takes several costs at once, or none when one is short: (currency, count, value).
		public bool Pay(out List<JsonObject> ltAssets, params (int, long, long)[] arrCosts)
		{
			ltAssets = new List<JsonObject>();
			foreach ((int iCurrency, long lCount, long lValue) in arrCosts)
			{
				if (GetCurrency(iCurrency, lValue) < lCount)
				{
					return false;
				}
			}
			foreach ((int iCurrency, long lCount, long lValue) in arrCosts)
			{
				JsonObject kAsset;
				Change(iCurrency, -lCount, out kAsset, lValue);
				ltAssets.Add(kAsset);
			}
			return true;
		}

		// The Asset form of a character's soul stones after a change of iCount.
		public static JsonObject SoulStoneAsset(JsonObject kCharacter, int iCount)
		{
			return new JsonObject { ["currency"] = CurrencySoulStone, ["value"] = kCharacter["charGrp"].DeepClone(), ["count"] = iCount, ["remain"] = kCharacter["soulStone"].DeepClone() };
		}

		public static JsonArray Array(IEnumerable<JsonObject> ltNodes)
		{
			JsonArray ltArray = new JsonArray();
			foreach (JsonObject kNode in ltNodes)
			{
				ltArray.Add(kNode == null ? null : kNode.DeepClone());
			}
			return ltArray;
		}
	}

	public partial class Tables
	{
		public static int Int(Dictionary<string, string> dicRow, string strColumn)
		{
			string strValue;
			return dicRow == null || !dicRow.TryGetValue(strColumn, out strValue) || strValue.Length == 0 ? 0 : (int)double.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture);
		}

		// The first row whose columns hold all the given values.
		public Dictionary<string, string> Find(string strTable, string strSheet, params (string, object)[] arrKeys)
		{
			foreach (Dictionary<string, string> dicRow in Rows(strTable, strSheet))
			{
				bool bMatch = true;
				foreach ((string strColumn, object kValue) in arrKeys)
				{
					string strFound;
					bMatch &= dicRow.TryGetValue(strColumn, out strFound) && strFound == Convert.ToString(kValue, System.Globalization.CultureInfo.InvariantCulture);
				}
				if (bMatch)
				{
					return dicRow;
				}
			}
			return null;
		}

		// A "key:value;key:value" cell as pairs.
		public static List<(long, int)> Pairs(Dictionary<string, string> dicRow, string strColumn)
		{
			List<(long, int)> ltPairs = new List<(long, int)>();
			string strValue;
			if (dicRow == null || !dicRow.TryGetValue(strColumn, out strValue))
			{
				return ltPairs;
			}
			foreach (string strPair in strValue.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] arrParts = strPair.Split(':');
				ltPairs.Add((long.Parse(arrParts[0]), int.Parse(arrParts[1])));
			}
			return ltPairs;
		}
	}
}
