namespace WELVAVEX
{
	/// <summary>
	/// Buys a first-served event good; bFlag 0 when sold out, count the number sold.
	/// </summary>
	public class EFEventShopBuy
	{
		public class Req : ReqBase
		{
			public long idx;
			public int num;
		}
		public class Ack : AckBase
		{
			public int bFlag;
			public int count;
			public EFShopBuyGoods.Ack buyAck = new EFShopBuyGoods.Ack();
		}
	}
}
