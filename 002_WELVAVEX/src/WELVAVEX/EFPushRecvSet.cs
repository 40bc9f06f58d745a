using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Turns push notices on or off (action) and names the kinds not wanted.
	/// </summary>
	public class EFPushRecvSet
	{
		public class Req : ReqBase
		{
			public int action;
			public List<int> ignores = new List<int>();
		}
		public class Ack : AckBase
		{
			public int action;
			public List<int> ignores = new List<int>();
		}
	}
}
