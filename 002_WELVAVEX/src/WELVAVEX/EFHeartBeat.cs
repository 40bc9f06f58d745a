using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Web-socket heartbeat: sends the item version held, gets the current versions and the
	/// broadcast notices (gains, evolutions, summons of other players) since the last beat.
	/// </summary>
	public class EFHeartBeat
	{
		public class Req : ReqBase
		{
			public long itemVersion;
		}
		public class Ack : AckBase
		{
			public long eventVersion;
			public long itemVersion;
			public List<Notify> notifys = new List<Notify>();
		}
		/// <summary>
		/// type: ChatManager.ItemBroadcastType, placeType: ChatManager.ItemBroadcastPlaceType.
		/// </summary>
		public class Notify
		{
			public long uid;
			public string nick;
			public int currency;
			public int type;
			public int placeType;
			public int placeValue;
			public int idx;
			public int grade;
			public Account.Delegatee delegatee = new Account.Delegatee();
		}
	}
}
