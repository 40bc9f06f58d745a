namespace WELVAVEX
{
	/// <summary>
	/// Checks the friend list version; request 1 asks the client to fetch the whole list again.
	/// </summary>
	public class EFFriendTData
	{
		public class Req : ReqBase
		{
			public int version;
		}
		public class Ack : AckBase
		{
			public int request;
		}
	}
}
