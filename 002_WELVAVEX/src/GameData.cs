/*
 * Plain data holders with no behavior of their own, used to carry game-session state. GameData
 * keeps a selected dungeon row and stage row for each game mode, plus the chosen characters and
 * skills, timers, per-actor damage and heal totals, mode-specific request and ack objects, and
 * replay state. The small classes above it bundle a dungeon/stage pair, a stage's attribute flags,
 * and monster health and buffs for the clan, friend and immortal modes. All collection fields
 * start out empty rather than null, so callers can add entries without a null check; reference
 * fields with no initializer stay null until assigned.
 */
using System.Collections.Generic;
using WELVAVEX;
using UnityEngine;

/// <summary>
/// Pairs a dungeon row segment with a stage row segment so both travel as one object; both fields
/// are null until set.
/// </summary>
public class LastDungeonData
{
    public RowDataContainer.DungeonInfo.DataSegment DungeonData;
    public RowDataContainer.StageInfo.DataSegment StageData;
}

public class StageAttributeInfo
{
    /// <summary>
    /// When multiAttribute is false, the two attribute ints below are left with nothing in this
    /// class that ties them together.
    /// </summary>
    public bool multiAttribute;
    public int tankerAttribute;
    public int dealerAttribute;
}


public class ClanMonsterData
{
    public long monIdx;
    public long monGid;
    public long health;
    /// <summary>
    /// Buff values are keyed by string name and hold a double each; the dictionary starts empty,
    /// never null.
    /// </summary>
    public Dictionary<string, double> buffs = new Dictionary<string, double>();
}

public class ImmortalMonsterData
{
    public Dictionary<string, double> buffs = new Dictionary<string, double>();
}

public class FriendMonsterData
{
    public long monIdx;
    public long monGid;
    public long health;
    public Dictionary<string, double> buffs = new Dictionary<string, double>();
}



public class GameData
{
    /// <summary>
    /// Each game mode below has its own dungeon/stage pair, so selecting one mode leaves the other
    /// modes' selections untouched; each pair is null until assigned.
    /// </summary>
    public RowDataContainer.DungeonInfo.DataSegment SelectDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectTowerDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectTowerStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectGuildDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectGuildStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectImmortalDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectImmortalStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectPVPDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectPVPStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectMultiPVPDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectMultiPVPStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectFriendBossDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectFriendBossStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectHeroesBattleDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectHeroesBattleStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectWeeklyDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectWeeklyStageData;
    public RowDataContainer.DungeonInfo.DataSegment SelectSpiritSanctumDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectSpiritSanctumStageData;
    public int SelectTowerAttribute;
    /// <summary>
    /// Created up front so reads of its DungeonData and StageData fields do not fail on a null
    /// holder, though both fields start null.
    /// </summary>
    public LastDungeonData LastSelectDungeonData = new LastDungeonData();

    public List<int> SelectCharacterGroupList = new List<int>();

    public Dictionary<int, List<long>>
        SelectCharacterActiveSkillGroupList = new Dictionary<int, List<long>>();

    public Dictionary<int, List<long>>
        SelectCharacterPassiveSkillGroupList = new Dictionary<int, List<long>>();

    /// <summary>
    /// Unlike the active and passive maps, which hold a list per key, this map keeps a single
    /// normal-skill id per key.
    /// </summary>
    public Dictionary<int, long> SelectCharacterNormalSkillGroupList = new Dictionary<int, long>();

    public WELVAVEX.GameRandom kUsableRandom;

    public long GameKey;
    public bool bPause;
    public float PlayTime;
    public float TotalPlayTime;
    public float PauseTime;
    /// <summary>
    /// The three allied totals are keyed by a long id and each holds a running long sum; the Enemy*
    /// maps below keep the same totals for the opposing side.
    /// </summary>
    public Dictionary<long, long> TotalAttackDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> TotalTakeDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> TotalHealDic = new Dictionary<long, long>();

    public Dictionary<long, long> EnemyTotalAttackDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> EnemyTotalTakeDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> EnemyTotalHealDic = new Dictionary<long, long>();

    public EFImmortalLinkStart.Ack.Link ImmortalLink;
    public int ImmortalLinkClearBuff;
    public int ImmortalAttributeIndex;
    public int ImmortalIndex;
    public EFSanctumList.Ack spiritSanctumListAck;
    public EFFriendBossList.Ack friendBossListAck;

    public MakeDataClass materialData;
    public int dungeonMode;
    public int ContinuePalyCount;
    public Dictionary<long, int> MonsterInfoDic = new Dictionary<long, int>();
    public ClanMonsterData clanMonsterData = new ClanMonsterData();
    public FriendMonsterData friendMonsterData = new FriendMonsterData();
    public List<EFImmortalGameStart.Ack.Character> ImmortalCharInfos = new List<EFImmortalGameStart.Ack.Character>();

    public EFClanDungeonEnd.Req clanDungeonEndInfo = new EFClanDungeonEnd.Req();
    public List<GameEnd.Req.Death> DeathInfolist = new List<GameEnd.Req.Death>();
    public EFClanDungeonDetail.Ack clanDungeonDetailInfo = new EFClanDungeonDetail.Ack();
    public EFFriendBossEnd.Req friendBossEndInfo = new EFFriendBossEnd.Req();

    public Opponent PVPVersusData;
    public Dictionary<string, int> UseLinkSkillList = new Dictionary<string, int>();

    public RowDataContainer.StageItem.DataSegment firstRewardStageItemData;
    public int AutoPlayCount;
    /// <summary>
    /// Starts as Style_None until a replay style is chosen.
    /// </summary>
    public GameBase.ReplayFuncStyle enReplayFuncStyle = GameBase.ReplayFuncStyle.Style_None;
	public bool bPauseExit;
    public int SelectMultiPVPTeamIndex;

    public List<BattleRecord> battleRecordList = new List<BattleRecord>();
    public ReplayLinkEventSet kReplayEvents;
}
