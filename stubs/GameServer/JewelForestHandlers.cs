// Stands in for the game server: the jewel forest. A bought tree grows a jewel every GrowSeconds,
// holding up to FixC JEWEL_TREE_CREATION_MAX; its jewels are drawn from the Reward_Jewel rows
// listed under the tree's index (ItemID). A fast harvest pays by the time left (JewelTreePrice, in
// the currency of the Goods category 50 row of the tree type) and adds a mileage point, up to FixC
// JEWEL_TREE_MILEAGE_MAX; that many points give a shining jewel of the forest.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class JewelForestHandlers
	{
		public const int GrowSeconds = 60;
		static readonly Random kRandom = new Random();

		// Every tree of the table: the bought ones as they grew, the others locked (enable 0), as
		// the client keeps one entry a tree and its buy answer fills that entry in.
		public static void EFJewelTreeInfo(Call kCall)
		{
			JsonArray ltLines = new JsonArray();
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_JewelTree", "JewelTree"))
			{
				JewelTreeState kTree;
				if (kCall.kPlayer.dicJewelTrees.TryGetValue(int.Parse(dicRow["Index"]), out kTree))
				{
					Grow(kCall, kTree);
					ltLines.Add(kTree.Line());
				}
				else
				{
					ltLines.Add(dicRow["Index"] + "," + dicRow["JewelTreeType"] + ",0,0,0," + Wire.Now());
				}
			}
			kCall.kAck["_list"] = ltLines;
		}

		// A tree the account may open: no clan tree, level and VIP grade (0 here) reached.
		public static void EFJewelTreeBuy(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iIdx = kCall.Int("idx");
			Dictionary<string, string> dicTree = Row(kCall, iIdx);
			if (dicTree == null || kPlayer.dicJewelTrees.ContainsKey(iIdx) || dicTree["OpenNeedGuild"] == "1"
				|| int.Parse(dicTree["OpenNeedLevel"]) > kPlayer.iLevel || int.Parse(dicTree["OpenNeedVIPGrade"]) > 0)
			{
				kCall.Fail("__invalid_request");
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicTree["Price_Curency"]), -long.Parse(dicTree["Price_Value"]), out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			JewelTreeState kTree = new JewelTreeState { iIdx = iIdx, iType = int.Parse(dicTree["JewelTreeType"]), kDate = kCall.kPlayer.Now().AddSeconds(GrowSeconds) };
			kPlayer.dicJewelTrees[iIdx] = kTree;
			TreeAck(kCall, kTree);
			kCall.kAck["enable"] = 1;
			kCall.kAck["asset"] = kAsset;
		}

		// Gives the grown jewels and starts growing again.
		public static void EFJewelTreeHarvest(Call kCall)
		{
			JewelTreeState kTree = Owned(kCall);
			if (kTree == null)
			{
				return;
			}
			Grow(kCall, kTree);
			if (kTree.iCount <= 0 || !HasRoom(kCall, kTree.iCount))
			{
				kCall.Fail(kTree.iCount <= 0 ? "__invalid_request" : "__jewel_stash_full");
				return;
			}
			JsonObject kRewards = NoticeHandlers.Rewards(null);
			for (int i = 0; i < kTree.iCount; ++i)
			{
				((JsonArray)kRewards["jewels"]).Add(Jewel(kCall, Pool(kCall, kTree.iIdx)));
			}
			kTree.iCount = 0;
			kTree.kDate = kCall.kPlayer.Now().AddSeconds(GrowSeconds);
			TreeAck(kCall, kTree);
			kCall.kAck["rewards"] = kRewards;
		}

		// Takes the jewel still growing now, for the JewelTreePrice of the time left.
		public static void EFJewelTreeHarvestFast(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			JewelTreeState kTree = Owned(kCall);
			if (kTree == null)
			{
				return;
			}
			Grow(kCall, kTree);
			Dictionary<string, string> dicGoods = null;
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Shop", "Goods"))
			{
				if (dicRow["Category"] == "50" && dicRow["ID"] == (kTree.iType + 1).ToString())
				{
					dicGoods = dicRow;
				}
			}
			if (kTree.iCount > 0 || dicGoods == null)
			{
				kCall.Fail("__invalid_request");
				return;
			}
			if (!HasRoom(kCall, 1))
			{
				kCall.Fail("__jewel_stash_full");
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicGoods["Currency"]), -FastPrice(kCall, kTree), out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			JsonObject kRewards = NoticeHandlers.Rewards(null);
			((JsonArray)kRewards["jewels"]).Add(Jewel(kCall, Pool(kCall, kTree.iIdx)));
			kTree.kDate = kCall.kPlayer.Now().AddSeconds(GrowSeconds);
			kPlayer.iJewelTreeMileage = Math.Min(kPlayer.iJewelTreeMileage + 1, FixC(kCall, "JEWEL_TREE_MILEAGE_MAX"));
			TreeAck(kCall, kTree);
			kCall.kAck["mileage"] = kPlayer.iJewelTreeMileage;
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["rewards"] = kRewards;
		}

		public static void EFJewelTreeMileageReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iMax = FixC(kCall, "JEWEL_TREE_MILEAGE_MAX");
			if (kPlayer.iJewelTreeMileage < iMax || !HasRoom(kCall, 1))
			{
				kCall.Fail(kPlayer.iJewelTreeMileage < iMax ? "__invalid_request" : "__jewel_stash_full");
				return;
			}
			List<long> ltShining = new List<long>();
			foreach (Dictionary<string, string> dicTree in kCall.kWorld.kTables.Rows("Table_JewelTree", "JewelTree"))
			{
				foreach (long lIdx in Pool(kCall, int.Parse(dicTree["Index"])))
				{
					Dictionary<string, string> dicStatus = kCall.kWorld.kTables.Find("Table_Jewel", "JewelStatus", "Index", lIdx.ToString());
					if (dicStatus != null && dicStatus["IsShine"] == "1")
					{
						ltShining.Add(lIdx);
					}
				}
			}
			kPlayer.iJewelTreeMileage -= iMax;
			JsonObject kRewards = NoticeHandlers.Rewards(null);
			((JsonArray)kRewards["jewels"]).Add(Jewel(kCall, ltShining));
			kCall.kAck["mileage"] = kPlayer.iJewelTreeMileage;
			kCall.kAck["rewards"] = kRewards;
		}

		static Dictionary<string, string> Row(Call kCall, int iIdx)
		{
			return kCall.kWorld.kTables.Find("Table_JewelTree", "JewelTree", "Index", iIdx.ToString());
		}

		static int FixC(Call kCall, string strParameter)
		{
			Dictionary<string, string> dicRow = kCall.kWorld.kTables.Find("Table_General", "FixC", "Parameter", strParameter);
			return dicRow == null ? 0 : int.Parse(dicRow["Value"]);
		}

		static JewelTreeState Owned(Call kCall)
		{
			JewelTreeState kTree;
			if (!kCall.kPlayer.dicJewelTrees.TryGetValue(kCall.Int("idx"), out kTree))
			{
				kCall.Fail("__invalid_request");
			}
			return kTree;
		}

		// Jewels grown by now, up to the creation maximum.
		static void Grow(Call kCall, JewelTreeState kTree)
		{
			int iMax = FixC(kCall, "JEWEL_TREE_CREATION_MAX");
			while (kTree.iCount < iMax && kTree.kDate <= kCall.kPlayer.Now())
			{
				kTree.iCount++;
				kTree.kDate = kTree.kDate.AddSeconds(GrowSeconds);
			}
		}

		// The jewel stash has room for iCount more.
		static bool HasRoom(Call kCall, int iCount)
		{
			return kCall.kPlayer.dicJewels.Count + iCount <= CharacterHandlers.InventorySize(kCall.kPlayer, 5);
		}

		// The JewelTreePrice row as the client picks it: the last row whose TimeInterval (minutes)
		// the time left reaches, the second-to-last past them all.
		static long FastPrice(Call kCall, JewelTreeState kTree)
		{
			List<Dictionary<string, string>> ltRows = new List<Dictionary<string, string>>(kCall.kWorld.kTables.Rows("Table_JewelTree", "JewelTreePrice"));
			ltRows.Sort((x, y) => int.Parse(x["TimeInterval"]).CompareTo(int.Parse(y["TimeInterval"])));
			int iMinutes = (int)Math.Round(Math.Max(0, (kTree.kDate - kCall.kPlayer.Now()).TotalSeconds)) / 60;
			Dictionary<string, string> dicPrice = ltRows.Count >= 2 ? ltRows[ltRows.Count - 2] : null;
			for (int i = 1; i < ltRows.Count; ++i)
			{
				if (iMinutes < int.Parse(ltRows[i]["TimeInterval"]))
				{
					dicPrice = ltRows[i - 1];
					break;
				}
			}
			return dicPrice == null ? 0 : long.Parse(dicPrice[kTree.iType == 1 ? "TimePrice_Rare" : "TimePrice_Normal"]);
		}

		static List<long> Pool(Call kCall, int iTreeIdx)
		{
			List<long> ltPool = new List<long>();
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Reward", "Reward_Jewel"))
			{
				if (dicRow["ItemID"] == iTreeIdx.ToString())
				{
					ltPool.Add(long.Parse(dicRow["Value"]));
				}
			}
			return ltPool;
		}

		static JsonObject Jewel(Call kCall, List<long> ltPool)
		{
			JsonObject kJewel = kCall.kPlayer.NewJewel(ltPool.Count == 0 ? 0 : ltPool[kRandom.Next(ltPool.Count)]);
			kCall.kPlayer.dicJewels[(long)kJewel["gid"]] = kJewel;
			return (JsonObject)kJewel.DeepClone();
		}

		static void TreeAck(Call kCall, JewelTreeState kTree)
		{
			kCall.kAck["idx"] = kTree.iIdx;
			kCall.kAck["type"] = kTree.iType;
			kCall.kAck["level"] = kTree.iLevel;
			kCall.kAck["count"] = kTree.iCount;
			kCall.kAck["date"] = kTree.kDate.ToString(Wire.TimeFormat);
		}
	}
}
