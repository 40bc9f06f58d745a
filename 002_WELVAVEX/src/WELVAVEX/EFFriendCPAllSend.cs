using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Sends friendship points to every friend who can get them; success lists their uids.
	/// </summary>
	public class EFFriendCPAllSend
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public List<long> success = new List<long>();
			public DateTime sendDate;
			public int cpDaySend;
		}
	}
}
