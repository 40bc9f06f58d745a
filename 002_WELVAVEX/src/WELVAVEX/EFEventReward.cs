namespace WELVAVEX
{
	/// <summary>
	/// Takes the reward of one event condition; the reply has the event's new progress.
	/// </summary>
	public class EFEventReward
	{
		public class Req : ReqBase
		{
			public long idx;
			public int seqNo;
			public int num;
		}
		public class Ack : AckBase
		{
			public EFEventList.Item item = new EFEventList.Item();
			public GameReward rewards = new GameReward();
		}
	}
}
