// Stands in for the game server: one player's friends, friend requests, friendship points and the
// clan waited on, and their wire forms (the FriendBase, Friend and Account.JoinClan shapes).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	// One side of a friendship: the points this player last got from and sent to the friend.
	public class FriendLink
	{
		public DateTime kRecvDate;
		public DateTime kSendDate;
		public int iRecvCnt;
	}

	public partial class Player
	{
		public DateTime kAccessTime = DateTime.Now;
		// Raised on every change to the lists below; the client asks for the whole list when its
		// copy is older.
		public int iFriendsVersion = 1;
		public Dictionary<long, FriendLink> dicFriends = new Dictionary<long, FriendLink>();
		// Requests this player sent and those sent to it, oldest first.
		public List<long> ltFriendRequests = new List<long>();
		public List<long> ltFriendReceives = new List<long>();
		// Today's counts: friends collected from and sent to, friends removed.
		public int iCpDayRecv;
		public int iCpDaySend;
		public int iDayDelNum;
		DateTime kCountDay = DateTime.Today;
		// The clan this player belongs to (lClanGid is its gid) or asked to join and waits on
		// (lClanGid stays 0).
		public Clan kClan;

		// The daily counts start again after midnight.
		public void NewDay()
		{
			if (kCountDay != DateTime.Today)
			{
				kCountDay = DateTime.Today;
				iCpDayRecv = 0;
				iCpDaySend = 0;
				iDayDelNum = 0;
			}
		}

		public JsonObject FriendBaseNode()
		{
			return new JsonObject
			{
				["uid"] = lUid,
				["nick"] = strNick,
				["level"] = iLevel,
				["accessTime"] = kAccessTime.ToString(Wire.TimeFormat),
				["delegatee"] = kDelegatee.DeepClone(),
			};
		}

		// Grade 9 while waiting on a clan, 0 with none.
		public JsonObject JoinClanNode()
		{
			if (kClan == null)
			{
				return new JsonObject { ["gid"] = 0, ["grade"] = 0, ["name"] = string.Empty, ["level"] = 0 };
			}
			int iGrade;
			if (!kClan.dicMembers.TryGetValue(lUid, out iGrade))
			{
				iGrade = Clan.Wait;
			}
			return new JsonObject { ["gid"] = kClan.lGid, ["grade"] = iGrade, ["name"] = kClan.strName, ["level"] = kClan.iLevel };
		}
	}
}
