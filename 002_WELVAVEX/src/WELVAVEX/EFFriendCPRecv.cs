using System;

namespace WELVAVEX
{
	/// <summary>
	/// Receives the friendship points one friend sent.
	/// </summary>
	public class EFFriendCPRecv
	{
		public class Req : ReqBase
		{
			public long uid;
		}
		public class Ack : AckBase
		{
			public long uid;
			public Asset asset = new Asset();
			public DateTime recvDate;
			public int cpDayRecv;
		}
	}
}
