namespace WELVAVEX
{
	/// <summary>
	/// Web-socket login; the reply of the same name marks the socket logged in.
	/// </summary>
	public class EFUserSocketLogin
	{
		public class Req : ReqBase
		{
			public string deviceId;
		}
		public class Ack : AckBase
		{
		}
	}
}
