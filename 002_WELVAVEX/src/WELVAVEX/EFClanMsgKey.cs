namespace WELVAVEX
{
	/// <summary>
	/// Latest message id of the clan chat; 0 when there is no history.
	/// </summary>
	public class EFClanMsgKey
	{
		public class Req : ReqBase
		{
			public long clanGid;
		}
		public class Ack : AckBase
		{
			public long msgId;
		}
	}
}
