using System;

namespace WELVAVEX
{
	/// <summary>
	/// A player in a friend request or recommendation.
	/// </summary>
	public class FriendBase
	{
		public long uid;
		public string nick;
		public int level;
		public DateTime accessTime;
		public Account.Delegatee delegatee = new Account.Delegatee();
	}

	/// <summary>
	/// A friend and the friendship points exchanged: when points were last received and sent,
	/// and how many wait to be received.
	/// </summary>
	public class Friend : FriendBase
	{
		public DateTime recvDate;
		public DateTime sendDate;
		public int recvCnt;
	}
}
