using System;
using System.Collections.Generic;
using WELVAVEX;

/// <summary>
/// Dungeon progress: stages, towers, the immortal temple, weekly and hero dungeons, the clan
/// dungeon, friend bosses, PvP and the jewel trees.
/// </summary>
public partial class NetDataManager
{
	/// <summary>
	/// A weekly dungeon: entries used and bought, and the stars of each stage.
	/// </summary>
	public class WeeklyDungeon
	{
		public int iJoinCount;
		public int iAddCount;
		public int iBoughtCount;
		public DateTime kResetDate;
		public Dictionary<long, int> dicStars = new Dictionary<long, int>();
	}

	/// <summary>
	/// PvP standing: points, rewards waiting and the season's end.
	/// </summary>
	public class PvP
	{
		public int points;
		public int rewards;
		public int ranking;
		public DateTime endDate;
	}

	#region Stages

	public Dictionary<long, Dungeon> GetDungeon()
	{
		return netData.dicDungeon;
	}

	public Dungeon GetStageByDungeonID(long lDungeonID)
	{
		Dungeon kDungeon;
		return netData.dicDungeon.TryGetValue(lDungeonID, out kDungeon) ? kDungeon : null;
	}

	/// <summary>
	/// A stage's clear record, null while never cleared.
	/// </summary>
	public Dungeon.Stage GetStageByDungeonID(long lDungeonID, int iStageOrder)
	{
		Dungeon kDungeon = GetStageByDungeonID(lDungeonID);
		return kDungeon != null && iStageOrder >= 1 && iStageOrder <= kDungeon.stages.Count ? kDungeon.stages[iStageOrder - 1] : null;
	}

	public void SetStageByDungeon(Dungeon kDungeon)
	{
		netData.dicDungeon[kDungeon.dgIdx] = kDungeon;
	}

	/// <summary>
	/// Whether the stage was cleared, by the record its kind of dungeon keeps.
	/// </summary>
	public bool IsClearStage(RowDataContainer.StageInfo.DataSegment kStage)
	{
		if (kStage == null)
		{
			return false;
		}
		RowDataContainer.DungeonInfo.DataSegment kDungeon = TableManager.GetDungeonInfoByDungeonID(kStage.DungeonID);
		int iType = kDungeon == null ? 0 : kDungeon.Type;
		if (iType == DUNGEON_TYPE.HEROES_TOWER)
		{
			Tower.Stage kTowerStage = GetTowerStageByStageID(kStage.DungeonID, kStage.StageID);
			return (kTowerStage != null && kTowerStage.stars > 0) || GetTowerByDungeonID(kStage.DungeonID).clearIdx >= kStage.StageID;
		}
		if (iType == DUNGEON_TYPE.WEEKLY_DUNGEON)
		{
			return GetWeeklyStageStarCount(kStage.DungeonID, kStage.StageID) > 0;
		}
		Dungeon.Stage kRecord = GetStageByDungeonID(kStage.DungeonID, kStage.StageOrder);
		return kRecord != null && kRecord.stars > 0;
	}

	public bool IsFirstClearStage(long lStageID)
	{
		return IsClearStage(TableManager.GetStageInfoByStageID(lStageID));
	}

	#endregion

	#region Towers

	public Dictionary<long, Tower> GetAccTowerDic()
	{
		return netData.dicTower;
	}

	/// <summary>
	/// A tower's record; an empty one while nothing was cleared.
	/// </summary>
	public Tower GetTowerByDungeonID(long lDungeonID)
	{
		Tower kTower;
		if (!netData.dicTower.TryGetValue(lDungeonID, out kTower))
		{
			kTower = new Tower();
			kTower.dgIdx = lDungeonID;
		}
		return kTower;
	}

	public Tower.Stage GetTowerStageByStageID(long lDungeonID, long lStageID)
	{
		Tower.Stage kStage;
		return GetTowerByDungeonID(lDungeonID).stages.TryGetValue(lStageID, out kStage) ? kStage : null;
	}

	// A tower stage's record, made when missing.
	Tower.Stage GetOrAddTowerStage(long lDungeonID, long lStageID)
	{
		Tower kTower = GetTowerByDungeonID(lDungeonID);
		netData.dicTower[lDungeonID] = kTower;
		Tower.Stage kStage;
		if (!kTower.stages.TryGetValue(lStageID, out kStage))
		{
			kStage = new Tower.Stage();
			kTower.stages[lStageID] = kStage;
		}
		return kStage;
	}

	/// <summary>
	/// Entries left today: the stage's entry count less those used.
	/// </summary>
	public int GetTowerRemainJoinCount(long lDungeonID, long lStageID)
	{
		RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(lStageID);
		Tower.Stage kRecord = GetTowerStageByStageID(lDungeonID, lStageID);
		int iTotal = kStage == null ? 0 : kStage.Count;
		return Math.Max(0, iTotal - (kRecord == null ? 0 : kRecord.count));
	}

	/// <summary>
	/// Re-entries the VIP grade still lets the player buy today.
	/// </summary>
	public int GetTowerAddedRemainJoinCount(long lDungeonID, long lStageID)
	{
		Tower.Stage kRecord = GetTowerStageByStageID(lDungeonID, lStageID);
		RowDataContainer.VIP.DataSegment kVip = GetMyVipData();
		return Math.Max(0, (kVip == null ? 0 : kVip.TOH_Re_Enter) - (kRecord == null ? 0 : kRecord.charge));
	}

	/// <summary>
	/// Today's towers, after the daily reset.
	/// </summary>
	public void SetTodayTower(Dictionary<long, Tower> dicTower)
	{
		if (dicTower == null)
		{
			return;
		}
		foreach (KeyValuePair<long, Tower> kv in dicTower)
		{
			netData.dicTower[kv.Key] = kv.Value;
		}
	}

	public void SetClearTowerData()
	{
		netData.dicTower.Clear();
	}

	public void SetTodayTowerCharge(long lDungeonID, long lStageID, int iCharge)
	{
		GetOrAddTowerStage(lDungeonID, lStageID).charge = iCharge;
	}

	public void SetTodayTowerCount(long lDungeonID, long lStageID, int iCount)
	{
		GetOrAddTowerStage(lDungeonID, lStageID).count = iCount;
	}

	/// <summary>
	/// A tower game's end (or skip): the tower's cleared stage, and the entries, re-entries and
	/// best stars of the stage played.
	/// </summary>
	public void SetTowerByClearIdx_Count_Charge(long lDungeonID, long lClearIdx, int iCount, int iCharge, int iStars)
	{
		long lStageID = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
		Tower.Stage kStage = GetOrAddTowerStage(lDungeonID, lStageID);
		Tower kTower = netData.dicTower[lDungeonID];
		kTower.clearIdx = Math.Max(kTower.clearIdx, lClearIdx);
		kStage.count = iCount;
		kStage.charge = iCharge;
		kStage.stars = Math.Max(kStage.stars, iStars);
	}

	#endregion

	#region Immortal temple (by attribute, the stage order)

	public Account.Immortal GetImmortalInfo(int iAttribute)
	{
		Account.Immortal kImmortal;
		return netData.dicImmortal.TryGetValue(iAttribute, out kImmortal) ? kImmortal : null;
	}

	public void SetImmortalInfo(Account.Immortal kImmortal)
	{
		if (kImmortal != null)
		{
			netData.dicImmortal[kImmortal.attribute] = kImmortal;
		}
	}

	public void SetImmortalData(Account.Immortal kImmortal)
	{
		SetImmortalInfo(kImmortal);
	}

	public void SetImmortalJoinDate(int iAttribute, DateTime kJoinDate)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		if (kImmortal == null)
		{
			kImmortal = new Account.Immortal();
			kImmortal.attribute = iAttribute;
			netData.dicImmortal[iAttribute] = kImmortal;
		}
		kImmortal.joinDate = kJoinDate;
		kImmortal.state = Define.Act.State.PLAYING;
	}

	// Entered since the last daily reset.
	bool IsImmortalJoinedToday(Account.Immortal kImmortal)
	{
		return kImmortal != null && kImmortal.joinDate >= netData.kResetDate;
	}

	/// <summary>
	/// A run entered today that can be resumed.
	/// </summary>
	public bool IsImmortalStateING(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		return IsImmortalJoinedToday(kImmortal) && (kImmortal.state == Define.Act.State.PLAYING || kImmortal.state == Define.Act.State.WAIT_TIMEOUT);
	}

	/// <summary>
	/// Runs the VIP grade still allows today across the temples.
	/// </summary>
	public int GetImmortalEnterAbleCount()
	{
		RowDataContainer.VIP.DataSegment kVip = GetMyVipData();
		int iJoined = 0;
		foreach (Account.Immortal kImmortal in netData.dicImmortal.Values)
		{
			if (IsImmortalJoinedToday(kImmortal))
			{
				iJoined++;
			}
		}
		return Math.Max(0, (kVip == null ? 0 : kVip.Immortal_Count) - iJoined);
	}

	/// <summary>
	/// A temple open today and not entered today, while runs are left, or today's run under way (the
	/// map offers to resume it).
	/// </summary>
	public bool IsJoinAbleImmortal(int iAttribute)
	{
		return IsImmortalStateING(iAttribute) || (TableManager.IsDayOfWeekImmortal(iAttribute, GetWeekID()) && !IsImmortalJoinedToday(GetImmortalInfo(iAttribute)) && GetImmortalEnterAbleCount() > 0);
	}

	/// <summary>
	/// A bought retry is waiting to be played.
	/// </summary>
	public bool IsReJoinAbleImmortal(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		return IsImmortalJoinedToday(kImmortal) && kImmortal.state == Define.Act.State.RETRY;
	}

	/// <summary>
	/// Today's run ended and the VIP grade still allows buying a retry.
	/// </summary>
	public bool IsReJoinBuyAbleImmortal(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		return IsImmortalJoinedToday(kImmortal) && kImmortal.state == Define.Act.State.END && GetImmortalReEnterLeftValue(iAttribute) > 0;
	}

	public int GetImmortalReEnterLeftValue(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		RowDataContainer.VIP.DataSegment kVip = GetMyVipData();
		return Math.Max(0, (kVip == null ? 0 : kVip.Immortal_ReEnter) - (kImmortal == null ? 0 : kImmortal.retry));
	}

	public int GetImmortalMaxLevel(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		return kImmortal == null ? 0 : kImmortal.maxLvl;
	}

	public int GetImmortalLapTime(int iAttribute)
	{
		Account.Immortal kImmortal = GetImmortalInfo(iAttribute);
		return kImmortal == null ? 0 : kImmortal.lapTime;
	}

	#endregion

	#region Weekly dungeons

	WeeklyDungeon GetWeeklyDungeon(long lDungeonID)
	{
		WeeklyDungeon kWeekly;
		if (!netData.dicWeeklyDungeon.TryGetValue(lDungeonID, out kWeekly))
		{
			kWeekly = new WeeklyDungeon();
			netData.dicWeeklyDungeon[lDungeonID] = kWeekly;
		}
		return kWeekly;
	}

	/// <summary>
	/// A new reset date starts the dungeon's week afresh.
	/// </summary>
	public void SetWeeklyDungeonResetDate(long lDungeonID, DateTime kResetDate)
	{
		WeeklyDungeon kWeekly = GetWeeklyDungeon(lDungeonID);
		if (kWeekly.kResetDate != kResetDate)
		{
			kWeekly.iBoughtCount = 0;
		}
		kWeekly.kResetDate = kResetDate;
	}

	public int GetWeeklyDungeonJoinCount(long lDungeonID)
	{
		return GetWeeklyDungeon(lDungeonID).iJoinCount;
	}

	public void SetWeeklyDungeonJoinCount(long lDungeonID, int iJoinCount)
	{
		GetWeeklyDungeon(lDungeonID).iJoinCount = iJoinCount;
	}

	/// <summary>
	/// Bought entries not yet used; more of them than before is a purchase.
	/// </summary>
	public int GetWeeklyDungeonAddCount(long lDungeonID)
	{
		return GetWeeklyDungeon(lDungeonID).iAddCount;
	}

	public void SetWeeklyDungeonAddCount(long lDungeonID, int iAddCount)
	{
		WeeklyDungeon kWeekly = GetWeeklyDungeon(lDungeonID);
		if (iAddCount > kWeekly.iAddCount)
		{
			kWeekly.iBoughtCount += iAddCount - kWeekly.iAddCount;
		}
		kWeekly.iAddCount = iAddCount;
	}

	/// <summary>
	/// Entries left: the dungeon's entry count less those used, plus bought ones.
	/// </summary>
	public int GetWeeklyTotalEnterLeftCount(long lDungeonID)
	{
		RowDataContainer.StageInfo.DataSegment[] arrStage = TableManager.GetStageInfoByDungeonID(lDungeonID);
		int iTotal = arrStage == null || arrStage.Length == 0 ? 0 : arrStage[0].Count;
		WeeklyDungeon kWeekly = GetWeeklyDungeon(lDungeonID);
		return Math.Max(0, iTotal - kWeekly.iJoinCount) + kWeekly.iAddCount;
	}

	/// <summary>
	/// Entries the VIP grade still lets the player buy.
	/// </summary>
	public int GetWeeklyReEnterBuyAbleCount(long lDungeonID)
	{
		RowDataContainer.VIP.DataSegment kVip = GetMyVipData();
		return Math.Max(0, (kVip == null ? 0 : kVip.Ancient_ReEnter) - GetWeeklyDungeon(lDungeonID).iBoughtCount);
	}

	public int GetWeeklyRejoinAbleCount(long lDungeonID)
	{
		return GetWeeklyReEnterBuyAbleCount(lDungeonID);
	}

	public int GetWeeklyStageStarCount(long lDungeonID, long lStageID)
	{
		int iStars;
		return GetWeeklyDungeon(lDungeonID).dicStars.TryGetValue(lStageID, out iStars) ? iStars : 0;
	}

	public void SetWeeklyStageStarCount(long lDungeonID, long lStageID, int iStars)
	{
		GetWeeklyDungeon(lDungeonID).dicStars[lStageID] = iStars;
	}

	#endregion

	#region Hero dungeon

	public void SetSTDungeon(Account.STDungeon kSTDungeon)
	{
		if (kSTDungeon != null)
		{
			netData.kAccount.stDungeons = kSTDungeon;
		}
	}

	/// <summary>
	/// Entries left today.
	/// </summary>
	public int GetSTDungeonCount()
	{
		return netData.kAccount.stDungeons.count;
	}

	/// <summary>
	/// A stage's record; no stars while never cleared.
	/// </summary>
	public Dungeon.Stage GetSTDungeonStage(long lStageID)
	{
		Dungeon.Stage kStage;
		return netData.kAccount.stDungeons.stages.TryGetValue(lStageID.ToString(), out kStage) ? kStage : new Dungeon.Stage();
	}

	public void SetSTDungeonStars(long lStageID, int iStars)
	{
		Dungeon.Stage kStage;
		if (!netData.kAccount.stDungeons.stages.TryGetValue(lStageID.ToString(), out kStage))
		{
			kStage = new Dungeon.Stage();
			netData.kAccount.stDungeons.stages[lStageID.ToString()] = kStage;
		}
		kStage.stars = iStars;
	}

	#endregion

	#region Clan dungeon

	public EFClanDungeonList.Ack GetClanStage()
	{
		return netData.kClanStage;
	}

	public void SetClanStage(EFClanDungeonList.Ack kAck)
	{
		netData.kClanStage = kAck;
	}

	public void SetClanStageByStage(EFClanDungeonList.Ack.Stage kStage)
	{
		GetOrAddClanStage().stages[kStage.idx] = kStage;
	}

	EFClanDungeonList.Ack GetOrAddClanStage()
	{
		if (netData.kClanStage == null)
		{
			netData.kClanStage = new EFClanDungeonList.Ack();
			netData.kClanStage._list = new List<string>();
		}
		return netData.kClanStage;
	}

	/// <summary>
	/// The player's entries into a clan dungeon stage.
	/// </summary>
	public void SetJoinClanJoinNum(long lStageID, int iJoinNum)
	{
		EFClanDungeonList.Ack.Stage kStage;
		if (!GetOrAddClanStage().stages.TryGetValue(lStageID, out kStage))
		{
			kStage = new EFClanDungeonList.Ack.Stage();
			kStage.idx = lStageID;
			netData.kClanStage.stages[lStageID] = kStage;
		}
		kStage.joinNum = iJoinNum;
	}

	/// <summary>
	/// Entries left into a clan dungeon stage: the stage's count while not opened, the clan's
	/// entry count less those used once it is.
	/// </summary>
	public int GetJoinClanStageCount(long lStageID)
	{
		EFClanDungeonList.Ack.Stage kStage;
		if (netData.kClanStage == null || !netData.kClanStage.stages.TryGetValue(lStageID, out kStage))
		{
			RowDataContainer.StageInfo.DataSegment kInfo = TableManager.GetStageInfoByStageID(lStageID);
			return kInfo == null ? 0 : kInfo.Count;
		}
		return (int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - kStage.joinNum;
	}

	#endregion

	#region Friend bosses

	public void SetSelectedFriendDungeonData(EFFriendBossList.Boss kBoss)
	{
		netData.kSelectedFriendDungeon = kBoss;
	}

	public EFFriendBossList.Boss GetSelectedFriendDungeonData()
	{
		return netData.kSelectedFriendDungeon;
	}

	/// <summary>
	/// Seconds until the selected boss leaves.
	/// </summary>
	public double GetRemainSecondsFromSelectedDungeonData()
	{
		EFFriendBossList.Boss kBoss = netData.kSelectedFriendDungeon;
		return kBoss == null ? 0d : (kBoss.ttl - GetServerTime()).TotalSeconds;
	}

	/// <summary>
	/// How often the player has fought the selected boss.
	/// </summary>
	public int GetJoinCountFromSelectedFriendDungeonData()
	{
		EFFriendBossList.Boss kBoss = netData.kSelectedFriendDungeon;
		EFFriendBossList.Join kJoin;
		if (kBoss == null || kBoss.joins == null || !kBoss.joins.TryGetValue(GetAccountUID().ToString(), out kJoin))
		{
			return 0;
		}
		return kJoin.num;
	}

	#endregion

	#region PvP

	public PvP GetPvP()
	{
		return netData.kPvP;
	}

	public PvP GetMultiPvP()
	{
		return netData.kMultiPvP;
	}

	public void SetPVPRewards(int iRewards)
	{
		netData.kPvP.rewards = iRewards;
	}

	public void SetMultiPVPRewards(int iRewards)
	{
		netData.kMultiPvP.rewards = iRewards;
	}

	public int GetMyPVPRanking()
	{
		return netData.kPvP.ranking;
	}

	public void SetMyPVPRanking(int iRanking)
	{
		netData.kPvP.ranking = iRanking;
	}

	public int GetMyMultiPVPRanking()
	{
		return netData.kMultiPvP.ranking;
	}

	public void SetMyMultiPVPRanking(int iRanking)
	{
		netData.kMultiPvP.ranking = iRanking;
	}

	/// <summary>
	/// The PvP defence team.
	/// </summary>
	public Account.Team GetPVPTeamInfo()
	{
		return netData.kPVPTeam;
	}

	public void SetPVPTeamInfo(GameStart.Req.Team kTeam)
	{
		netData.kPVPTeam = ToAccountTeam(kTeam);
	}

	// A team as sent in a request, as the account keeps teams.
	Account.Team ToAccountTeam(GameStart.Req.Team kTeam)
	{
		Account.Team kAccountTeam = new Account.Team();
		foreach (GameStart.Req.Team.Character kSlot in kTeam.slots)
		{
			Character kCharacter = GetCharacter(kSlot.charGrp);
			Account.Team.Character kMember = new Account.Team.Character();
			kMember.charGrp = kSlot.charGrp;
			kMember.grade = kSlot.grade;
			kMember.costume = kSlot.costume;
			kMember.level = kCharacter == null ? 0 : kCharacter.level;
			kMember.itemAdvance = kCharacter == null ? 0 : kCharacter.itemAdvance;
			kAccountTeam.slots.Add(kMember);
		}
		return kAccountTeam;
	}

	/// <summary>
	/// The three team PvP defence teams, keyed "1" to "3".
	/// </summary>
	public Dictionary<string, Account.Team> GetMultiPVPTeamInfo()
	{
		return netData.dicMultiPVPTeam;
	}

	public void SetMultiPVPTeamInfo(int iTeam, GameStart.Req.Team kTeam, int iTeamStrength)
	{
		netData.dicMultiPVPTeam[iTeam.ToString()] = ToAccountTeam(kTeam);
		netData.dicMultiPvPDefenceTeam[iTeam] = kTeam.slots.ConvertAll(x => x.charGrp);
	}

	/// <summary>
	/// The defence teams as character groups by team.
	/// </summary>
	public void SetMultiPVPTeamInfo(Dictionary<int, List<int>> dicTeam)
	{
		netData.dicMultiPvPDefenceTeam = dicTeam;
		netData.dicMultiPVPTeam.Clear();
		foreach (KeyValuePair<string, GameStart.Req.Team> kv in GetMultiPVPTeamInfoByGameStartReq())
		{
			netData.dicMultiPVPTeam[kv.Key] = ToAccountTeam(kv.Value);
		}
	}

	public Dictionary<int, List<int>> GetMultiPvPDefenceTeamDic()
	{
		return netData.dicMultiPvPDefenceTeam;
	}

	public Dictionary<int, List<int>> GetMultiPvPAttackTeamDic()
	{
		return netData.dicMultiPvPAttackTeam;
	}

	/// <summary>
	/// The defence teams as the team request sends them, each character with its checked stats.
	/// </summary>
	public Dictionary<string, GameStart.Req.Team> GetMultiPVPTeamInfoByGameStartReq()
	{
		Dictionary<string, GameStart.Req.Team> dicTeam = new Dictionary<string, GameStart.Req.Team>();
		foreach (KeyValuePair<int, List<int>> kv in netData.dicMultiPvPDefenceTeam)
		{
			GameStart.Req.Team kTeam = new GameStart.Req.Team();
			foreach (int iCharGrp in kv.Value)
			{
				Character kCharacter = GetCharacter(iCharGrp);
				if (kCharacter == null)
				{
					continue;
				}
				LDCharacterProperty kProperty = new LDCharacterProperty(kCharacter.charGrp, kCharacter.grade, kCharacter.costume.id);
				GameStart.Req.Team.Character kSlot = new GameStart.Req.Team.Character();
				kSlot.charGrp = kProperty.Evolution_Group_Index;
				kSlot.grade = kProperty.Evolution_Grade;
				kSlot.costume = kCharacter.costume;
				kSlot.stats.AddRange(Util.GetCharacterVerifyStat(kCharacter, kProperty, CharacterGenerator.GenerateStatInfo(kProperty, kCharacter)));
				kTeam.slots.Add(kSlot);
			}
			dicTeam[kv.Key.ToString()] = kTeam;
		}
		return dicTeam;
	}

	/// <summary>
	/// The team (1 to 3) a character is in, 0 for none.
	/// </summary>
	public int GetMultiPVPAttackTeamIndex(int iCharGrp)
	{
		return FindTeamIndex(netData.dicMultiPvPAttackTeam, iCharGrp);
	}

	public int GetMultiPVPDeffenceTeamIndex(int iCharGrp)
	{
		return FindTeamIndex(netData.dicMultiPvPDefenceTeam, iCharGrp);
	}

	static int FindTeamIndex(Dictionary<int, List<int>> dicTeam, int iCharGrp)
	{
		foreach (KeyValuePair<int, List<int>> kv in dicTeam)
		{
			if (kv.Value.Contains(iCharGrp))
			{
				return kv.Key;
			}
		}
		return 0;
	}

	#endregion

	#region Jewel trees

	/// <summary>
	/// A jewel tree of the account; one never opened reads as locked.
	/// </summary>
	public JewelTree GetJewelTreeInfo(int iIndex)
	{
		JewelTree kTree;
		if (!netData.kAccount.jewelTrees.TryGetValue(iIndex.ToString(), out kTree))
		{
			kTree = new JewelTree();
			kTree.idx = iIndex;
		}
		return kTree;
	}

	public void SetJewelTreeInfo(JewelTree kTree)
	{
		netData.kAccount.jewelTrees[kTree.idx.ToString()] = kTree;
	}

	public bool IsEnableJewelTree(int iIndex)
	{
		return GetJewelTreeInfo(iIndex).enable != 0;
	}

	/// <summary>
	/// Jewels grown and waiting.
	/// </summary>
	public int GetJewelTreeObtainCount(int iIndex)
	{
		return GetJewelTreeInfo(iIndex).count;
	}

	public bool IsObtainAbleJewelTree(int iIndex)
	{
		return IsEnableJewelTree(iIndex) && GetJewelTreeObtainCount(iIndex) > 0;
	}

	/// <summary>
	/// A locked tree the player may buy: not a clan tree, and the level and VIP grade reached.
	/// </summary>
	public bool IsBuyAbleJewelTree(int iIndex)
	{
		RowDataContainer.JewelTree.DataSegment kData = TableManager.GetJewelTreeByIndex(iIndex);
		return kData != null && !IsEnableJewelTree(iIndex) && kData.OpenNeedGuild != 1
			&& kData.OpenNeedLevel <= GetAccLevel() && kData.OpenNeedVIPGrade <= GetVIP().grade;
	}

	/// <summary>
	/// Seconds until the next jewel grows (the tree's date).
	/// </summary>
	public float GetJewelTreeObtainLeftSecond(int iIndex)
	{
		return Math.Max(0f, (float)(GetJewelTreeInfo(iIndex).date - GetServerTime()).TotalSeconds);
	}

	/// <summary>
	/// Seconds until the tree has something to harvest; 0 once it has.
	/// </summary>
	public int GetJewelTreeMaxObtainLeftSecond(int iIndex)
	{
		return GetJewelTreeObtainCount(iIndex) > 0 ? 0 : (int)GetJewelTreeObtainLeftSecond(iIndex);
	}

	public float GetJewelTreeMileage()
	{
		return netData.iJewelTreeMileage;
	}

	public void SetJewelTreeMileage(int iMileage)
	{
		netData.iJewelTreeMileage = iMileage;
	}

	public bool IsGainJewelTreeMileage()
	{
		return netData.iJewelTreeMileage >= TableManager.GetFixCByParameter("JEWEL_TREE_MILEAGE_MAX").Value;
	}

	#endregion
}
