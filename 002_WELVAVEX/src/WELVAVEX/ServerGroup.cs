using System;
using System.Collections.Generic;
using WELVAVEX;


namespace WELVAVEX
{
	/// <summary>
	/// Server groups keyed by the group index as a string, with per-language text tables.
	/// </summary>
	public class ServerGroup {
		public Dictionary<string, ServerList> group = new Dictionary<string, ServerList>();	/// Map<Long, ServerList>
		public Dictionary<string, Dictionary<string, string>> language = new Dictionary<string, Dictionary<string, string>>();	/// Map<String, Map<String, String>>

		public class ServerList {
			
			public List<Item> items = new List<Item>();	/// Servers Item

			/// <summary>
			/// One server entry; idx is the server key.
			/// </summary>
			public class Item {
				public long /* int64 */ idx;	/// Serverkey
				public int /* int32 */ num;	/// Number
				public string /* String */ name;	/// Name
				public int /* int32 */ label;	/// Label
			}
		}
	}
}
