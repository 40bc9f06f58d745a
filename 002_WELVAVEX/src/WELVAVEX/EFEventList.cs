using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// The player's progress in each running event; details are keyed by seqNo, then by
	/// condition num.
	/// </summary>
	public class EFEventList
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public List<Item> iList = new List<Item>();
		}
		public class Item
		{
			public long idx;
			public int seqNo;
			public int state;
			public DateTime firstDate;
			public Dictionary<string, Dictionary<string, Detail>> details = new Dictionary<string, Dictionary<string, Detail>>();
		}
		public class Detail
		{
			public int value;
			public int state;
		}
	}
}
