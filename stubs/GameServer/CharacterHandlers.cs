// Stands in for the game server: the character messages (recruit and evolve, soul-stone exchange, skill levels and
// skill points, inventory sizes, costumes), computed from the player's state and the Character, Skill and Shop tables.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CharacterHandlers
	{
		const string SoulStoneLack = "__character_soul_stone_lack";
		const string CapitalLack = "Not_Enough_Capital";
		const string SkillCapitalLack = "SkillUpgrade_Notenough_Capital";
		const string InvalidCostume = "__invalid_costume_cond";
		// Shop categories: skill points, jewel and spirit inventory slots.
		const int GoodsSkillPoint = 63;
		const int GoodsJewelStash = 27;
		const int GoodsSpiritStash = 55;
		const int InventoryJewel = 5;
		const int InventorySpirit = 16;
		// Inventory size before any slot is bought.
		const int StartInventorySize = 20;

		// A character held as soul stones only is recruited at its start grade for GetSoulStone stones; an owned one
		// rises a grade for the next grade's EvolSoulStone stones and NeedGold gold.
		public static void EFCharacterEvol(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			int iCharGrp = kCall.Int("charGrp");
			Dictionary<string, string> dicChar = kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", iCharGrp.ToString());
			JsonObject kCharacter = kPlayer.Character(iCharGrp);
			if (dicChar == null)
			{
				kCall.Fail(SoulStoneLack);
				return;
			}
			if (kCharacter == null)
			{
				kCharacter = Player.NewCharacter(iCharGrp);
				kCharacter["grade"] = 0;
				kCharacter["level"] = 0;
			}
			int iSoulStone = (int)kCharacter["soulStone"];
			bool bRecruit = (int)kCharacter["level"] == 0;
			int iGrade = bRecruit ? Tables.Int(dicChar, "Start_Grade") : (int)kCharacter["grade"] + 1;
			Dictionary<string, string> dicGrade = kTables.Find("Table_Character", "Evolution_Grade", "Evolution_Grade", iGrade.ToString());
			int iNeed = Tables.Int(dicGrade, bRecruit ? "GetSoulStone" : "EvolSoulStone");
			if (dicGrade == null || iGrade > Tables.Int(dicChar, "Final_Grade") || iSoulStone < iNeed)
			{
				kCall.Fail(SoulStoneLack);
				return;
			}
			List<JsonObject> ltAssets = new List<JsonObject>();
			if (!bRecruit && !kPlayer.Pay(out ltAssets, (Currency.Gold, Tables.Int(dicGrade, "NeedGold"), 0)))
			{
				kCall.Fail(CapitalLack);
				return;
			}
			kCharacter["soulStone"] = iSoulStone - iNeed;
			kCharacter["grade"] = iGrade;
			if (bRecruit)
			{
				kCharacter["level"] = 1;
				kCharacter["itemAdvance"] = 1;
				kPlayer.dicCharacters[iCharGrp] = kCharacter;
			}
			kCall.kAck["asset"] = ltAssets.Count > 0 ? ltAssets[0] : Player.SoulStoneAsset(kCharacter, -iNeed);
			kCall.kAck["character"] = kCharacter.DeepClone();
		}

		// Soul stones of other characters turn into the target's: every NeedTransCount stones (the target's Char_List
		// row) give TransValue stones.
		public static void EFCharacterSoulEx(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iCharGrpTo = kCall.Int("charGrpTo");
			Dictionary<string, string> dicChar = kCall.kWorld.kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", iCharGrpTo.ToString());
			JsonObject kTarget = kPlayer.Character(iCharGrpTo);
			int iStep = Math.Max(1, Tables.Int(dicChar, "NeedTransCount"));
			int iValue = Math.Max(1, Tables.Int(dicChar, "TransValue"));
			List<(JsonObject, int)> ltFrom = new List<(JsonObject, int)>();
			foreach (JsonNode kItem in (JsonArray)kCall.kReq["charGrpFrom"] ?? new JsonArray())
			{
				JsonObject kSource = kPlayer.Character((int)kItem["charGrp"]);
				int iCount = (int)kItem["count"];
				if (kSource == null || kSource == kTarget || iCount <= 0 || (int)kSource["soulStone"] < iCount)
				{
					kCall.Fail(SoulStoneLack);
					return;
				}
				ltFrom.Add((kSource, iCount));
			}
			if (kTarget == null || ltFrom.Count == 0)
			{
				kCall.Fail(SoulStoneLack);
				return;
			}
			int iGain = 0;
			JsonArray ltFromAssets = new JsonArray();
			foreach ((JsonObject kSource, int iCount) in ltFrom)
			{
				kSource["soulStone"] = (int)kSource["soulStone"] - iCount;
				iGain += iCount / iStep * iValue;
				ltFromAssets.Add(Player.SoulStoneAsset(kSource, -iCount));
			}
			kTarget["soulStone"] = (int)kTarget["soulStone"] + iGain;
			kCall.kAck["charGrpTo"] = Player.SoulStoneAsset(kTarget, iGain);
			kCall.kAck["charGrpFrom"] = ltFromAssets;
		}

		// Each skill rises upgradeLv levels; every level costs its Skills_Upgrade row's Upgrade_Point gold and
		// Upgrade_SkillPoint skill points. Type 2 is an aura (kept under passive), the others under active.
		public static void EFCharacterSkillUp(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kCharacter = kPlayer.OwnedCharacter(kCall.Int("charGrp"));
			if (kCharacter == null)
			{
				kCall.Fail(SkillCapitalLack);
				return;
			}
			long lGold = 0, lPoints = 0;
			List<(JsonObject, string, int)> ltLevels = new List<(JsonObject, string, int)>();
			JsonArray ltSkills = new JsonArray();
			foreach (JsonNode kSkill in (JsonArray)kCall.kReq["skills"] ?? new JsonArray())
			{
				int iType = (int)kSkill["type"];
				string strIdx = kSkill["idx"].ToString();
				JsonObject dicSkills = (JsonObject)kCharacter[iType == 2 ? "passive" : "active"];
				int iLevel = dicSkills[strIdx] == null ? 1 : Math.Max(1, (int)dicSkills[strIdx]["level"]);
				int iTo = iLevel + (int)kSkill["upgradeLv"];
				for (int i = iLevel + 1; i <= iTo; ++i)
				{
					Dictionary<string, string> dicRow = kCall.kWorld.kTables.Find("Table_Skill", "Skills_Upgrade", "Level", i.ToString());
					if (dicRow == null)
					{
						kCall.Fail(SkillCapitalLack);
						return;
					}
					lGold += Tables.Int(dicRow, "Upgrade_Point");
					lPoints += Tables.Int(dicRow, "Upgrade_SkillPoint");
				}
				ltLevels.Add((dicSkills, strIdx, iTo));
				ltSkills.Add(new JsonObject { ["type"] = iType, ["idx"] = kSkill["idx"].DeepClone(), ["level"] = iTo, ["upgradeLv"] = kSkill["upgradeLv"].DeepClone() });
			}
			List<JsonObject> ltAssets;
			if (!kPlayer.Pay(out ltAssets, (Currency.Gold, lGold, 0), (Player.CurrencySkillPoint, lPoints, 0)))
			{
				kCall.Fail(SkillCapitalLack);
				return;
			}
			foreach ((JsonObject dicSkills, string strIdx, int iTo) in ltLevels)
			{
				dicSkills[strIdx] = new JsonObject { ["level"] = iTo };
			}
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["skills"] = ltSkills;
			kCall.kAck["skillPoint"] = SkillPointNode(kPlayer);
			kCall.kAck["asset"] = ltAssets[0];
		}

		// The first skill-point goods row sets the price and how many points one purchase gives.
		public static void EFSkillPointBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JsonObject kAsset;
			if (!BuyGoods(kCall, GoodsSkillPoint, Player.CurrencySkillPoint, out kAsset))
			{
				return;
			}
			kCall.kAck["skillPoint"] = SkillPointNode(kPlayer);
			kCall.kAck["asset"] = kAsset;
		}

		// A jewel (type 5) or spirit (type 16) inventory grows by the Count_Max of the first slot goods row.
		public static void EFInventoryAdd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iType = kCall.Int("type");
			Dictionary<string, string> dicGoods = FirstGoods(kCall, iType == InventorySpirit ? GoodsSpiritStash : GoodsJewelStash);
			JsonObject kAsset;
			if (dicGoods == null || iType != InventoryJewel && iType != InventorySpirit || !kPlayer.Change(Tables.Int(dicGoods, "Currency"), -Tables.Int(dicGoods, "Price_Min"), out kAsset))
			{
				kCall.Fail(CapitalLack);
				return;
			}
			int iSize = InventorySize(kPlayer, iType) + Tables.Int(dicGoods, "Count_Max");
			kPlayer.dicInventorySizes[iType] = iSize;
			kCall.kAck["size"] = iSize;
			kCall.kAck["asset"] = kAsset;
		}

		public static int InventorySize(Player kPlayer, int iType)
		{
			int iSize;
			return kPlayer.dicInventorySizes.TryGetValue(iType, out iSize) ? iSize : StartInventorySize;
		}

		// A costume on sale (Costume_Type 1) is bought at its goods row's price once the character meets its
		// conditions (1: level, 2: VIP grade); the answer has the shop's form.
		public static void EFCostumeBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicCostume = kTables.Find("Table_Character", "CharacterCostume", "CostumeID", kCall.Str("id"));
			JsonObject kCharacter = dicCostume == null ? null : kPlayer.OwnedCharacter(Tables.Int(dicCostume, "Evolution_Group_Index"));
			bool bMet = kCharacter != null && Tables.Int(dicCostume, "Costume_Type") == 1;
			foreach ((long lKey, int iValue) in Tables.Pairs(dicCostume, "Costume_condition"))
			{
				bMet &= lKey != 1 || (int)kCharacter["level"] >= iValue;
				bMet &= lKey != 2 || iValue <= 0;
			}
			if (!bMet)
			{
				kCall.Fail(InvalidCostume);
				return;
			}
			Dictionary<string, string> dicGoods = kTables.Find("Table_Shop", "Goods", "Index", dicCostume["Costume_Price_GoodsID"]);
			JsonObject kAsset;
			if (dicGoods == null || !kPlayer.Change(Tables.Int(dicGoods, "Currency"), -Tables.Int(dicGoods, "Price_Min"), out kAsset))
			{
				kCall.Fail(CapitalLack);
				return;
			}
			kPlayer.setCostumes.Add(Tables.Int(dicCostume, "CostumeID"));
			kCall.kAck["category"] = Tables.Int(dicGoods, "Category");
			kCall.kAck["idx"] = Tables.Int(dicGoods, "Index");
			kCall.kAck["basic"] = new JsonObject();
			kCall.kAck["gains"] = new JsonObject();
			kCall.kAck["vip"] = new JsonObject { ["grade"] = 0, ["points"] = 0 };
			kCall.kAck["asset"] = kAsset;
		}

		// The character's own costumes (not on sale) and bought ones can be worn.
		public static void EFCostumeOn(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Dictionary<string, string> dicCostume = kCall.kWorld.kTables.Find("Table_Character", "CharacterCostume", "CostumeID", kCall.Str("id"));
			JsonObject kCharacter = dicCostume == null ? null : kPlayer.OwnedCharacter(Tables.Int(dicCostume, "Evolution_Group_Index"));
			int iCostume = Tables.Int(dicCostume, "CostumeID");
			if (kCharacter == null || Tables.Int(dicCostume, "Costume_Type") == 1 && !kPlayer.setCostumes.Contains(iCostume))
			{
				kCall.Fail(InvalidCostume);
				return;
			}
			kCall.kAck["preCostume"] = kCharacter["costume"].DeepClone();
			kCharacter["costume"] = new JsonObject { ["id"] = iCostume, ["expire"] = 0 };
			kCall.kAck["nextCostume"] = kCharacter["costume"].DeepClone();
		}

		static JsonObject SkillPointNode(Player kPlayer)
		{
			return new JsonObject { ["count"] = kPlayer.GetCurrency(Player.CurrencySkillPoint), ["date"] = Wire.Now() };
		}

		static Dictionary<string, string> FirstGoods(Call kCall, int iCategory)
		{
			return kCall.kWorld.kTables.Find("Table_Shop", "Goods", ("Category", iCategory));
		}

		// Pays the first goods row of a category and adds its Count_Max of the currency bought.
		static bool BuyGoods(Call kCall, int iCategory, int iBought, out JsonObject kAsset)
		{
			Dictionary<string, string> dicGoods = FirstGoods(kCall, iCategory);
			kAsset = null;
			if (dicGoods == null || !kCall.kPlayer.Change(Tables.Int(dicGoods, "Currency"), -Tables.Int(dicGoods, "Price_Min"), out kAsset))
			{
				kCall.Fail(CapitalLack);
				return false;
			}
			JsonObject kGained;
			kCall.kPlayer.Change(iBought, Tables.Int(dicGoods, "Count_Max"), out kGained);
			return true;
		}
	}
}
