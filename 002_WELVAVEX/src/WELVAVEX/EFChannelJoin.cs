namespace WELVAVEX
{
	/// <summary>
	/// Joins a chat channel (channelType 1 normal, 2 clan; idx the channel or the clan gid). A
	/// reason other than 0 is a failed join.
	/// </summary>
	public class EFChannelJoin
	{
		public class Req : ReqBase
		{
			public int channelType;
			public string idx;
		}
		public class Ack : AckBase
		{
			public int channelType;
			public string idx;
			public int reason;
		}
	}
}
