// Stands in for the game server: equipment evolution and advance, and the crafting of materials, computed from the
// player's items and gold and the Equipment_Improvement, Equipment_Grade and Materials_Improvement tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class EquipmentHandlers
	{
		const string CapitalLack = "Not_Enough_Capital";
		const string ItemLack = "Item_Need_Refresh";
		const string NeedCraft = "Item_Need_Craft";
		const int PartsCount = 6;

		// What a craft or an evolution takes and makes: item count changes and gold, checked before anything is
		// changed.
		class Plan
		{
			public Player kPlayer;
			public Tables kTables;
			public bool bMakeChildren;
			public Dictionary<long, long> dicChange = new Dictionary<long, long>();
			public long lGold;
			public long lLackItem;
			public int iLackCount;

			long Have(long lItem)
			{
				long lChange;
				dicChange.TryGetValue(lItem, out lChange);
				return kPlayer.GetCurrency(Player.CurrencyItem, lItem) + lChange;
			}

			void Add(long lItem, long lCount)
			{
				dicChange[lItem] = (dicChange.TryGetValue(lItem, out long lChange) ? lChange : 0) + lCount;
			}

			// Makes lCount of an item from its Materials_Improvement row.
			public bool Make(long lItem, long lCount)
			{
				Dictionary<string, string> dicRecipe = kTables.Find("Table_Item", "Materials_Improvement", "ItemID", lItem.ToString());
				if (dicRecipe == null)
				{
					return false;
				}
				foreach ((long lChild, int iCount) in Tables.Pairs(dicRecipe, "Material"))
				{
					if (!Use(lChild, iCount * lCount))
					{
						return false;
					}
				}
				lGold += Tables.Int(dicRecipe, "Gold") * lCount;
				Add(lItem, lCount);
				return true;
			}

			// Uses lCount of an item; what is missing is made from its materials when bMakeChildren is set.
			public bool Use(long lItem, long lCount)
			{
				long lHave = Math.Max(0, Have(lItem));
				if (lHave < lCount && (!bMakeChildren || !Make(lItem, lCount - lHave)))
				{
					if (lLackItem == 0)
					{
						lLackItem = lItem;
						iLackCount = (int)(lCount - lHave);
					}
					return false;
				}
				Add(lItem, -lCount);
				return true;
			}

			// Applies the plan: gold first, then the items; false when gold is short.
			public bool Apply(out JsonObject kGold)
			{
				if (!kPlayer.Change(Currency.Gold, -lGold, out kGold))
				{
					return false;
				}
				foreach (KeyValuePair<long, long> kv in dicChange)
				{
					JsonObject kAsset;
					kPlayer.Change(Player.CurrencyItem, kv.Value, out kAsset, kv.Key);
				}
				return true;
			}

			// The item changes as CItems, those with a sign of iSign only (0 for all).
			public JsonArray Items(int iSign)
			{
				JsonArray ltItems = new JsonArray();
				foreach (KeyValuePair<long, long> kv in dicChange.Where(kv => kv.Value != 0 && (iSign == 0 || Math.Sign(kv.Value) == iSign)))
				{
					ltItems.Add(new JsonObject { ["idx"] = kv.Key, ["gain"] = kv.Value });
				}
				return ltItems;
			}
		}

		static Plan NewPlan(Call kCall, bool bMakeChildren)
		{
			return new Plan { kPlayer = kCall.kPlayer, kTables = kCall.kWorld.kTables, bMakeChildren = bMakeChildren };
		}

		public static void EFItemEvol(Call kCall)
		{
			Evolve(kCall, false);
		}

		// Materials the player lacks are made from their own materials first.
		public static void EFItemAutoEvol(Call kCall)
		{
			Evolve(kCall, true);
		}

		// A part evolves one grade while its grade does not pass the character's advance, once the character has the
		// level of the part's Equipment_Improvement row (by attribute, position, part and grade), its materials and
		// its gold.
		static void Evolve(Call kCall, bool bAuto)
		{
			int iCharGrp = kCall.Int("charGrp");
			int iParts = kCall.Int("parts");
			JsonObject kCharacter = kCall.kPlayer.OwnedCharacter(iCharGrp);
			Dictionary<string, string> dicChar = kCall.kWorld.kTables.Find("Table_Character", "Char_List", "Evolution_Group_Index", iCharGrp.ToString());
			JsonObject kEquip = kCharacter == null ? null : Equip(kCharacter, iParts);
			int iGrade = kEquip == null ? 0 : (int)kEquip["grade"];
			Dictionary<string, string> dicImprove = kCharacter == null ? null : kCall.kWorld.kTables.Find("Table_Item", "Equipment_Improvement",
				("Attribute", dicChar["Attribute"]), ("Position", dicChar["Position"]), ("Parts", iParts), ("Grade", iGrade));
			if (dicImprove == null || iGrade > (int)kCharacter["itemAdvance"] || (int)kCharacter["level"] < Tables.Int(dicImprove, "CharLevel"))
			{
				kCall.Fail(NeedCraft);
				return;
			}
			Plan kPlan = NewPlan(kCall, bAuto);
			kPlan.lGold = Tables.Int(dicImprove, "NeedGold");
			bool bHave = Tables.Pairs(dicImprove, "Material").All(kv => kPlan.Use(kv.Item1, kv.Item2));
			kCall.kAck["charGrp"] = iCharGrp;
			kCall.kAck["parts"] = iParts;
			if (!bHave && bAuto)
			{
				kCall.kAck["grade"] = iGrade;
				kCall.kAck["lackItem"] = new JsonObject { ["idx"] = kPlan.lLackItem, ["count"] = kPlan.iLackCount };
				return;
			}
			JsonObject kGold;
			if (!bHave)
			{
				kCall.Fail(ItemLack);
				return;
			}
			if (!kPlan.Apply(out kGold))
			{
				kCall.Fail(CapitalLack);
				return;
			}
			kEquip["grade"] = iGrade + 1;
			kCall.kAck["grade"] = iGrade + 1;
			kCall.kAck["materials"] = kPlan.Items(-1);
			if (bAuto)
			{
				kCall.kAck["gain"] = new JsonObject { ["idx"] = 0, ["gain"] = 0 };
				kCall.kAck["costs"] = kPlan.Items(0);
				kCall.kAck["assets"] = new JsonArray(kGold);
			}
			else
			{
				kCall.kAck["asset"] = kGold;
			}
		}

		// Every part has evolved past the character's advance: the advance rises by one, up to the top
		// Equipment_Grade.
		public static void EFItemAdvance(Call kCall)
		{
			int iCharGrp = kCall.Int("charGrp");
			JsonObject kCharacter = kCall.kPlayer.OwnedCharacter(iCharGrp);
			int iMaxGrade = kCall.kWorld.kTables.Rows("Table_Item", "Equipment_Grade").Select(dicRow => Tables.Int(dicRow, "Grade")).DefaultIfEmpty(0).Max();
			int iAdvance = kCharacter == null ? iMaxGrade : (int)kCharacter["itemAdvance"];
			for (int iParts = 1; kCharacter != null && iParts <= PartsCount; ++iParts)
			{
				if ((int)Equip(kCharacter, iParts)["grade"] <= iAdvance)
				{
					iAdvance = iMaxGrade;
				}
			}
			if (iAdvance >= iMaxGrade)
			{
				kCall.Fail(NeedCraft);
				return;
			}
			kCharacter["itemAdvance"] = iAdvance + 1;
			kCall.kAck["charGrp"] = iCharGrp;
			kCall.kAck["itemAdvance"] = iAdvance + 1;
		}

		public static void EFItemMake(Call kCall)
		{
			Make(kCall, false);
		}

		// Materials the player lacks are made from their own materials first.
		public static void EFItemAutoMake(Call kCall)
		{
			Make(kCall, true);
		}

		// Makes count of an item from its Materials_Improvement row: its materials and Gold for each.
		static void Make(Call kCall, bool bAuto)
		{
			long lItem = kCall.Long("itemId");
			int iCount = kCall.Int("count");
			Plan kPlan = NewPlan(kCall, bAuto);
			JsonObject kGold;
			if (iCount <= 0 || !kPlan.Make(lItem, iCount))
			{
				kCall.Fail(ItemLack);
				return;
			}
			if (!kPlan.Apply(out kGold))
			{
				kCall.Fail(CapitalLack);
				return;
			}
			kCall.kAck["gain"] = new JsonObject { ["idx"] = lItem, ["gain"] = iCount };
			kPlan.dicChange.Remove(lItem);
			kCall.kAck["costs"] = kPlan.Items(0);
			kCall.kAck["asset"] = kGold;
		}

		// A part of the character; one never evolved is grade 1, level 1.
		static JsonObject Equip(JsonObject kCharacter, int iParts)
		{
			JsonObject dicItems = (JsonObject)kCharacter["items"];
			if (dicItems[iParts.ToString()] == null)
			{
				dicItems[iParts.ToString()] = new JsonObject { ["grade"] = 1, ["level"] = 1 };
			}
			return (JsonObject)dicItems[iParts.ToString()];
		}
	}
}
