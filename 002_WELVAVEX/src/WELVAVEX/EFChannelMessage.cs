namespace WELVAVEX
{
	/// <summary>
	/// Chat message to a channel; msg is the base64 of the UTF-8 text.
	/// </summary>
	public class EFChannelMessage
	{
		public class Req : ReqBase
		{
			public int channelType;
			public int iMsgType;
			public string msg;
		}
		public class Ack : AckBase
		{
		}
	}
}
