// Stands in for the game server: clans (guilds). Opening one costs FixC GUILD_OPEN_PRICE gold and
// makes the opener its master; a clan of join type 0 takes joiners at once, one of type 1 keeps
// them waiting (grade 9) until the master or an admin approves. The master names admins, hands
// the clan over to an admin and can leave only as its last member, which closes the clan. Limits
// are the FixC rows GUILD_MIN_NAME_LEN, GUILD_MAX_NAME_LEN, GUILD_MAX_MEMBER and GUILD_WAIT_MAX.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ClanHandlers
	{
		const int Gold = 1;
		const int RecommendCount = 10;

		public static void EFClanOpen(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			string strName = kCall.Str("name") ?? string.Empty;
			JsonObject kAsset;
			if (kPlayer.kClan != null)
			{
				kCall.Fail("__clan_already");
			}
			else if (strName.Length < SocialTables.FixC(kCall.kWorld, "GUILD_MIN_NAME_LEN") || strName.Length > SocialTables.FixC(kCall.kWorld, "GUILD_MAX_NAME_LEN"))
			{
				kCall.Fail("Guild_Letter_Count");
			}
			else if (kCall.kWorld.FindClanByName(strName) != null)
			{
				kCall.Fail("__clan_name_exist");
			}
			else if (!kPlayer.Change(Gold, -SocialTables.FixC(kCall.kWorld, "GUILD_OPEN_PRICE"), out kAsset))
			{
				kCall.Fail("Not_Enough_Capital");
			}
			else
			{
				Clan kClan = kCall.kWorld.NewClan(strName);
				kClan.strNotice = kCall.Str("intro") ?? string.Empty;
				kClan.iJoinType = kCall.Int("joinType");
				kClan.dicMembers.Add(kPlayer.lUid, Clan.Master);
				Enter(kPlayer, kClan);
				kCall.kAck["name"] = strName;
				kCall.kAck["clanGid"] = kClan.lGid;
				kCall.kAck["remain"] = kPlayer.GetCurrency(Gold);
			}
		}

		public static void EFClanInfoGet(Call kCall)
		{
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			if (kClan == null)
			{
				kCall.Fail("__clan_not_found");
				return;
			}
			kCall.kAck["clan"] = kClan.ClanNode(kCall.kWorld);
		}

		// grade: the asker's grade in that clan now, 9 while waiting on it, 0 when out of it.
		public static void EFClanSummaryGet(Call kCall)
		{
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			int iGrade = 0;
			if (kClan != null && kCall.kPlayer.kClan == kClan)
			{
				iGrade = (int)kCall.kPlayer.JoinClanNode()["grade"];
			}
			kCall.kAck["grade"] = iGrade;
			kCall.kAck["clan"] = kClan == null ? new JsonObject() : kClan.SummaryNode(kCall.kWorld);
		}

		public static void EFClanFind(Call kCall)
		{
			Clan kClan = kCall.kWorld.FindClanByName(kCall.Str("name"));
			if (kClan == null)
			{
				kCall.Fail("__clan_not_found");
				return;
			}
			kCall.kAck["clan"] = kClan.SummaryNode(kCall.kWorld);
		}

		// Clans other than the asker's, highest level first, then the oldest.
		public static void EFRecommendClanGet(Call kCall)
		{
			List<Clan> ltClans = new List<Clan>();
			foreach (Clan kClan in kCall.kWorld.dicClans.Values)
			{
				if (kClan != kCall.kPlayer.kClan)
				{
					ltClans.Add(kClan);
				}
			}
			ltClans.Sort((a, b) => a.iLevel != b.iLevel ? b.iLevel.CompareTo(a.iLevel) : a.lGid.CompareTo(b.lGid));
			JsonArray ltList = new JsonArray();
			for (int i = 0; i < ltClans.Count && i < RecommendCount; ++i)
			{
				ltList.Add(ltClans[i].SummaryNode(kCall.kWorld));
			}
			kCall.kAck["clans"] = ltList;
		}

		public static void EFClanJoin(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			if (kPlayer.kClan != null)
			{
				kCall.Fail("__clan_already");
			}
			else if (kClan == null)
			{
				kCall.Fail("__clan_not_found");
			}
			else if (kClan.dicMembers.Count >= SocialTables.FixC(kCall.kWorld, "GUILD_MAX_MEMBER"))
			{
				kCall.Fail("__clan_member_max");
			}
			else if (kClan.iJoinType != Clan.FreeJoin && kClan.ltWaits.Count >= SocialTables.FixC(kCall.kWorld, "GUILD_WAIT_MAX"))
			{
				kCall.Fail("__clan_wait_max");
			}
			else
			{
				if (kClan.iJoinType == Clan.FreeJoin)
				{
					kClan.dicMembers.Add(kPlayer.lUid, Clan.Normal);
					Enter(kPlayer, kClan);
				}
				else
				{
					kClan.ltWaits.Add(kPlayer.lUid);
					kPlayer.kClan = kClan;
				}
				kCall.kAck["clanGid"] = kClan.lGid;
				kCall.kAck["name"] = kClan.strName;
				kCall.kAck["grade"] = kClan.iJoinType == Clan.FreeJoin ? Clan.Normal : Clan.Wait;
			}
		}

		// flag 1 lets the applicant in as a normal member, 2 turns it away.
		public static void EFClanApprove(Call kCall)
		{
			Clan kClan = Managed(kCall);
			Player kTarget;
			int iFlag = kCall.Int("flag");
			if (kClan == null)
			{
				return;
			}
			if (!kClan.ltWaits.Contains(kCall.Long("target")) || !kCall.kWorld.dicPlayers.TryGetValue(kCall.Long("target"), out kTarget))
			{
				kCall.Fail("__clan_not_found");
				return;
			}
			if (iFlag == 1 && kClan.dicMembers.Count >= SocialTables.FixC(kCall.kWorld, "GUILD_MAX_MEMBER"))
			{
				kCall.Fail("__clan_member_max");
				return;
			}
			kClan.ltWaits.Remove(kTarget.lUid);
			if (iFlag == 1)
			{
				kClan.dicMembers.Add(kTarget.lUid, Clan.Normal);
				Enter(kTarget, kClan);
			}
			else
			{
				kTarget.kClan = null;
			}
			JsonObject kMember = kTarget.FriendBaseNode();
			kMember["grade"] = iFlag == 1 ? Clan.Normal : Clan.Wait;
			kMember["lastAccess"] = kMember["accessTime"].DeepClone();
			kCall.kAck["flag"] = iFlag;
			kCall.kAck["member"] = kMember;
		}

		// The master makes a normal member admin or an admin normal again; an admin can step down.
		public static void EFClanMemGradeSet(Call kCall)
		{
			Clan kClan = Managed(kCall);
			if (kClan == null)
			{
				return;
			}
			long lTarget = kCall.Long("target");
			int iGrade = kCall.Int("grade");
			int iTargetGrade;
			bool bMaster = kClan.dicMembers[kCall.kPlayer.lUid] == Clan.Master;
			bool bAllowed = kClan.dicMembers.TryGetValue(lTarget, out iTargetGrade) && iTargetGrade != Clan.Master
				&& (iGrade == Clan.Admin || iGrade == Clan.Normal)
				&& (bMaster || (lTarget == kCall.kPlayer.lUid && iGrade == Clan.Normal));
			if (!bAllowed)
			{
				kCall.Fail("__clan_authority");
				return;
			}
			kClan.dicMembers[lTarget] = iGrade;
			kCall.kAck["target"] = lTarget;
			kCall.kAck["grade"] = iGrade;
		}

		// Only normal members can be put out.
		public static void EFClanMemKickOut(Call kCall)
		{
			Clan kClan = Managed(kCall);
			if (kClan == null)
			{
				return;
			}
			long lTarget = kCall.Long("target");
			int iTargetGrade;
			if (!kClan.dicMembers.TryGetValue(lTarget, out iTargetGrade) || iTargetGrade != Clan.Normal)
			{
				kCall.Fail("__clan_authority");
				return;
			}
			Leave(kCall.kWorld.dicPlayers[lTarget], kClan);
			kCall.kAck["target"] = lTarget;
		}

		// The master hands the clan to an admin and becomes a normal member.
		public static void EFClanMstEntrust(Call kCall)
		{
			Clan kClan = Managed(kCall);
			if (kClan == null)
			{
				return;
			}
			long lTarget = kCall.Long("target");
			int iTargetGrade;
			if (kClan.dicMembers[kCall.kPlayer.lUid] != Clan.Master || !kClan.dicMembers.TryGetValue(lTarget, out iTargetGrade) || iTargetGrade != Clan.Admin)
			{
				kCall.Fail("__clan_authority");
				return;
			}
			kClan.dicMembers[lTarget] = Clan.Master;
			kClan.dicMembers[kCall.kPlayer.lUid] = Clan.Normal;
			kCall.kAck["target"] = lTarget;
			kCall.kAck["before"] = kCall.kPlayer.lUid;
		}

		public static void EFClanNoticeSet(Call kCall)
		{
			Clan kClan = Managed(kCall);
			if (kClan != null)
			{
				kClan.strNotice = kCall.Str("notice") ?? string.Empty;
			}
		}

		public static void EFClanSetJoinType(Call kCall)
		{
			Clan kClan = Managed(kCall);
			if (kClan != null)
			{
				kClan.iJoinType = kCall.Int("joinType");
				kCall.kAck["joinType"] = kClan.iJoinType;
			}
		}

		// Leaves the clan, or withdraws the application; the master leaves only as the last member.
		public static void EFClanOut(Call kCall)
		{
			Player kPlayer = kCall.kPlayer;
			Clan kClan = kPlayer.kClan;
			if (kClan == null || kClan.lGid != kCall.Long("clanGid"))
			{
				kCall.Fail("__clan_not_found");
			}
			else if (kClan.ltWaits.Remove(kPlayer.lUid))
			{
				kPlayer.kClan = null;
			}
			else if (kClan.dicMembers[kPlayer.lUid] == Clan.Master && kClan.dicMembers.Count > 1)
			{
				kCall.Fail("Clan_Master_Sec");
			}
			else
			{
				Leave(kPlayer, kClan);
				if (kClan.dicMembers.Count == 0)
				{
					foreach (long lUid in kClan.ltWaits)
					{
						kCall.kWorld.dicPlayers[lUid].kClan = null;
					}
					kCall.kWorld.dicClans.Remove(kClan.lGid);
				}
			}
		}

		static void Enter(Player kPlayer, Clan kClan)
		{
			kPlayer.kClan = kClan;
			kPlayer.lClanGid = kClan.lGid;
		}

		static void Leave(Player kPlayer, Clan kClan)
		{
			kClan.dicMembers.Remove(kPlayer.lUid);
			kPlayer.kClan = null;
			kPlayer.lClanGid = 0;
		}

		// The asker's clan when it is the one named and the asker is its master or an admin.
		static Clan Managed(Call kCall)
		{
			Clan kClan = kCall.kWorld.GetClan(kCall.Long("clanGid"));
			int iGrade;
			if (kClan == null || kCall.kPlayer.kClan != kClan || !kClan.dicMembers.TryGetValue(kCall.kPlayer.lUid, out iGrade) || iGrade > Clan.Admin)
			{
				kCall.Fail("__clan_authority");
				return null;
			}
			return kClan;
		}
	}
}
