namespace WELVAVEX
{
	public class EFUseCoupon
	{
		public class Req : ReqBase
		{
			public string code;
		}
		public class Ack : AckBase
		{
			public long idx;
			public GameReward rewards = new GameReward();
		}
	}
}
