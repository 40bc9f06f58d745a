namespace WELVAVEX
{
	/// <summary>
	/// Chat message to the clan channel; msg is the base64 of the UTF-8 text.
	/// </summary>
	public class EFClanChannelMsg
	{
		public class Req : ReqBase
		{
			public long clanGid;
			public int iMsgType;
			public string msg;
		}
		public class Ack : AckBase
		{
		}
	}
}
