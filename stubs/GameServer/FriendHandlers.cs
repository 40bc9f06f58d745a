// Stands in for the game server: friends. A request waits in the sender's request list and the
// receiver's receive list until accepted or deleted; friends send each other friendship points
// (currency 3) once a day, which the receiver collects. Limits are the FixC rows of
// Table_General: FRIENDS_COUNT_MAX, FRIENDS_REQUEST_COUNT_MAX, FRIENDS_CONSENT_COUNT_MAX,
// FRIENDS_CANCEL_COUNT_MAX (removals a day), SEND_COMMUNITY_POINT_DEFAULT and MAX_ACCOUNT_CP.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FriendHandlers
	{
		const int FriendPoint = 3;
		const int RecommendCount = 10;

		// Sent at every log-in.
		public static void EFFriendsList(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			kPlayer.kAccessTime = DateTime.Now;
			kPlayer.NewDay();
			JsonObject dicFriends = new JsonObject();
			foreach (KeyValuePair<long, FriendLink> kv in kPlayer.dicFriends)
			{
				JsonObject kFriend = kCall.kWorld.dicPlayers[kv.Key].FriendBaseNode();
				kFriend["recvDate"] = kv.Value.kRecvDate.ToString(Wire.TimeFormat);
				kFriend["sendDate"] = kv.Value.kSendDate.ToString(Wire.TimeFormat);
				kFriend["recvCnt"] = kv.Value.iRecvCnt;
				dicFriends[kv.Key.ToString()] = kFriend;
			}
			kCall.kAck["version"] = kPlayer.iFriendsVersion;
			kCall.kAck["friends"] = dicFriends;
			kCall.kAck["request"] = BaseNodes(kCall.kWorld, kPlayer.ltFriendRequests);
			kCall.kAck["receive"] = BaseNodes(kCall.kWorld, kPlayer.ltFriendReceives);
			kCall.kAck["cpDayRecv"] = kPlayer.iCpDayRecv;
			kCall.kAck["cpDaySend"] = kPlayer.iCpDaySend;
			kCall.kAck["dayDelNum"] = kPlayer.iDayDelNum;
		}

		// request 1: the client's list is older than the player's and must be fetched again.
		public static void EFFriendTData(Call kCall)
		{
			kCall.kAck["request"] = kCall.Int("version") == kCall.kPlayer.iFriendsVersion ? 0 : 1;
		}

		// Named players other than the asker and those already linked to it, nearest level first.
		public static void EFGetRecommendFriend(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			int iLevel = kCall.Int("level");
			List<Player> ltFound = new List<Player>();
			foreach (Player kOther in kCall.kWorld.dicPlayers.Values)
			{
				if (kOther != kPlayer && kOther.strNick.Length > 0 && !Linked(kPlayer, kOther.lUid))
				{
					ltFound.Add(kOther);
				}
			}
			ltFound.Sort((a, b) => Math.Abs(a.iLevel - iLevel).CompareTo(Math.Abs(b.iLevel - iLevel)));
			JsonArray ltList = new JsonArray();
			for (int i = 0; i < ltFound.Count && i < RecommendCount; ++i)
			{
				JsonObject kData = ltFound[i].FriendBaseNode();
				Clan kClan = ltFound[i].lClanGid == 0 ? null : ltFound[i].kClan;
				kData["clan"] = new JsonObject { ["gid"] = kClan == null ? 0 : kClan.lGid, ["name"] = kClan == null ? string.Empty : kClan.strName, ["emblemIdx"] = 0 };
				ltList.Add(kData);
			}
			kCall.kAck["iList"] = ltList;
		}

		// Asking a player who already asked this one makes them friends.
		public static void EFFriendAdd(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Player kOther;
			if (!kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("uid"), out kOther) || kOther == kPlayer)
			{
				kCall.Fail("__friend_not_found");
			}
			else if (kPlayer.ltFriendReceives.Contains(kOther.lUid))
			{
				Befriend(kCall, kPlayer, kOther);
			}
			else if (Linked(kPlayer, kOther.lUid))
			{
				kCall.Fail("__friend_already");
			}
			else if (kPlayer.dicFriends.Count >= SocialTables.FixC(kCall.kWorld, "FRIENDS_COUNT_MAX"))
			{
				kCall.Fail("__friend_count_max");
			}
			else if (kPlayer.ltFriendRequests.Count >= SocialTables.FixC(kCall.kWorld, "FRIENDS_REQUEST_COUNT_MAX") || kOther.ltFriendReceives.Count >= SocialTables.FixC(kCall.kWorld, "FRIENDS_CONSENT_COUNT_MAX"))
			{
				kCall.Fail("__friend_request_max");
			}
			else
			{
				kPlayer.ltFriendRequests.Add(kOther.lUid);
				kOther.ltFriendReceives.Add(kPlayer.lUid);
				Changed(kPlayer, kOther);
			}
		}

		public static void EFFriendAccept(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Player kOther;
			if (!kPlayer.ltFriendReceives.Contains(kCall.Long("uid")) || !kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("uid"), out kOther))
			{
				kCall.Fail("__friend_not_found");
				return;
			}
			Befriend(kCall, kPlayer, kOther);
		}

		// Removes a friend (counted against the day's removals), or refuses or withdraws a request.
		public static void EFFriendDel(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			long lUid = kCall.Long("uid");
			Player kOther;
			if (!Linked(kPlayer, lUid) || !kCall.kWorld.dicPlayers.TryGetValue(lUid, out kOther))
			{
				kCall.Fail("__friend_not_found");
				return;
			}
			kPlayer.NewDay();
			if (kPlayer.dicFriends.ContainsKey(lUid))
			{
				if (kPlayer.iDayDelNum >= SocialTables.FixC(kCall.kWorld, "FRIENDS_CANCEL_COUNT_MAX"))
				{
					kCall.Fail("__friend_del_max");
					return;
				}
				++kPlayer.iDayDelNum;
			}
			Unlink(kPlayer, kOther);
			Changed(kPlayer, kOther);
			kCall.kAck["uid"] = lUid;
			kCall.kAck["dayDelNum"] = kPlayer.iDayDelNum;
		}

		public static void EFFriendCPSend(Call kCall)
		{
			long lUid = kCall.Long("uid");
			if (!CanSend(kCall.kPlayer, lUid))
			{
				kCall.Fail("__friend_cp_sent");
				return;
			}
			kCall.kAck["uid"] = lUid;
			kCall.kAck["sendDate"] = Send(kCall, lUid);
			kCall.kAck["cpDaySend"] = kCall.kPlayer.iCpDaySend;
		}

		public static void EFFriendCPAllSend(Call kCall)
		{
			JsonArray ltSuccess = new JsonArray();
			string strSendDate = NextReset().ToString(Wire.TimeFormat);
			foreach (long lUid in new List<long>(kCall.kPlayer.dicFriends.Keys))
			{
				if (CanSend(kCall.kPlayer, lUid))
				{
					strSendDate = Send(kCall, lUid);
					ltSuccess.Add(lUid);
				}
			}
			kCall.kAck["success"] = ltSuccess;
			kCall.kAck["sendDate"] = strSendDate;
			kCall.kAck["cpDaySend"] = kCall.kPlayer.iCpDaySend;
		}

		public static void EFFriendCPRecv(Call kCall)
		{
			long lUid = kCall.Long("uid");
			FriendLink kLink;
			if (!kCall.kPlayer.dicFriends.TryGetValue(lUid, out kLink) || kLink.iRecvCnt == 0)
			{
				kCall.Fail("__friend_not_found");
				return;
			}
			Receive(kCall, new List<long> { lUid });
			kCall.kAck["uid"] = lUid;
		}

		public static void EFFriendCPAllRecv(Call kCall)
		{
			List<long> ltFrom = new List<long>();
			foreach (KeyValuePair<long, FriendLink> kv in kCall.kPlayer.dicFriends)
			{
				if (kv.Value.iRecvCnt > 0)
				{
					ltFrom.Add(kv.Key);
				}
			}
			JsonArray ltSuccess = new JsonArray();
			if (Receive(kCall, ltFrom))
			{
				foreach (long lUid in ltFrom)
				{
					ltSuccess.Add(lUid);
				}
			}
			kCall.kAck["success"] = ltSuccess;
		}

		static JsonObject BaseNodes(World kWorld, List<long> ltUids)
		{
			JsonObject dicNodes = new JsonObject();
			foreach (long lUid in ltUids)
			{
				dicNodes[lUid.ToString()] = kWorld.dicPlayers[lUid].FriendBaseNode();
			}
			return dicNodes;
		}

		static bool Linked(Player kPlayer, long lUid)
		{
			return kPlayer.dicFriends.ContainsKey(lUid) || kPlayer.ltFriendRequests.Contains(lUid) || kPlayer.ltFriendReceives.Contains(lUid);
		}

		static void Unlink(Player kPlayer, Player kOther)
		{
			kPlayer.dicFriends.Remove(kOther.lUid);
			kOther.dicFriends.Remove(kPlayer.lUid);
			kPlayer.ltFriendRequests.Remove(kOther.lUid);
			kPlayer.ltFriendReceives.Remove(kOther.lUid);
			kOther.ltFriendRequests.Remove(kPlayer.lUid);
			kOther.ltFriendReceives.Remove(kPlayer.lUid);
		}

		static void Changed(Player kPlayer, Player kOther)
		{
			++kPlayer.iFriendsVersion;
			++kOther.iFriendsVersion;
		}

		static void Befriend(Call kCall, Player kPlayer, Player kOther)
		{
			long lMax = SocialTables.FixC(kCall.kWorld, "FRIENDS_COUNT_MAX");
			if (kPlayer.dicFriends.Count >= lMax || kOther.dicFriends.Count >= lMax)
			{
				kCall.Fail("__friend_count_max");
				return;
			}
			Unlink(kPlayer, kOther);
			kPlayer.dicFriends[kOther.lUid] = new FriendLink { kRecvDate = DateTime.Now };
			kOther.dicFriends[kPlayer.lUid] = new FriendLink { kRecvDate = DateTime.Now };
			Changed(kPlayer, kOther);
		}

		// Points go out once a day: a send is open again at the next daily reset (midnight).
		static DateTime NextReset()
		{
			return DateTime.Today.AddDays(1);
		}

		static bool CanSend(Player kPlayer, long lUid)
		{
			FriendLink kLink;
			return kPlayer.dicFriends.TryGetValue(lUid, out kLink) && kLink.kSendDate <= DateTime.Now;
		}

		static string Send(Call kCall, long lUid)
		{
			Player kOther = kCall.kWorld.dicPlayers[lUid];
			kCall.kPlayer.NewDay();
			kCall.kPlayer.dicFriends[lUid].kSendDate = NextReset();
			++kCall.kPlayer.iCpDaySend;
			kOther.dicFriends[kCall.kPlayer.lUid].iRecvCnt += (int)SocialTables.FixC(kCall.kWorld, "SEND_COMMUNITY_POINT_DEFAULT");
			++kOther.iFriendsVersion;
			return NextReset().ToString(Wire.TimeFormat);
		}

		// Collects what the friends sent, refused (__friend_max_cp) past MAX_ACCOUNT_CP.
		static bool Receive(Call kCall, List<long> ltFrom)
		{
			Player kPlayer = kCall.kPlayer;
			kPlayer.NewDay();
			int iPoints = 0;
			foreach (long lUid in ltFrom)
			{
				iPoints += kPlayer.dicFriends[lUid].iRecvCnt;
			}
			if (kPlayer.GetCurrency(FriendPoint) + iPoints > SocialTables.FixC(kCall.kWorld, "MAX_ACCOUNT_CP"))
			{
				kCall.Fail("__friend_max_cp");
				return false;
			}
			JsonObject kAsset;
			kPlayer.Change(FriendPoint, iPoints, out kAsset);
			foreach (long lUid in ltFrom)
			{
				kPlayer.dicFriends[lUid].iRecvCnt = 0;
				kPlayer.dicFriends[lUid].kRecvDate = DateTime.Now;
			}
			kPlayer.iCpDayRecv += ltFrom.Count;
			kCall.kAck["asset"] = kAsset;
			kCall.kAck["recvDate"] = Wire.Now();
			kCall.kAck["cpDayRecv"] = kPlayer.iCpDayRecv;
			return true;
		}
	}
}
