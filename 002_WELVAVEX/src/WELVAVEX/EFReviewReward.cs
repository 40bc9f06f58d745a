namespace WELVAVEX
{
	/// <summary>
	/// Reward for reviewing the game in the store.
	/// </summary>
	public class EFReviewReward
	{
		public class Req : ReqBase
		{
		}
		public class Ack : AckBase
		{
			public GameReward rewards = new GameReward();
		}
	}
}
