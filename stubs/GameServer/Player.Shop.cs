// Stands in for the game server: one player's shop state (VIP, the server goods lists, what was
// bought today and per account, pending store orders, the weekly gacha box) and the rules that
// read the Shop, VIP and Item tables for it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	// A shop category's goods list as EFShopGetGoods sends it.
	public class ShopList
	{
		public int iCategory;
		public int iRefreshCnt;
		public int iGeneration;
		public DateTime kEndDate;
		public List<JsonObject> ltGoods = new List<JsonObject>();
	}

	public partial class Player
	{
		public int iVipGrade;
		public int iVipPoints;
		public Dictionary<int, ShopList> dicShopLists = new Dictionary<int, ShopList>();
		// Slots bought beyond the category's Sell_Count.
		public Dictionary<int, int> dicShopSlots = new Dictionary<int, int>();
		// Stages and tower floors won: every third stage opens the secret shop, every second floor
		// the dark shop.
		public int iStagesWon;
		public int iFloorsWon;
		// Purchases on kBoughtDay by shop category (tower entries by minus the stage), and by
		// Goods.Account_Limit for good.
		public Dictionary<long, int> dicBoughtToday = new Dictionary<long, int>();
		public DateTime kBoughtDay;
		public Dictionary<int, int> dicAccLimitBought = new Dictionary<int, int>();
		// Store products asked for by EFIAPCheckGoods and not yet paid.
		public List<string> ltPendingProducts = new List<string>();
		// Funds bought (Fund.FundID) and the highest Condition_Value whose reward was taken.
		public Dictionary<int, int> dicFunds = new Dictionary<int, int>();
		// The weekly gacha box: its goods, the draws made and when it ends.
		public long lSoulBoxIdx;
		public DateTime kSoulBoxStart;
		public DateTime kSoulBoxEnd;
		public int iSoulBoxPicks;
		public List<JsonObject> ltSoulBoxGoods = new List<JsonObject>();

		public JsonObject FundsNode()
		{
			JsonObject dicNode = new JsonObject();
			foreach (KeyValuePair<int, int> kv in dicFunds)
			{
				dicNode[kv.Key.ToString()] = kv.Value;
			}
			return dicNode;
		}

		public JsonObject VipNode()
		{
			return new JsonObject { ["grade"] = iVipGrade, ["points"] = iVipPoints };
		}

		// The VIP item with what is left today of each shop category used today (the client reads
		// its daily allowances from it; tower entries, kept under minus the stage, are not sent).
		public JsonObject VipNode(Tables kTables)
		{
			JsonObject kLimits = new JsonObject();
			// A new day forgets yesterday's purchases first.
			BoughtToday(0);
			foreach (long lKey in dicBoughtToday.Keys)
			{
				if (lKey > 0)
				{
					kLimits[lKey.ToString()] = Shop.LimitNode(Shop.LeftToday(kTables, this, (int)lKey));
				}
			}
			JsonObject kNode = VipNode();
			kNode["limits"] = kLimits;
			return kNode;
		}

		// Adds VIP points; the grade is the highest VIP row whose Acc_Exp they reach.
		public void AddVipPoints(Tables kTables, int iPoints)
		{
			iVipPoints += iPoints;
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_VIP", "VIP"))
			{
				if (Shop.Int(dicRow, "Acc_Exp") <= iVipPoints && Shop.Int(dicRow, "Grade") > iVipGrade)
				{
					iVipGrade = Shop.Int(dicRow, "Grade");
				}
			}
		}

		public Dictionary<string, string> VipRow(Tables kTables)
		{
			return kTables.Find("Table_VIP", "VIP", "Grade", iVipGrade.ToString());
		}

		public int BoughtToday(long lKey)
		{
			if (kBoughtDay != DateTime.Today)
			{
				kBoughtDay = DateTime.Today;
				dicBoughtToday.Clear();
			}
			int iCount;
			dicBoughtToday.TryGetValue(lKey, out iCount);
			return iCount;
		}

		public void AddBoughtToday(long lKey, int iCount)
		{
			dicBoughtToday[lKey] = BoughtToday(lKey) + iCount;
		}
	}

	// Table rules shared by the shop handlers.
	public static class Shop
	{
		// The currency type of a spirit in Box rows (Value names its Spirit ID).
		const int Spirit = 13;
		// A hero card for a hero already held, answered as its soul stones.
		const int HeroExchanged = 8001;

		public static int Int(Dictionary<string, string> dicRow, string strColumn)
		{
			string strValue;
			int iValue;
			return dicRow != null && dicRow.TryGetValue(strColumn, out strValue) && int.TryParse(strValue, out iValue) ? iValue : 0;
		}

		public static long Long(Dictionary<string, string> dicRow, string strColumn)
		{
			string strValue;
			long lValue;
			return dicRow != null && dicRow.TryGetValue(strColumn, out strValue) && long.TryParse(strValue, out lValue) ? lValue : 0;
		}

		public static Dictionary<string, string> Category(Tables kTables, int iCategory)
		{
			return kTables.Find("Table_Shop", "ShopCategory", "Category_Type", iCategory.ToString());
		}

		public static Dictionary<string, string> Goods(Tables kTables, int iIndex)
		{
			return kTables.Find("Table_Shop", "Goods", "Index", iIndex.ToString());
		}

		public static List<Dictionary<string, string>> GoodsOf(Tables kTables, int iCategory)
		{
			return kTables.Rows("Table_Shop", "Goods").FindAll(x => Int(x, "Category") == iCategory);
		}

		// The PRICE_RATE value of a column for the n-th purchase: the row of that Buy_Count, else
		// the row with the highest Buy_Count.
		public static int PriceRate(Tables kTables, string strColumn, int iBuyCount)
		{
			Dictionary<string, string> dicFound = null;
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_VIP", "PRICE_RATE"))
			{
				if (Int(dicRow, "Buy_Count") == iBuyCount)
				{
					return Int(dicRow, strColumn);
				}
				if (dicFound == null || Int(dicRow, "Buy_Count") > Int(dicFound, "Buy_Count"))
				{
					dicFound = dicRow;
				}
			}
			return Int(dicFound, strColumn);
		}

		// What the player's VIP grade allows a day in a category (the client's counting); 0 is
		// no limit.
		public static int DailyAllowance(Tables kTables, Player kPlayer, int iCategory)
		{
			Dictionary<string, string> dicVip = kPlayer.VipRow(kTables);
			switch (iCategory)
			{
				case 5: return Int(dicVip, "Daily_Gold_Count");
				case 6: return Int(dicVip, "Daily_Energy_Count");
				case 17: return Int(dicVip, "Training_Ticket_Count");
				case 20: return Int(dicVip, "TOH_Re_Enter");
				case 28: return Int(dicVip, "Immortal_ReEnter");
				case 37: return Int(dicVip, "Ancient_ReEnter");
				case 57: return Int(dicVip, "Spirit_Sanctum");
			}
			return Int(Category(kTables, iCategory), "Sell_Count");
		}

		// Purchases left today in a category, int.MaxValue when it has no daily limit.
		public static int LeftToday(Tables kTables, Player kPlayer, int iCategory)
		{
			int iAllowance = DailyAllowance(kTables, kPlayer, iCategory);
			return iAllowance <= 0 ? int.MaxValue : Math.Max(0, iAllowance - kPlayer.BoughtToday(iCategory));
		}

		// Purchases of account-limited goods left, int.MaxValue for goods without a limit.
		public static int LeftForAccount(Tables kTables, Player kPlayer, Dictionary<string, string> dicGoods)
		{
			int iLimit = Int(dicGoods, "Account_Limit");
			if (iLimit == 0 || kTables.Find("Table_Shop", "Account_Limit", "Account_Limit", iLimit.ToString()) == null)
			{
				return int.MaxValue;
			}
			int iBought;
			kPlayer.dicAccLimitBought.TryGetValue(iLimit, out iBought);
			return Math.Max(0, Math.Max(1, Int(Category(kTables, Int(dicGoods, "Category")), "Sell_Count")) - iBought);
		}

		public static JsonObject LimitNode(int iLeft)
		{
			return new JsonObject { ["count"] = iLeft, ["date"] = Wire.Now() };
		}

		public static JsonObject NewReward()
		{
			return new JsonObject
			{
				["assets"] = new JsonArray(),
				["items"] = new JsonArray(),
				["jewels"] = new JsonArray(),
				["spirit"] = new JsonArray(),
				["energy"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
				["sanctumTicket"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
				["skillPoint"] = new JsonObject { ["gain"] = 0, ["count"] = 0 },
			};
		}

		// Gives the player count of a currency (type and value as the Goods and Box tables name
		// them) and writes it into the GameReward wire form.
		public static void Grant(Player kPlayer, JsonObject kReward, int iType, long lValue, int iCount)
		{
			JsonObject kAsset;
			switch (iType)
			{
				case 8:
				case 33:
				case 37:
					kPlayer.Change(iType, iCount, out kAsset);
					string strField = iType == 8 ? "energy" : iType == 33 ? "sanctumTicket" : "skillPoint";
					JsonObject kGain = kReward[strField].AsObject();
					kGain["gain"] = (int)kGain["gain"] + iCount;
					kGain["count"] = kAsset["remain"].DeepClone();
					return;
				case 5:
					kPlayer.Change(iType, iCount, out kAsset, lValue);
					kReward["items"].AsArray().Add(new JsonObject { ["idx"] = lValue, ["gain"] = iCount });
					return;
				case 21:
					if (kPlayer.OwnedCharacter((int)lValue) != null)
					{
						// A hero already held: each card turns into the SoulStone_Exchange stones of its start grade.
						Dictionary<string, string> dicChar = Tables.kLoaded.Find("Table_Character", "Char_List", ("Evolution_Group_Index", lValue));
						iCount *= Tables.Int(Tables.kLoaded.Find("Table_Character", "Evolution_Grade", ("Evolution_Grade", Tables.Int(dicChar, "Start_Grade"))), "SoulStone_Exchange");
						kAsset = Player.SoulStoneAsset(kPlayer.AddSoulStones((int)lValue, iCount), iCount);
						kAsset["currency"] = HeroExchanged;
						break;
					}
					// A new hero, or one held as its soul stones only, which it keeps.
					JsonObject kHero = kPlayer.AddSoulStones((int)lValue, 0);
					kHero["grade"] = 1;
					kHero["level"] = 1;
					kPlayer.Change(iType, 1 - kPlayer.GetCurrency(iType, lValue), out kAsset, lValue);
					break;
				case 9:
					kAsset = Player.SoulStoneAsset(kPlayer.AddSoulStones((int)lValue, iCount), iCount);
					break;
				default:
					kPlayer.Change(iType, iCount, out kAsset, lValue);
					break;
			}
			kAsset["count"] = iCount;
			kReward["assets"].AsArray().Add(kAsset);
		}

		// Gives what goods hold: a box (Box rows of its ID) is drawn Count_Max times by the rows'
		// rates, anything else is Count_Max of Kind and ID.
		public static void GrantGoods(Tables kTables, Player kPlayer, JsonObject kReward, Dictionary<string, string> dicGoods, Random kRandom)
		{
			List<Dictionary<string, string>> ltBox = kTables.Rows("Table_Item", "Box").FindAll(x => x["ItemID"] == dicGoods["ID"]);
			if (ltBox.Count == 0)
			{
				Grant(kPlayer, kReward, Int(dicGoods, "Kind"), Long(dicGoods, "ID"), Int(dicGoods, "Count_Max"));
				return;
			}
			for (int i = 0; i < Math.Max(1, Int(dicGoods, "Count_Max")); ++i)
			{
				Dictionary<string, string> dicDrawn = Draw(ltBox, kRandom);
				if (Int(dicDrawn, "Type") == Spirit)
				{
					GrantSpirit(kTables, kPlayer, kReward, Long(dicDrawn, "Value"));
					continue;
				}
				Grant(kPlayer, kReward, Int(dicDrawn, "Type"), Long(dicDrawn, "Value"), Int(dicDrawn, "Count"));
			}
		}

		// A new spirit of a Spirit row's ID at level 1, kept with the player's spirits.
		public static void GrantSpirit(Tables kTables, Player kPlayer, JsonObject kReward, long lSpiritID)
		{
			Dictionary<string, string> dicSpirit = kTables.Find("Table_Spirit", "Spirit", "ID", lSpiritID.ToString());
			JsonObject kSpirit = kPlayer.NewSpirit(Int(dicSpirit, "Group"), Int(dicSpirit, "Grade"), Int(dicSpirit, "Awake_Slot"));
			kPlayer.dicSpirits[(long)kSpirit["gid"]] = kSpirit;
			kReward["spirit"].AsArray().Add(kSpirit.DeepClone());
		}

		// One row picked with the weights of its Rate column.
		public static Dictionary<string, string> Draw(List<Dictionary<string, string>> ltRows, Random kRandom)
		{
			double fTotal = 0;
			foreach (Dictionary<string, string> dicRow in ltRows)
			{
				fTotal += Rate(dicRow);
			}
			double fPick = kRandom.NextDouble() * fTotal;
			foreach (Dictionary<string, string> dicRow in ltRows)
			{
				fPick -= Rate(dicRow);
				if (fPick < 0)
				{
					return dicRow;
				}
			}
			return ltRows[ltRows.Count - 1];
		}

		static double Rate(Dictionary<string, string> dicRow)
		{
			double fRate;
			return double.TryParse(dicRow["Rate"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fRate) ? fRate : 0;
		}
	}
}
