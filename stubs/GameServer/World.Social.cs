// Stands in for the game server: the clans (guilds) all players share, with their members and
// waiting applicants, and their wire forms (the ClanSummary, Clan, ClanMember and ClanWaitMem shapes).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Clan
	{
		// Member grades of Clan.eMemGrade; Wait is an applicant's.
		public const int Master = 1;
		public const int Admin = 2;
		public const int Normal = 3;
		public const int Wait = 9;
		// Join types: 0 anyone joins at once, 1 the master or an admin approves.
		public const int FreeJoin = 0;

		public long lGid;
		public string strName;
		public string strNotice;
		public int iJoinType;
		public int iLevel = 1;
		public long lExp;
		public long lPoints;
		// Grade by member uid, in joining order.
		public Dictionary<long, int> dicMembers = new Dictionary<long, int>();
		public List<long> ltWaits = new List<long>();

		public long MasterUid()
		{
			foreach (KeyValuePair<long, int> kv in dicMembers)
			{
				if (kv.Value == Master)
				{
					return kv.Key;
				}
			}
			return 0;
		}

		public JsonObject SummaryNode(World kWorld)
		{
			JsonObject dicMemberNodes = new JsonObject();
			foreach (KeyValuePair<long, int> kv in dicMembers)
			{
				Player kMember = kWorld.dicPlayers[kv.Key];
				dicMemberNodes[kv.Key.ToString()] = new JsonObject
				{
					["uid"] = kMember.lUid,
					["nick"] = kMember.strNick,
					["level"] = kMember.iLevel,
					["grade"] = kv.Value,
					["lastAccess"] = kMember.kAccessTime.ToString(Wire.TimeFormat),
					["delegatee"] = kMember.kDelegatee.DeepClone(),
				};
			}
			return new JsonObject
			{
				["gid"] = lGid,
				["name"] = strName,
				["level"] = iLevel,
				["exp"] = lExp,
				["points"] = lPoints,
				["master"] = kWorld.dicPlayers[MasterUid()].strNick,
				["joinType"] = iJoinType,
				["joinNum"] = dicMembers.Count,
				["notice"] = strNotice,
				["members"] = dicMemberNodes,
			};
		}

		public JsonObject ClanNode(World kWorld)
		{
			JsonObject kNode = SummaryNode(kWorld);
			JsonObject dicWaitNodes = new JsonObject();
			foreach (long lUid in ltWaits)
			{
				Player kWaiting = kWorld.dicPlayers[lUid];
				dicWaitNodes[lUid.ToString()] = new JsonObject
				{
					["uid"] = lUid,
					["nick"] = kWaiting.strNick,
					["level"] = kWaiting.iLevel,
					["delegatee"] = kWaiting.kDelegatee.DeepClone(),
				};
			}
			kNode["waitList"] = dicWaitNodes;
			return kNode;
		}
	}

	public static class SocialTables
	{
		// The FixC value of a parameter (Table_General/FixC), 0 when it has no row.
		public static long FixC(World kWorld, string strParameter)
		{
			Dictionary<string, string> dicRow = kWorld.kTables.Find("Table_General", "FixC", "Parameter", strParameter);
			return dicRow == null ? 0 : long.Parse(dicRow["Value"]);
		}
	}

	public partial class World
	{
		public Dictionary<long, Clan> dicClans = new Dictionary<long, Clan>();
		long lLastClanGid;

		public Clan GetClan(long lGid)
		{
			Clan kClan;
			dicClans.TryGetValue(lGid, out kClan);
			return kClan;
		}

		public Clan FindClanByName(string strName)
		{
			foreach (Clan kClan in dicClans.Values)
			{
				if (kClan.strName == strName)
				{
					return kClan;
				}
			}
			return null;
		}

		public Clan NewClan(string strName)
		{
			Clan kClan = new Clan();
			kClan.lGid = ++lLastClanGid;
			kClan.strName = strName;
			dicClans.Add(kClan.lGid, kClan);
			return kClan;
		}
	}
}
