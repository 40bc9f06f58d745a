using System;
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Lookup tables keyed by index strings.
	/// </summary>
	public class LookUpTable {
		public Dictionary<string, DropSoulStone> dropSoulStone = new Dictionary<string, DropSoulStone>();	/// Map<Long, DropSoulStone>
		public Dictionary<string, Goods> shops = new Dictionary<string, Goods>();	/// Map<Long, Goods>

		public class DropSoulStone {
			public List<Item> items = new List<Item>();	/// List<Item>

			public class Item {
				public int /* int32 */ loc;	/// Location
				public long /* int64 */ idx;	/// Index
			}
		}

		/// <summary>
		/// Goods index lists for a shop.
		/// </summary>
		public class Goods {
			public List<long> /* int64 */ basicGoods = new List<long>();	/// List<Long>
			public List<long> /* int64 */ specialGoods = new List<long>();	/// List<Long>
			public List<long> /* int64 */ items = new List<long>();	/// List<long>
		}

	}
}
