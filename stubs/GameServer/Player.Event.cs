// Stands in for the game server: a player's part in the events of the event file (days checked
// in, conditions whose rewards were taken, goods bought) and the coupons used.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class EventProgress
	{
		public DateTime kFirstDate = DateTime.Today;
		// Attendance: days checked in and the last one.
		public int iDays;
		public DateTime kLastCheckIn;
		// "seqNo:num" of the conditions whose rewards were taken, and goods bought per condition.
		public HashSet<string> setTaken = new HashSet<string>();
		public Dictionary<string, int> dicBought = new Dictionary<string, int>();
		public bool bLastRewardTaken;
	}

	public partial class Player
	{
		public Dictionary<long, EventProgress> dicEvents = new Dictionary<long, EventProgress>();
		public HashSet<string> setCouponsUsed = new HashSet<string>();

		public EventProgress EventOf(long lIdx)
		{
			EventProgress kProgress;
			if (!dicEvents.TryGetValue(lIdx, out kProgress))
			{
				kProgress = new EventProgress();
				dicEvents.Add(lIdx, kProgress);
			}
			return kProgress;
		}
	}
}
