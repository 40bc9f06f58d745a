using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Clan chat history up to msgId, newest first.
	/// </summary>
	public class EFClanMsgList
	{
		public class Req : ReqBase
		{
			public long clanGid;
			public long msgId;
		}
		public class Ack : AckBase
		{
			public List<Msg> messages = new List<Msg>();

			public class Msg
			{
				public long msgId;
				public long uid;
				public string nick;
				public int iMsgType;
				public string msg;
				public Account.Delegatee delegatee = new Account.Delegatee();
			}
		}
	}
}
