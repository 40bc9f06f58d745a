namespace WELVAVEX
{
	/// <summary>
	/// Gets from the game server the key that a guest-book write carries.
	/// </summary>
	public class EFGuestBookGetKey
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public string authKey;
		}
	}
}
