namespace WELVAVEX
{
	/// <summary>
	/// flag 1 marks a developer account.
	/// </summary>
	public class EFDevUserCheck
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public int flag;
		}
	}
}
