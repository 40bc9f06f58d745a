namespace WELVAVEX
{
	/// <summary>
	/// Asks whether a store product may be bought before the payment starts.
	/// </summary>
	public class EFIAPCheckGoods
	{
		public class Req : ReqBase
		{
			public string productId;
		}
		public class Ack : AckBase
		{
			public string productId;
		}
	}
}
