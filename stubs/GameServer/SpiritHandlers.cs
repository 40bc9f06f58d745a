// Stands in for the game server: spirits worn by characters and in the inventory (equip, level, evolve, awaken,
// break), computed from the player's spirits, items and gold and the Spirit tables (Spirit, SpiritData,
// SpiritEvolution, SpiritAwaken, SpiritAwakenAbility).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class SpiritHandlers
	{
		const string CapitalLack = "Not_Enough_Capital";
		const string NoSpirit = "Spirit_Stash_Max";
		const string ItemLack = "Item_Need_Refresh";

		// An inventory spirit goes onto a character. The worn one is replaced (replaceType 1) or, for the Exchange
		// price of its level, goes back to the inventory (replaceType 2).
		public static void EFSpiritEquip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iReplace = kCall.Int("replaceType");
			JsonObject kCharacter = Wearer(kCall);
			JsonObject kSpirit;
			if (kCharacter == null || !kPlayer.dicSpirits.TryGetValue(kCall.Long("spiritGid"), out kSpirit))
			{
				kCall.Fail(NoSpirit);
				return;
			}
			JsonObject kOld = (JsonObject)kCharacter["spirit"];
			JsonArray ltAssets = new JsonArray();
			bool bWorn = (long)kOld["gid"] != 0;
			if (bWorn && iReplace == 2)
			{
				Dictionary<string, string> dicData = DataRow(kCall, kOld, (int)kOld["level"]);
				JsonObject kAsset;
				if (!kPlayer.Change(Tables.Int(dicData, "Exchange_Type"), -Tables.Int(dicData, "Exchange_Count"), out kAsset))
				{
					kCall.Fail(CapitalLack);
					return;
				}
				ltAssets.Add(kAsset);
				kPlayer.dicSpirits[(long)kOld["gid"]] = kOld;
			}
			kPlayer.dicSpirits.Remove((long)kSpirit["gid"]);
			kCharacter["spirit"] = kSpirit;
			kCall.kAck["replaceType"] = iReplace;
			kCall.kAck["delSpiritGid"] = (long)kSpirit["gid"];
			kCall.kAck["equipSpirit"] = kSpirit.DeepClone();
			kCall.kAck["offEquipSpirit"] = bWorn && iReplace == 2 ? kOld.DeepClone() : new JsonObject();
			kCall.kAck["asset"] = ltAssets;
		}

		public static void EFSpiritLvlUp(Call kCall)
		{
			JsonObject kTarget;
			kCall.kPlayer.dicSpirits.TryGetValue(kCall.Long("spiritGid"), out kTarget);
			JsonArray ltAssets = LevelUp(kCall, kTarget);
			if (ltAssets != null)
			{
				kCall.kAck["spirit"] = kTarget.DeepClone();
				kCall.kAck["assets"] = ltAssets;
			}
		}

		public static void EFSpiritEquipLvlUp(Call kCall)
		{
			JsonObject kCharacter = Wearer(kCall);
			JsonArray ltAssets = LevelUp(kCall, WornSpirit(kCharacter));
			if (ltAssets != null)
			{
				kCall.kAck["character"] = kCharacter.DeepClone();
				kCall.kAck["assets"] = ltAssets;
			}
		}

		// Inventory spirits melt into the target: it gains their EXP and rises to the last SpiritData level of its
		// grade that its exp reaches (SPIRIT_MAX_LEVEL at most); each costs its Need_Upgrade_Coin in gold.
		static JsonArray LevelUp(Call kCall, JsonObject kTarget)
		{
			List<JsonObject> ltBurn = Burn(kCall, kTarget);
			if (ltBurn == null)
			{
				return null;
			}
			long lExp = (long)kTarget["exp"];
			long lGold = 0;
			foreach (JsonObject kBurn in ltBurn)
			{
				Dictionary<string, string> dicData = DataRow(kCall, kBurn, (int)kBurn["level"]);
				lExp += Tables.Int(dicData, "EXP");
				lGold += Tables.Int(dicData, "Need_Upgrade_Coin");
			}
			JsonObject kAsset;
			if (!kCall.kPlayer.Change(Currency.Gold, -lGold, out kAsset))
			{
				kCall.Fail(CapitalLack);
				return null;
			}
			int iMaxLevel = JewelHandlers.FixC(kCall, "SPIRIT_MAX_LEVEL");
			int iLevel = (int)kTarget["level"];
			Dictionary<string, string> dicNext;
			while (iLevel < iMaxLevel && (dicNext = DataRow(kCall, kTarget, iLevel + 1)) != null && Tables.Int(dicNext, "Accum_Need_Exp") <= lExp)
			{
				++iLevel;
			}
			kTarget["exp"] = lExp;
			kTarget["level"] = iLevel;
			Remove(kCall, ltBurn);
			return new JsonArray(kAsset);
		}

		public static void EFSpiritEvol(Call kCall)
		{
			JsonObject kTarget;
			kCall.kPlayer.dicSpirits.TryGetValue(kCall.Long("spiritGid"), out kTarget);
			JsonObject kAsset = Evolve(kCall, kTarget);
			if (kAsset != null)
			{
				kCall.kAck["spirit"] = kTarget.DeepClone();
				kCall.kAck["asset"] = new JsonArray(kAsset);
			}
		}

		public static void EFSpiritEquipEvol(Call kCall)
		{
			JsonObject kCharacter = Wearer(kCall);
			if (Evolve(kCall, WornSpirit(kCharacter)) != null)
			{
				kCall.kAck["character"] = kCharacter.DeepClone();
			}
		}

		// A spirit at its top level rises a grade (to the Spirit row of its group and the next grade, level 1) for
		// the SpiritEvolution row's NeedSpirit inventory spirits and NeedCoin gold.
		static JsonObject Evolve(Call kCall, JsonObject kTarget)
		{
			List<JsonObject> ltBurn = Burn(kCall, kTarget);
			if (ltBurn == null)
			{
				return null;
			}
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicEvolution = kTables.Find("Table_Spirit", "SpiritEvolution", "Grade", kTarget["grade"].ToString());
			Dictionary<string, string> dicNext = kTables.Find("Table_Spirit", "Spirit", ("Group", kTarget["group"].ToString()), ("Grade", (int)kTarget["grade"] + 1));
			if (dicEvolution == null || dicNext == null || ltBurn.Count < Tables.Int(dicEvolution, "NeedSpirit") || (int)kTarget["level"] < JewelHandlers.FixC(kCall, "SPIRIT_MAX_LEVEL"))
			{
				kCall.Fail(NoSpirit);
				return null;
			}
			JsonObject kAsset;
			if (!kCall.kPlayer.Change(Currency.Gold, -Tables.Int(dicEvolution, "NeedCoin"), out kAsset))
			{
				kCall.Fail(CapitalLack);
				return null;
			}
			kTarget["grade"] = Tables.Int(dicNext, "Grade");
			kTarget["level"] = 1;
			kTarget["exp"] = 0L;
			Remove(kCall, ltBurn);
			return kAsset;
		}

		public static void EFSpiritAwake(Call kCall)
		{
			JsonObject kTarget;
			kCall.kPlayer.dicSpirits.TryGetValue(kCall.Long("spiritGid"), out kTarget);
			if (Awake(kCall, kTarget))
			{
				kCall.kAck["spirit"] = kTarget.DeepClone();
			}
		}

		public static void EFSpiritEquipAwake(Call kCall)
		{
			JsonObject kCharacter = Wearer(kCall);
			if (Awake(kCall, WornSpirit(kCharacter)))
			{
				kCall.kAck["character"] = kCharacter.DeepClone();
			}
		}

		// An awakening slot (counted from 1) takes the first SpiritAwakenAbility of the awakening grade, for the
		// SpiritAwaken row's stones (items) and Need_Coin gold.
		static bool Awake(Call kCall, JsonObject kTarget)
		{
			Tables kTables = kCall.kWorld.kTables;
			int iSlot = kCall.Int("slot");
			int iAwakeGrade = kCall.Int("awakeGrade");
			Dictionary<string, string> dicAwaken = kTables.Find("Table_Spirit", "SpiritAwaken", "GradeIndex", iAwakeGrade.ToString());
			Dictionary<string, string> dicAbility = kTables.Find("Table_Spirit", "SpiritAwakenAbility", "Awaken_Grade", iAwakeGrade.ToString());
			JsonArray ltOption = kTarget == null ? null : (JsonArray)kTarget["option"];
			if (ltOption == null || dicAwaken == null || dicAbility == null || iSlot < 1 || iSlot > ltOption.Count)
			{
				kCall.Fail(NoSpirit);
				return false;
			}
			List<(int, long, long)> ltCosts = Tables.Pairs(dicAwaken, "Need_Soulstone").Select(kv => (Player.CurrencyItem, (long)kv.Item2, kv.Item1)).ToList();
			ltCosts.Add((Currency.Gold, Tables.Int(dicAwaken, "Need_Coin"), 0));
			List<JsonObject> ltAssets;
			if (!kCall.kPlayer.Pay(out ltAssets, ltCosts.ToArray()))
			{
				kCall.Fail(ItemLack);
				return false;
			}
			ltOption[iSlot - 1] = Tables.Int(dicAbility, "AbilityIndex");
			JsonArray ltItems = new JsonArray();
			foreach ((long lItem, int iCount) in Tables.Pairs(dicAwaken, "Need_Soulstone"))
			{
				ltItems.Add(new JsonObject { ["idx"] = lItem, ["gain"] = -iCount });
			}
			kCall.kAck["costs"] = ltItems;
			kCall.kAck["assets"] = new JsonArray(ltAssets.Last());
			return true;
		}

		// Inventory spirits break into the first awakening grade's stones, as many as their grade.
		public static void EFSpiritBreak(Call kCall)
		{
			List<JsonObject> ltBurn = Burn(kCall, new JsonObject());
			Dictionary<string, string> dicAwaken = kCall.kWorld.kTables.Find("Table_Spirit", "SpiritAwaken", "GradeIndex", "1");
			List<(long, int)> ltStones = Tables.Pairs(dicAwaken, "Need_Soulstone");
			if (ltBurn == null || ltStones.Count == 0)
			{
				if (ltBurn != null)
				{
					kCall.Fail(NoSpirit);
				}
				return;
			}
			int iGain = ltBurn.Sum(kBurn => (int)kBurn["grade"]);
			JsonObject kAsset;
			kCall.kPlayer.Change(Player.CurrencyItem, iGain, out kAsset, ltStones[0].Item1);
			Remove(kCall, ltBurn);
			kCall.kAck["gains"] = new JsonArray(new JsonObject { ["idx"] = ltStones[0].Item1, ["gain"] = iGain });
		}

		// The inventory spirits named by burnSpirits (none of them the target); null, with the error set, when one is
		// missing or none is named.
		static List<JsonObject> Burn(Call kCall, JsonObject kTarget)
		{
			List<JsonObject> ltBurn = new List<JsonObject>();
			foreach (JsonNode kGid in (JsonArray)kCall.kReq["burnSpirits"] ?? new JsonArray())
			{
				JsonObject kBurn;
				if (!kCall.kPlayer.dicSpirits.TryGetValue((long)kGid, out kBurn) || kBurn == kTarget || ltBurn.Contains(kBurn))
				{
					kTarget = null;
					break;
				}
				ltBurn.Add(kBurn);
			}
			if (kTarget == null || ltBurn.Count == 0)
			{
				kCall.Fail(NoSpirit);
				return null;
			}
			return ltBurn;
		}

		static void Remove(Call kCall, List<JsonObject> ltBurn)
		{
			JsonArray ltGids = new JsonArray();
			foreach (JsonObject kBurn in ltBurn)
			{
				kCall.kPlayer.dicSpirits.Remove((long)kBurn["gid"]);
				ltGids.Add((long)kBurn["gid"]);
			}
			kCall.kAck["burnSpirits"] = ltGids;
		}

		static JsonObject Wearer(Call kCall)
		{
			return kCall.kPlayer.OwnedCharacter(kCall.Int("charGrp"));
		}

		static JsonObject WornSpirit(JsonObject kCharacter)
		{
			return kCharacter == null || (long)kCharacter["spirit"]["gid"] == 0 ? null : (JsonObject)kCharacter["spirit"];
		}

		// The SpiritData row of a level for the spirit's grade.
		static Dictionary<string, string> DataRow(Call kCall, JsonObject kSpirit, int iLevel)
		{
			return kCall.kWorld.kTables.Find("Table_Spirit", "SpiritData", ("Grade", kSpirit["grade"].ToString()), ("Upgrade", iLevel));
		}
	}
}
