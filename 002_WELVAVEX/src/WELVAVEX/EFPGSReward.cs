namespace WELVAVEX
{
	/// <summary>
	/// Reward for a completed play-games quest, named by its id.
	/// </summary>
	public class EFPGSReward
	{
		public class Req : ReqBase
		{
			public string gid;
		}
		public class Ack : AckBase
		{
			public string gid;
			public GameReward rewards = new GameReward();
		}
	}
}
