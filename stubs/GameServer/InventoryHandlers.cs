// Stands in for the game server: the inventory messages (selling items, the item stash).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class InventoryHandlers
	{
		// Sells count of an item for its ItemList SellValue each, paid in the SellType currency.
		public static void EFItemSell(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			long lIdx = kCall.Long("idx");
			int iCount = kCall.Int("count");
			Dictionary<string, string> dicItem = kCall.kWorld.kTables.Find("Table_Item", "ItemList", "ID", lIdx.ToString());
			if (dicItem == null || iCount <= 0 || kPlayer.GetCurrency(Player.CurrencyItem, lIdx) < iCount)
			{
				kCall.Fail("__item_lack");
				return;
			}
			JsonObject kItem;
			JsonObject kPay;
			kPlayer.Change(Player.CurrencyItem, -iCount, out kItem, lIdx);
			kPlayer.Change(int.Parse(dicItem["SellType"]), long.Parse(dicItem["SellValue"]) * iCount, out kPay);
			kCall.kAck["idx"] = lIdx;
			kCall.kAck["count"] = kPlayer.GetCurrency(Player.CurrencyItem, lIdx);
			kCall.kAck["asset"] = new JsonArray(kPay, kItem);
		}

		// The items held, as "idx,count" lines.
		public static void EFStashBoxGet(Call kCall)
		{
			JsonArray ltLines = new JsonArray();
			foreach (KeyValuePair<string, long> kv in kCall.kPlayer.dicCurrencies)
			{
				string[] ltKey = kv.Key.Split(':');
				if (ltKey[0] == Player.CurrencyItem.ToString() && kv.Value > 0)
				{
					ltLines.Add(ltKey[1] + "," + kv.Value);
				}
			}
			kCall.kAck["_stashBox"] = ltLines;
		}

		public static Dictionary<string, string> FirstGoods(Tables kTables, int iCategory)
		{
			foreach (Dictionary<string, string> dicRow in kTables.Rows("Table_Shop", "Goods"))
			{
				if (dicRow["Category"] == iCategory.ToString())
				{
					return dicRow;
				}
			}
			return null;
		}
	}
}
