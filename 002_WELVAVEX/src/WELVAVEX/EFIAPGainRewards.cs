using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Hands in a payment receipt. goodsId 0 is a promotion; recvGift 1 means the goods went to
	/// the mailbox.
	/// </summary>
	public class EFIAPGainRewards
	{
		public class Req : ReqBase
		{
			public string receipt;
		}
		public class Ack : AckBase
		{
			public int goodsId;
			public int recvGift;
			public Basic basic = new Basic();
			public GameReward benefit = new GameReward();
			public VIP.Item vip = new VIP.Item();
			public Account.Limit.Count limit;
		}
		/// <summary>
		/// The goods bought, with the daily rewards (periods) that come with them.
		/// </summary>
		public class Basic : GameReward
		{
			public List<int> periods = new List<int>();
		}
	}
}
