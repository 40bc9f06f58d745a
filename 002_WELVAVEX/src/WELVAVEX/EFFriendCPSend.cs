using System;

namespace WELVAVEX
{
	/// <summary>
	/// Sends friendship points to one friend.
	/// </summary>
	public class EFFriendCPSend
	{
		public class Req : ReqBase
		{
			public long uid;
		}
		public class Ack : AckBase
		{
			public long uid;
			public DateTime sendDate;
			public int cpDaySend;
		}
	}
}
