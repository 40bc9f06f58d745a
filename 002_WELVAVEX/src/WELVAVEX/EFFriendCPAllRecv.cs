using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Receives the friendship points of every friend who sent some; success lists their uids.
	/// </summary>
	public class EFFriendCPAllRecv
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public List<long> success = new List<long>();
			public Asset asset = new Asset();
			public DateTime recvDate;
			public int cpDayRecv;
		}
	}
}
