// Stands in for the game server: bingo. A run marks a cell and gives its reward; a finished row,
// column or diagonal gives its line reward, all ten lines the clear reward. The cells and rewards
// are drawn from the bingo rewards (WeeklyCharacter rows of Event_Type 1); runs cost bingo energy
// (FixC EVENT_BINGO_NEED_ENERGY), bought like the special run and the reward change with the
// price of their goods (Goods categories 51, 52, 53).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class BingoHandlers
	{
		const int Size = 4;
		const int BuyEnergyGoods = 51;
		const int SpecialRunGoods = 52;
		const int ChangeRewardGoods = 53;
		// The cells of each line, as x * 10 + y: rows, the anti-diagonal, columns, the diagonal.
		static readonly int[][] arrLines =
		{
			new[] { 0, 1, 2, 3 }, new[] { 10, 11, 12, 13 }, new[] { 20, 21, 22, 23 }, new[] { 30, 31, 32, 33 },
			new[] { 3, 12, 21, 30 },
			new[] { 0, 10, 20, 30 }, new[] { 1, 11, 21, 31 }, new[] { 2, 12, 22, 32 }, new[] { 3, 13, 23, 33 },
			new[] { 0, 11, 22, 33 },
		};

		public static void EFBingoInfo(Call kCall)
		{
			Board(kCall);
			AddBoard(kCall);
			kCall.kAck["energy"] = Energy(kCall.kPlayer);
		}

		// Any of the 16 cells, marked or not.
		public static void EFBingoRun(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Board(kCall);
			int iNeed = NeedEnergy(kCall);
			if (kPlayer.iBingoEnergy < iNeed || AllClear(kPlayer))
			{
				kCall.Fail("__energy_count");
				return;
			}
			kPlayer.iBingoEnergy -= iNeed;
			Mark(kCall, Random.Shared.Next(Size * Size));
			kCall.kAck["energy"] = Energy(kPlayer);
		}

		// One of the cells not yet marked, for the goods' price.
		public static void EFBingoSpecialRun(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Board(kCall);
			List<int> ltOpen = new List<int>();
			for (int i = 0; i < Size * Size; ++i)
			{
				if ((int)Cell(kPlayer, i)["enable"] == 0)
				{
					ltOpen.Add(i);
				}
			}
			if (ltOpen.Count == 0 || !Pay(kCall, SpecialRunGoods))
			{
				kCall.Fail(ltOpen.Count == 0 ? "Not_Available_Anymore" : "Not_Enough_Capital");
				return;
			}
			Mark(kCall, ltOpen[Random.Shared.Next(ltOpen.Count)]);
		}

		public static void EFBingoBuyEnergy(Call kCall)
		{
			Board(kCall);
			if (!Pay(kCall, BuyEnergyGoods))
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			kCall.kPlayer.iBingoEnergy += NeedEnergy(kCall);
			kCall.kAck["energy"] = Energy(kCall.kPlayer);
		}

		// New rewards for the lines not yet finished and for clearing.
		public static void EFBingoChangeReward(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Board(kCall);
			if (!Pay(kCall, ChangeRewardGoods))
			{
				kCall.Fail("Not_Enough_Capital");
				return;
			}
			List<JsonObject> ltRewards = Rewards(kCall);
			for (int i = 0; i < kPlayer.kBingoLines.Count; ++i)
			{
				if ((int)kPlayer.kBingoLines[i]["enable"] == 0)
				{
					kPlayer.kBingoLines[i] = Draw(ltRewards);
				}
			}
			kPlayer.kBingoClear = Draw(ltRewards);
			AddBoard(kCall);
			kCall.kAck.Remove("boardList");
		}

		// A new board once every line is finished.
		public static void EFBingoReset(Call kCall)
		{
			Board(kCall);
			if (!AllClear(kCall.kPlayer))
			{
				kCall.Fail("Not_Available_Anymore");
				return;
			}
			kCall.kPlayer.kBingoBoard = null;
			Board(kCall);
			AddBoard(kCall);
		}

		static void Board(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			if (kPlayer.kBingoBoard != null)
			{
				return;
			}
			List<JsonObject> ltRewards = Rewards(kCall);
			kPlayer.kBingoBoard = new JsonArray();
			for (int x = 0; x < Size; ++x)
			{
				JsonArray ltRow = new JsonArray();
				for (int y = 0; y < Size; ++y)
				{
					ltRow.Add(Draw(ltRewards));
				}
				kPlayer.kBingoBoard.Add(ltRow);
			}
			kPlayer.kBingoLines = new JsonArray();
			for (int i = 0; i < arrLines.Length; ++i)
			{
				kPlayer.kBingoLines.Add(Draw(ltRewards));
			}
			kPlayer.kBingoClear = Draw(ltRewards);
		}

		static List<JsonObject> Rewards(Call kCall)
		{
			List<JsonObject> ltRewards = new List<JsonObject>();
			foreach (Dictionary<string, string> dicRow in kCall.kWorld.kTables.Rows("Table_Shop", "WeeklyCharacter"))
			{
				if (dicRow["Event_Type"] == "1")
				{
					ltRewards.Add(new JsonObject { ["type"] = int.Parse(dicRow["Type"]), ["value"] = long.Parse(dicRow["Value"]), ["count"] = int.Parse(dicRow["Count"]), ["enable"] = 0 });
				}
			}
			return ltRewards;
		}

		static JsonObject Draw(List<JsonObject> ltRewards)
		{
			return ltRewards.Count == 0 ? new JsonObject { ["type"] = 0, ["value"] = 0, ["count"] = 0, ["enable"] = 0 } : ltRewards[Random.Shared.Next(ltRewards.Count)].DeepClone().AsObject();
		}

		static JsonObject Cell(Player kPlayer, int iCell)
		{
			return kPlayer.kBingoBoard[iCell / Size][iCell % Size].AsObject();
		}

		static bool AllClear(Player kPlayer)
		{
			foreach (JsonNode kLine in kPlayer.kBingoLines)
			{
				if ((int)kLine["enable"] == 0)
				{
					return false;
				}
			}
			return true;
		}

		// Marks the cell and gives its reward, the rewards of the lines it finishes and, when the
		// last line is finished, the clear reward.
		static void Mark(Call kCall, int iCell)
		{
			Player kPlayer = kCall.kPlayer;
			Tables kTables = kCall.kWorld.kTables;
			JsonObject kReward = Shop.NewReward();
			JsonObject kCell = Cell(kPlayer, iCell);
			kCell["enable"] = 1;
			kPlayer.GiveReward(kCall.kWorld, (int)kCell["type"], (long)kCell["value"], (int)kCell["count"], kReward);
			JsonArray ltBingo = new JsonArray();
			for (int i = 0; i < arrLines.Length; ++i)
			{
				JsonObject kLine = kPlayer.kBingoLines[i].AsObject();
				if ((int)kLine["enable"] == 1 || !Array.TrueForAll(arrLines[i], iPos => (int)kPlayer.kBingoBoard[iPos / 10][iPos % 10]["enable"] == 1))
				{
					continue;
				}
				kLine["enable"] = 1;
				kPlayer.GiveReward(kCall.kWorld, (int)kLine["type"], (long)kLine["value"], (int)kLine["count"], kReward);
				ltBingo.Add(i);
			}
			if (ltBingo.Count > 0 && AllClear(kPlayer))
			{
				kPlayer.GiveReward(kCall.kWorld, (int)kPlayer.kBingoClear["type"], (long)kPlayer.kBingoClear["value"], (int)kPlayer.kBingoClear["count"], kReward);
			}
			kPlayer.CountProgress(Player.ProgressBingoRun);
			kCall.kAck["board"] = new JsonObject { ["x"] = iCell / Size, ["y"] = iCell % Size };
			kCall.kAck["rewardList"] = kPlayer.kBingoLines.DeepClone();
			kCall.kAck["bingoList"] = ltBingo;
			kCall.kAck["rewards"] = kReward;
		}

		// Takes the price of the first goods of the category; the Asset goes in the answer.
		static bool Pay(Call kCall, int iCategory)
		{
			Dictionary<string, string> dicGoods = kCall.kWorld.kTables.Find("Table_Shop", "Goods", "Category", iCategory.ToString());
			JsonObject kAsset;
			if (dicGoods == null || !kCall.kPlayer.Change(int.Parse(dicGoods["Currency"]), -long.Parse(dicGoods["Price_Min"]), out kAsset))
			{
				return false;
			}
			kCall.kAck["asset"] = kAsset;
			return true;
		}

		static int NeedEnergy(Call kCall)
		{
			Dictionary<string, string> dicNeed = kCall.kWorld.kTables.Find("Table_General", "FixC", "Parameter", "EVENT_BINGO_NEED_ENERGY");
			return dicNeed == null ? 1 : int.Parse(dicNeed["Value"]);
		}

		static JsonObject Energy(Player kPlayer)
		{
			return new JsonObject { ["energy"] = kPlayer.iBingoEnergy, ["remain"] = kPlayer.iBingoEnergy };
		}

		static void AddBoard(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			kCall.kAck["boardList"] = kPlayer.kBingoBoard.DeepClone();
			kCall.kAck["rewardList"] = kPlayer.kBingoLines.DeepClone();
			kCall.kAck["clearReward"] = kPlayer.kBingoClear["value"].DeepClone();
			kCall.kAck["clearRewardType"] = kPlayer.kBingoClear["type"].DeepClone();
			kCall.kAck["clearRewardCount"] = kPlayer.kBingoClear["count"].DeepClone();
		}
	}
}
