using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// How many of each first-served event good are sold so far, keyed by condition num.
	/// </summary>
	public class EFEventLimit
	{
		public class Req : ReqBase
		{
			public long idx;
		}
		public class Ack : AckBase
		{
			public Dictionary<string, int> counts = new Dictionary<string, int>();
		}
	}
}
