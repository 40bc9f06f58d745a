using System;
using System.Collections.Generic;
using System.Linq;
using WELVAVEX;

/// <summary>
/// The account: level and exp, nickname, portrait, quests, tutorial, VIP, clan and friends.
/// </summary>
public partial class NetDataManager
{
	#region Account

	/// <summary>
	/// The account as EFAccountData sends it; its VIP item's limits (what is left today) go to the
	/// category limits, its currencies to the currency store, its jewel and spirit inventories and
	/// their sizes to theirs, its arena standings, temple runs, stage stars and weekly dungeons to
	/// theirs, the sanctum ticket's last refill to the refilling currencies.
	/// </summary>
	public void SetAccount(Account kAccount)
	{
		netData.kAccount = kAccount;
		SetVipItem(kAccount.vip);
		SetAssetInfoList(kAccount.assets);
		SetTimeGenAsset(CURRENCY.SANCTUM_RESET_TICKET, kAccount.sanctumTicket);
		netData.dicJewel = kAccount.jewels.ToDictionary(x => x.gid);
		netData.dicSpirit = kAccount.spirits.ToDictionary(x => x.gid);
		SetAccLimitJewel(kAccount.jewelSize);
		SetAccLimitSpiritSize(kAccount.spiritSize);
		netData.arrLastTeamCharGroup = kAccount.team.slots.ConvertAll(x => x.charGrp).ToArray();
		SetResetDate(kAccount.resetDate);
		SetWeekID(kAccount.weekIdx);
		foreach (string strTower in kAccount.towers)
		{
			Tower kTower = new Tower(strTower);
			netData.dicTower[kTower.dgIdx] = kTower;
		}
		netData.kPvP = kAccount.pvp;
		netData.kMultiPvP = kAccount.multiPvp;
		kAccount.immortals.ForEach(SetImmortalInfo);
		kAccount.dungeons.ForEach(SetStageByDungeon);
		foreach (Account.WeeklyDungeon kWeekly in kAccount.weeklyDungeons)
		{
			SetWeeklyDungeonResetDate(kWeekly.dgIdx, kAccount.resetDate);
			SetWeeklyDungeonJoinCount(kWeekly.dgIdx, kWeekly.joinCount);
			SetWeeklyDungeonAddCount(kWeekly.dgIdx, kWeekly.addCount);
			GetWeeklyDungeon(kWeekly.dgIdx).iBoughtCount = kWeekly.boughtCount;
			foreach (KeyValuePair<string, Dungeon.Stage> kv in kWeekly.stages)
			{
				SetWeeklyStageStarCount(kWeekly.dgIdx, long.Parse(kv.Key), kv.Value.stars);
			}
		}
	}

	public Account GetAccount()
	{
		return netData.kAccount;
	}

	public long GetAccountUID()
	{
		return netData.kAccount == null ? 0L : netData.kAccount.uid;
	}

	public string GetNickName()
	{
		return netData.kAccount.nick;
	}

	public void SetNickName(string strNick)
	{
		netData.kAccount.nick = strNick;
	}

	public int GetAccLevel()
	{
		return netData.kAccount.level;
	}

	public void SetAccLevel(int iLevel)
	{
		netData.kAccount.level = iLevel;
	}

	/// <summary>
	/// The account's exp, counted from the start of the game.
	/// </summary>
	public void SetAccTotalExp(int iExp)
	{
		netData.kAccount.exp = iExp;
	}

	public Account.Delegatee GetDelegatee()
	{
		return netData.kAccount.delegatee;
	}

	public void SetDelegatee(Account.Delegatee kDelegatee)
	{
		netData.kAccount.delegatee = kDelegatee;
	}

	/// <summary>
	/// How far the account has come through its level, in percent; 100 and over means the next
	/// level is reached (the server then confirms the level up).
	/// </summary>
	public float GetAccExpPercent()
	{
		return GetAccExpPercent(netData.kAccount.level, netData.kAccount.exp);
	}

	public float GetAccExpPercent(int iLevel, long lExp)
	{
		float fNeed = GetAccExpSpan(iLevel);
		return fNeed <= 0f ? 100f : (lExp - GetAccLevelStartExp(iLevel)) * 100f / fNeed;
	}

	/// <summary>
	/// Exp gained within the current level.
	/// </summary>
	public float GetAccCurrentExp()
	{
		return netData.kAccount.exp - GetAccLevelStartExp(netData.kAccount.level);
	}

	/// <summary>
	/// Exp the current level takes from its start to the next level.
	/// </summary>
	public float GetAccNextMaxExp()
	{
		return GetAccExpSpan(netData.kAccount.level);
	}

	// Account_Level AccEXP is the total exp at which a level is reached.
	long GetAccLevelStartExp(int iLevel)
	{
		RowDataContainer.Account_Level.DataSegment kLevel = TableManager.GetAccountLevelByLevel(iLevel);
		return kLevel == null ? 0L : kLevel.AccEXP;
	}

	long GetAccExpSpan(int iLevel)
	{
		RowDataContainer.Account_Level.DataSegment kNext = TableManager.GetAccountLevelByLevel(iLevel + 1);
		return kNext == null ? 0L : kNext.AccEXP - GetAccLevelStartExp(iLevel);
	}

	public int GetAccLimitReview()
	{
		return netData.iLimitReview;
	}

	public void SetAccLimitReview(int iValue)
	{
		netData.iLimitReview = iValue;
	}

	#endregion

	#region Team

	/// <summary>
	/// The team the player last went into battle with, as the account keeps it.
	/// </summary>
	public Account.Team GetAccLastTeamInfo()
	{
		return netData.kAccount.team;
	}

	public int[] GetAccLastTeamCharGroupArray()
	{
		return netData.arrLastTeamCharGroup;
	}

	public void SetAccLastTeamCharGroupArray(Account.Team.Character[] arrTeam)
	{
		netData.kAccount.team.slots = new List<Account.Team.Character>(arrTeam);
		netData.arrLastTeamCharGroup = Array.ConvertAll(arrTeam, x => x.charGrp);
	}

	#endregion

	#region Quests, tutorial, achievements

	public Account.Quest GetQuest()
	{
		return netData.kAccount.quest;
	}

	public void SetQuest(Account.Quest kQuest)
	{
		netData.kAccount.quest = kQuest;
		EventListener.TriggerEvent("RefreshQuestList");
	}

	/// <summary>
	/// Progress of the current quest.
	/// </summary>
	public void SetQuestValue1(int iValue)
	{
		netData.kAccount.quest.value1 = iValue;
		EventListener.TriggerEvent("RefreshQuestList");
	}

	public int GetLastQuestIndex()
	{
		return netData.kAccount.lastQuestIdx;
	}

	public void SetLastQuestIndex(int iIndex)
	{
		netData.kAccount.lastQuestIdx = iIndex;
	}

	public Account.Guide GetGuide()
	{
		return netData.kAccount.guide;
	}

	public void SetGuide(Account.Guide kGuide)
	{
		netData.kAccount.guide = kGuide;
	}

	public void SetGuideStep(int iStep)
	{
		netData.kAccount.guide.step = iStep;
	}

	/// <summary>
	/// Progress of an achievement, null while the server has sent none.
	/// </summary>
	public Achievement GetAchievement(long lIndex)
	{
		Achievement kAchievement;
		return netData.dicAchievement.TryGetValue((int)lIndex, out kAchievement) ? kAchievement : null;
	}

	public void SetAchievement(Achievement kAchievement)
	{
		netData.dicAchievement[kAchievement.idx] = kAchievement;
	}

	public DailyQuest GetDailyQuest(long lIndex)
	{
		DailyQuest kQuest;
		return netData.dicDailyQuest.TryGetValue((int)lIndex, out kQuest) ? kQuest : null;
	}

	/// <summary>
	/// Today's daily quests; the list replaces the previous day's.
	/// </summary>
	public void SetDailyQuestList(DailyQuest[] arrQuest)
	{
		netData.dicDailyQuest.Clear();
		foreach (DailyQuest kQuest in arrQuest)
		{
			netData.dicDailyQuest[kQuest.idx] = kQuest;
		}
	}

	public void SetRewardedDailyQuest(int iIndex)
	{
		DailyQuest kQuest = GetDailyQuest(iIndex);
		if (kQuest != null)
		{
			kQuest.state = (int)QUEST_STATE_DEFINE.QUEST_RECEIVED;
		}
	}

	#endregion

	#region VIP

	public VIP.Item GetVIP()
	{
		return netData.kAccount.vip;
	}

	public void SetVIP(int iGrade, int iPoints)
	{
		netData.kAccount.vip.grade = iGrade;
		netData.kAccount.vip.points = iPoints;
	}

	public void SetVipItem(VIP.Item kVip)
	{
		if (kVip != null)
		{
			netData.kAccount.vip = kVip;
			foreach (KeyValuePair<string, Account.Limit.Count> kv in kVip.limits ?? new Dictionary<string, Account.Limit.Count>())
			{
				netData.dicCategoryLimit[int.Parse(kv.Key)] = kv.Value;
			}
			EventListener.TriggerEvent("UpdateVipInfo");
		}
	}

	/// <summary>
	/// The VIP table row of the player's grade.
	/// </summary>
	public RowDataContainer.VIP.DataSegment GetMyVipData()
	{
		return TableManager.GetVIPByGrade(netData.kAccount.vip.grade);
	}

	/// <summary>
	/// VIP points still missing for a grade.
	/// </summary>
	public int GetVipNeedPoint(int iGrade)
	{
		RowDataContainer.VIP.DataSegment kVip = TableManager.GetVIPByGrade(iGrade);
		return kVip == null ? 0 : Math.Max(0, kVip.Acc_Exp - netData.kAccount.vip.points);
	}

	#endregion

	#region Clan

	public Account.JoinClan GetJoinClan()
	{
		return netData.kAccount.joinClan;
	}

	public void SetJoinClan(Account.JoinClan kJoinClan)
	{
		netData.kAccount.joinClan = kJoinClan ?? new Account.JoinClan();
	}

	/// <summary>
	/// After leaving the clan: no joined clan and no clan data.
	/// </summary>
	public void ResetJoinClan()
	{
		netData.kAccount.joinClan = new Account.JoinClan();
		netData.kClan = null;
		netData.kClanStage = null;
	}

	public bool IsJoinClan()
	{
		return netData.kAccount.joinClan != null && netData.kAccount.joinClan.gid != 0;
	}

	public Clan GetClan()
	{
		return netData.kClan;
	}

	public void SetClan(Clan kClan)
	{
		netData.kClan = kClan;
	}

	public ClanMember GetClanMember(long lUid)
	{
		ClanMember kMember = null;
		if (netData.kClan != null)
		{
			netData.kClan.members.TryGetValue(lUid.ToString(), out kMember);
		}
		return kMember;
	}

	#endregion

	#region Friends

	public void SetFriendsList(EFFriendsList.Ack kFriends)
	{
		netData.friendsList = kFriends;
	}

	public EFFriendsList.Ack GetFriendsList()
	{
		return netData.friendsList;
	}

	/// <summary>
	/// The server found the kept friend list current (it asks for a new list otherwise); the reply
	/// carries nothing to change.
	/// </summary>
	public void UpdateFriendTData(EFFriendTData.Ack kAck)
	{
	}

	#endregion
}
