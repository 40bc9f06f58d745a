// Stands in for the game server: jewels in character slots and in the inventory (equip, enchant, promote,
// transcend), computed from the player's jewels and gold and the Jewel tables (JewelGradeData, JewelStatus,
// JewelSlot, JewelTranscendence) and the promotion goods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class JewelHandlers
	{
		const string CapitalLack = "Not_Enough_Capital";
		const string NoJewel = "Jewel_Change_Alret";
		const string SuperError = "Jewel_Super_Error";
		const int GoodsPromotion = 45;

		// An inventory jewel goes into a usable slot. The slot's jewel is replaced (replaceType 0) or, for the
		// Exchange price of its level, goes back to the inventory (replaceType 1).
		public static void EFJewelEquip(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iSlot = kCall.Int("slot");
			int iReplace = kCall.Int("replaceType");
			JsonObject kCharacter = kPlayer.OwnedCharacter(kCall.Int("charGrp"));
			JsonObject kJewel;
			Dictionary<string, string> dicSlot = kCall.kWorld.kTables.Find("Table_Jewel", "JewelSlot", "Index", iSlot.ToString());
			if (kCharacter == null || dicSlot == null || (int)kCharacter["level"] < Tables.Int(dicSlot, "NeedLevel") || !kPlayer.dicJewels.TryGetValue(kCall.Long("itemGid"), out kJewel))
			{
				kCall.Fail(NoJewel);
				return;
			}
			JsonObject dicJewels = (JsonObject)kCharacter["jewels"];
			JsonObject kOld = (JsonObject)dicJewels[iSlot.ToString()];
			JsonObject kAsset = new JsonObject();
			if (kOld != null && iReplace == 1)
			{
				Dictionary<string, string> dicGrade = GradeRow(kCall, kOld, (int)kOld["level"]);
				if (!kPlayer.Change(Tables.Int(dicGrade, "Exchange_Type"), -Tables.Int(dicGrade, "Exchange_Count"), out kAsset))
				{
					kCall.Fail(CapitalLack);
					return;
				}
				kPlayer.dicJewels[(long)kOld["gid"]] = kOld;
			}
			kPlayer.dicJewels.Remove((long)kJewel["gid"]);
			dicJewels[iSlot.ToString()] = kJewel;
			kCall.kAck["charGrp"] = kCall.Int("charGrp");
			kCall.kAck["slot"] = iSlot;
			kCall.kAck["replaceType"] = iReplace;
			kCall.kAck["itemGid"] = kCall.Long("itemGid");
			kCall.kAck["jewel"] = kJewel.DeepClone();
			kCall.kAck["swapJewel"] = kOld != null && iReplace == 1 ? kOld.DeepClone() : new JsonObject();
			kCall.kAck["asset"] = kAsset;
		}

		public static void EFJewelEnchant(Call kCall)
		{
			InSlot(kCall, Enchant);
		}

		public static void EFJewelEnchantInInven(Call kCall)
		{
			InInven(kCall, Enchant);
		}

		// An operation on the jewel of a character's slot: the answer names the slot when it succeeds.
		static void InSlot(Call kCall, Func<Call, JsonObject, bool> fnOperation)
		{
			if (fnOperation(kCall, SlotJewel(kCall)))
			{
				kCall.kAck["charGrp"] = kCall.Int("charGrp");
				kCall.kAck["slot"] = kCall.Int("slot");
			}
		}

		// An operation on a jewel of the inventory, by its gid.
		static void InInven(Call kCall, Func<Call, JsonObject, bool> fnOperation)
		{
			JsonObject kTarget;
			kCall.kPlayer.dicJewels.TryGetValue(kCall.Long("target"), out kTarget);
			fnOperation(kCall, kTarget);
		}

		// Inventory jewels melt into the target: it gains their EXP and rises to the last JewelGradeData level its
		// exp reaches (JEWEL_MAX_LEVEL at most); each costs its Need_Upgrade_Coin in gold.
		static bool Enchant(Call kCall, JsonObject kTarget)
		{
			Player kPlayer = kCall.kPlayer;
			List<JsonObject> ltMaterials = Materials(kCall, kTarget);
			if (ltMaterials == null)
			{
				return false;
			}
			long lExp = (long)kTarget["exp"];
			long lGold = 0;
			foreach (JsonObject kMaterial in ltMaterials)
			{
				Dictionary<string, string> dicGrade = GradeRow(kCall, kMaterial, (int)kMaterial["level"]);
				lExp += Tables.Int(dicGrade, "EXP");
				lGold += Tables.Int(dicGrade, "Need_Upgrade_Coin");
			}
			JsonObject kAsset;
			if (!kPlayer.Change(Currency.Gold, -lGold, out kAsset))
			{
				kCall.Fail(CapitalLack);
				return false;
			}
			int iMaxLevel = FixC(kCall, "JEWEL_MAX_LEVEL");
			int iLevel = (int)kTarget["level"];
			Dictionary<string, string> dicNext;
			while (iLevel < iMaxLevel && (dicNext = GradeRow(kCall, kTarget, iLevel + 1)) != null && Tables.Int(dicNext, "Accum_Need_EXP") <= lExp)
			{
				++iLevel;
			}
			kTarget["exp"] = lExp;
			kTarget["level"] = iLevel;
			Consume(kCall, ltMaterials);
			kCall.kAck["jewel"] = kTarget.DeepClone();
			kCall.kAck["asset"] = kAsset;
			return true;
		}

		public static void EFJewelPromotion(Call kCall)
		{
			InSlot(kCall, Promote);
		}

		public static void EFJewelPromotionInInven(Call kCall)
		{
			InInven(kCall, Promote);
		}

		// A jewel at its top level becomes the shine jewel of its JewelType, for the first promotion goods' price.
		static bool Promote(Call kCall, JsonObject kTarget)
		{
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicStatus = kTarget == null ? null : kTables.Find("Table_Jewel", "JewelStatus", "Index", kTarget["idx"].ToString());
			Dictionary<string, string> dicShine = dicStatus == null ? null : kTables.Find("Table_Jewel", "JewelStatus", ("JewelType", dicStatus["JewelType"]), ("IsShine", 1));
			Dictionary<string, string> dicGoods = kTables.Find("Table_Shop", "Goods", ("Category", GoodsPromotion));
			if (dicShine == null || dicGoods == null || Tables.Int(dicStatus, "IsShine") == 1 || (int)kTarget["level"] < FixC(kCall, "JEWEL_MAX_LEVEL"))
			{
				kCall.Fail(NoJewel);
				return false;
			}
			JsonObject kAsset;
			if (!kCall.kPlayer.Change(Tables.Int(dicGoods, "Currency"), -Tables.Int(dicGoods, "Price_Min"), out kAsset))
			{
				kCall.Fail(CapitalLack);
				return false;
			}
			kTarget["idx"] = long.Parse(dicShine["Index"]);
			kTarget["exp"] = (long)Tables.Int(GradeRow(kCall, kTarget, (int)kTarget["level"]), "Accum_Need_EXP");
			kCall.kAck["jewel"] = kTarget.DeepClone();
			kCall.kAck["asset"] = kAsset;
			return true;
		}

		public static void EFJewelTranscendence(Call kCall)
		{
			InSlot(kCall, Transcend);
		}

		public static void EFJewelTranscendenceInInven(Call kCall)
		{
			InInven(kCall, Transcend);
		}

		// A shine jewel at its top level rises a super grade for NeedShine shine jewels of the inventory, once the
		// account has the JewelTranscendence row's level (up to JEWEL_MAX_TRANSCENDENCE).
		static bool Transcend(Call kCall, JsonObject kTarget)
		{
			List<JsonObject> ltMaterials = Materials(kCall, kTarget);
			if (ltMaterials == null)
			{
				return false;
			}
			int iSuperGrade = (int)kTarget["superGrade"] + 1;
			Dictionary<string, string> dicRow = kCall.kWorld.kTables.Find("Table_Jewel", "JewelTranscendence", "Index", iSuperGrade.ToString());
			if (dicRow == null || iSuperGrade > FixC(kCall, "JEWEL_MAX_TRANSCENDENCE") || kCall.kPlayer.iLevel < Tables.Int(dicRow, "NeedAccountLevel")
				|| ltMaterials.Count < Tables.Int(dicRow, "NeedShine") || !ltMaterials.All(kMaterial => IsShine(kCall, kMaterial)) || !IsShine(kCall, kTarget))
			{
				kCall.Fail(SuperError);
				return false;
			}
			kTarget["superGrade"] = iSuperGrade;
			Consume(kCall, ltMaterials);
			kCall.kAck["jewel"] = kTarget.DeepClone();
			return true;
		}

		// The inventory jewels named by itemGids (none of them the target); null, with the error set, when one is
		// missing.
		static List<JsonObject> Materials(Call kCall, JsonObject kTarget)
		{
			List<JsonObject> ltMaterials = new List<JsonObject>();
			foreach (JsonNode kGid in (JsonArray)kCall.kReq["itemGids"] ?? new JsonArray())
			{
				JsonObject kMaterial;
				if (!kCall.kPlayer.dicJewels.TryGetValue((long)kGid, out kMaterial) || kMaterial == kTarget || ltMaterials.Contains(kMaterial))
				{
					kTarget = null;
					break;
				}
				ltMaterials.Add(kMaterial);
			}
			if (kTarget == null || ltMaterials.Count == 0 && kCall.kReq["itemGids"] != null)
			{
				kCall.Fail(NoJewel);
				return null;
			}
			return ltMaterials;
		}

		static void Consume(Call kCall, List<JsonObject> ltMaterials)
		{
			JsonArray ltGids = new JsonArray();
			foreach (JsonObject kMaterial in ltMaterials)
			{
				kCall.kPlayer.dicJewels.Remove((long)kMaterial["gid"]);
				ltGids.Add((long)kMaterial["gid"]);
			}
			kCall.kAck["itemGids"] = ltGids;
		}

		static JsonObject SlotJewel(Call kCall)
		{
			JsonObject kCharacter = kCall.kPlayer.OwnedCharacter(kCall.Int("charGrp"));
			return kCharacter == null ? null : (JsonObject)kCharacter["jewels"][kCall.Int("slot").ToString()];
		}

		static bool IsShine(Call kCall, JsonObject kJewel)
		{
			return Tables.Int(kCall.kWorld.kTables.Find("Table_Jewel", "JewelStatus", "Index", kJewel["idx"].ToString()), "IsShine") == 1;
		}

		// The JewelGradeData row of a level for the jewel's shine kind.
		static Dictionary<string, string> GradeRow(Call kCall, JsonObject kJewel, int iLevel)
		{
			return kCall.kWorld.kTables.Find("Table_Jewel", "JewelGradeData", ("Upgrade", iLevel), ("IsShine", IsShine(kCall, kJewel) ? 1 : 0));
		}

		public static int FixC(Call kCall, string strParameter)
		{
			return Tables.Int(kCall.kWorld.kTables.Find("Table_General", "FixC", "Parameter", strParameter), "Value");
		}
	}
}
