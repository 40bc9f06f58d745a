// Stands in for the game server: the inventory messages (selling items, buying jewel and spirit
// storage, the item stash).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class InventoryHandlers
	{
		// EFInventoryAdd types: the jewel stash (Goods category 27, FixC MAX_JEWEL_INVEN_SIZE) and
		// the spirit stash (category 55, SPIRIT_STASH_MAX).
		public const int JewelInven = 5;
		public const int SpiritInven = 16;

		// Sells count of an item for its ItemList SellValue each, paid in the SellType currency.
		public static void EFItemSell(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			long lIdx = kCall.Long("idx");
			int iCount = kCall.Int("count");
			Dictionary<string, string> dicItem = kCall.kWorld.kTables.Find("Table_Item", "ItemList", "ID", lIdx.ToString());
			if (dicItem == null || iCount <= 0 || kPlayer.GetCurrency(Player.ItemCurrency, lIdx) < iCount)
			{
				kCall.Fail("__item_lack");
				return;
			}
			JsonObject kItem;
			JsonObject kPay;
			kPlayer.Change(Player.ItemCurrency, -iCount, out kItem, lIdx);
			kPlayer.Change(int.Parse(dicItem["SellType"]), long.Parse(dicItem["SellValue"]) * iCount, out kPay);
			kCall.kAck["idx"] = lIdx;
			kCall.kAck["count"] = kPlayer.GetCurrency(Player.ItemCurrency, lIdx);
			kCall.kAck["asset"] = new JsonArray(kPay, kItem);
		}

		// One purchase adds the goods' Count_Max places, up to the FixC maximum.
		public static void EFInventoryAdd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iType = kCall.Int("type");
			if (iType != JewelInven && iType != SpiritInven)
			{
				kCall.Fail("__invalid_request");
				return;
			}
			Tables kTables = kCall.kWorld.kTables;
			Dictionary<string, string> dicGoods = FirstGoods(kTables, iType == JewelInven ? 27 : 55);
			Dictionary<string, string> dicMax = kTables.Find("Table_General", "FixC", "Parameter", iType == JewelInven ? "MAX_JEWEL_INVEN_SIZE" : "SPIRIT_STASH_MAX");
			int iSize = iType == JewelInven ? kPlayer.iJewelStash : kPlayer.iSpiritStash;
			if (dicGoods == null || dicMax == null || iSize >= long.Parse(dicMax["Value"]))
			{
				kCall.Fail("__inven_max");
				return;
			}
			JsonObject kAsset;
			if (!kPlayer.Change(int.Parse(dicGoods["Currency"]), -long.Parse(dicGoods["Price_Min"]), out kAsset))
			{
				kCall.Fail("__lack_currency");
				return;
			}
			iSize = (int)System.Math.Min(iSize + long.Parse(dicGoods["Count_Max"]), long.Parse(dicMax["Value"]));
			if (iType == JewelInven)
			{
				kPlayer.iJewelStash = iSize;
			}
			else
			{
				kPlayer.iSpiritStash = iSize;
			}
			kCall.kAck["size"] = iSize;
			kCall.kAck["asset"] = kAsset;
		}

		public static void EFStashBoxGet(Call kCall)
		{
			kCall.kAck["_stashBox"] = kCall.kPlayer.StashBox();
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
