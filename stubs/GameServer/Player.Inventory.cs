// Stands in for the game server: a player's inventory sizes and the items a new account starts
// with (items are the currency 5 keyed by item id).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Player
	{
		public const int ItemCurrency = 5;
		// ItemList ids and counts.
		static readonly Dictionary<long, long> dicStartItems = new Dictionary<long, long>
		{
			{ 1, 10 },
			{ 2, 5 },
		};

		// Jewel and spirit storage bought with EFInventoryAdd; the client starts from none.
		public int iJewelStash;
		public int iSpiritStash;

		// The items held, as "idx,count" lines.
		public JsonArray StashBox()
		{
			JsonArray ltLines = new JsonArray();
			foreach (KeyValuePair<string, long> kv in dicCurrencies)
			{
				string[] ltKey = kv.Key.Split(':');
				if (ltKey[0] == ItemCurrency.ToString() && kv.Value > 0)
				{
					ltLines.Add(ltKey[1] + "," + kv.Value);
				}
			}
			return ltLines;
		}
	}
}
