namespace WELVAVEX
{
	/// <summary>
	/// Removes a friend or refuses a request; dayDelNum is today's removals.
	/// </summary>
	public class EFFriendDel
	{
		public class Req : ReqBase
		{
			public long uid;
		}
		public class Ack : AckBase
		{
			public long uid;
			public int dayDelNum;
		}
	}
}
