/*
 * Runs a climbing battle in which a column of wall segments scrolls until a stop is reserved, then
 * builds the next enemy group from link data and walks the team into it. NextLink sends each
 * selected character's HP and MP ratios and cooldowns over the network, and OnRecieveLinkData
 * either ends the game or arms bStopReserve. MoveWall then halts at the next floor boundary and
 * calls StopFloor, which fills the "Link1" group through NextLinkSet, moves the allies in and
 * calls LinkStart. When all enemies have entered, ImmortalTempleEnemyTeamController idles both
 * sides and calls ImmortalBattleStart, and LinkClear kills what remains and calls NextLink again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Link group that builds monster controllers straight from link table rows instead of from temple
/// link info.
/// </summary>
public class GuildraidLinkGroup : LinkGroup
{
    /// <summary>
    /// Spawns one monster per row and wires a full controller for it: stats, table skills and
    /// auras, extra per-row skills and auras, UI and auto-skill. It adds each controller to
    /// LinkTeam.PlayerList and records the highest-ranked monster of rank 4 or more as
    /// BossPlayerController.
    /// </summary>
    public override void SetPlayerList(RowDataContainer.LinkInfo.DataSegment[] LinkInfos)
    {
        Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>> dicInfos = new Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>>();

        for (int i = 0; i < LinkInfos.Length; i++)
        {
            // Rows sharing a ColumnDistance go into one list, so each row's index and that list's
            // count can spread them through GetPosition; for example, three rows at distance 1 and
            // one at distance 2 give lists of 3 and 1.
            if (!dicInfos.ContainsKey(LinkInfos[i].ColumnDistance))
                dicInfos.Add(LinkInfos[i].ColumnDistance, new List<RowDataContainer.LinkInfo.DataSegment>());

            dicInfos[LinkInfos[i].ColumnDistance].Add(LinkInfos[i]);
        }

        int iHighestRank = 0;
        LDPlayerController BossController = null;

        foreach (int iDistance in dicInfos.Keys)
        {
            for (int i = 0; i < dicInfos[iDistance].Count; i++)
            {

                LDCharacterProperty kProperty = new LDCharacterProperty(dicInfos[iDistance][i].MonsterGroupID, dicInfos[iDistance][i].Monster_Rank, 0);
                GameObject ob = CharacterGenerator.GenerateCharacter(kProperty);
                // The agent stays off while the transform is set by hand and the pawn is
                // possessed; it is turned back on near the end of this iteration.
                ob.GetComponent<NavMeshAgent>().enabled = false;

                Vector3 vPos = Vector3.zero;
                // The anchor is half the box collider's z size along local +z; for a size.z of 10
                // it is (0, 0, 5).
                vPos.z += (collider as BoxCollider).size.z / 2;

                // The column offset is subtracted from the anchor, so with an anchor of (0, 0, 5)
                // and an offset of (1, 0, 2) the pawn sits at (-1, 0, 3).
                Vector3 vPlayerPos = vPos - GetPosition(iDistance, i, dicInfos[iDistance].Count);

                ob.transform.parent = this.transform;
                ob.transform.localPosition = vPlayerPos;
                ob.transform.localScale = Variable.GetVector3(dicInfos[iDistance][i].Scale, dicInfos[iDistance][i].Scale, dicInfos[iDistance][i].Scale);
                // A 180 degree turn about Y makes the monster face local -z, back across the link.
                ob.transform.localEulerAngles = Variable.GetVector3(0f, 180f, 0f);
                

                // The skill and affector controllers are created and bound to their owner before
                // stats are set and any skill or aura is registered on them.
                LDPlayerController kLinkController = new LDDragonController();
                kLinkController.skillController = new LDSkillController();
                kLinkController.skillController.Initialize(kLinkController);
                kLinkController.affectorController = new LDAffectorsController();
                kLinkController.affectorController.Initialize(kLinkController);
                // The monster's gid is looked up from the row's Index and fed into stat generation
                // together with grade, level and rank.
                kLinkController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(kProperty, dicInfos[iDistance][i].Monster_Grade, dicInfos[iDistance][i].MonsterLevel, Singleton<GameManager>.instance.GamedataManager.GetMonsterGid(dicInfos[iDistance][i].Index), dicInfos[iDistance][i].Monster_Rank));

                kLinkController.GetLDPawnStat().KillerRegenMPType = dicInfos[iDistance][i].RecoveryMPType;
                kLinkController.GetLDPawnStat().KillerRegenMPValue = dicInfos[iDistance][i].RecoveryMP;

                // Slot 0 is kept for the normal attack and auto skills count up from 1 across both
                // the table skills and Monster_Skill. For example, one ATTACK skill, two other
                // table skills and one Monster_Skill entry fill slots 0, 1, 2 and 3.
                int iAutoIdx = 1;

                //Normal stat
                RowDataContainer.Char_Skill.DataSegment[] kInfos = TableManager.GetCharSkillsByBelowItemAdvance(dicInfos[iDistance][i].MonsterGroupID, dicInfos[iDistance][i].MonsterSkillValue);
                for (int j = 0; j < kInfos.Length; j++)
                {
                    // Only SKILL rows take a slot; AURA rows below become auras at the monster's
                    // level, and other types are ignored.
                    if (kInfos[j].SkillType == (int)LDSP.SkillPropertyType.SKILL)
                    {
                        int iLevel = dicInfos[iDistance][i].MonsterLevel;

                        LDSkillProperty kSkillProperty = PropertyGenerator.GenerateSkillProperty(kInfos[j].skill_index, iLevel);
                        if (kSkillProperty.Type == (int)LDSP.SkillType.ATTACK)
                        {
                            // The slot agent's class is resolved by name from the skill's
                            // Skill_Type, and the result is cast to LDUsableSlotAgent.
                            LDUsableSlotAgent kSlotAgent = kLinkController.skillController.RegisterEntity(0, Type.GetType(Util.GetTypeName(kSkillProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            kLinkController.NormalAttackSlotIndex = 0;
                            kSlotAgent.SetProperty(new LDSkillPropertyContainerContoller(kSkillProperty));
                        }
                        else
                        {
                            LDUsableSlotAgent kSlotAgent = kLinkController.skillController.RegisterEntity(iAutoIdx, Type.GetType(Util.GetTypeName(kSkillProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            kSlotAgent.SetProperty(new LDSkillPropertyContainerContoller(kSkillProperty));
                            iAutoIdx++;
                        }
                    }
                    else if (kInfos[j].SkillType == (int)LDSP.SkillPropertyType.AURA)
                    {
                        int iLevel = dicInfos[iDistance][i].MonsterLevel;

                        AuraGenerator.GenerateAura(kInfos[j].skill_index, iLevel, kLinkController);
                    }
                }

                // Each Monster_Skill key is a skill id and its value is the level passed to the
                // property; a key of 0 is skipped.
                foreach (long skill in dicInfos[iDistance][i].Monster_Skill.Keys)
                {
                    if (skill == 0)
                        continue;

                    LDSkillProperty kSkillProperty = PropertyGenerator.GenerateSkillProperty(skill, dicInfos[iDistance][i].Monster_Skill[skill]);
                    LDUsableSlotAgent kSlotAgent = kLinkController.skillController.RegisterEntity(iAutoIdx, Type.GetType(Util.GetTypeName(kSkillProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    kSlotAgent.SetProperty(new LDSkillPropertyContainerContoller(kSkillProperty));
                    iAutoIdx++;
                }

                // Monster_Aura works the same way: the key is the aura id, the value is its level,
                // and a key of 0 is skipped.
                foreach (long aura in dicInfos[iDistance][i].Monster_Aura.Keys)
                {
                    if (aura == 0)
                        continue;

                    AuraGenerator.GenerateAura(aura, dicInfos[iDistance][i].Monster_Aura[aura], kLinkController);
                }

                // DefaultPosition keeps the pawn's local spot; ImmortalLinkGroup.LinkStart later
                // moves each member by this offset.
                kLinkController.DefaultPosition = vPlayerPos;
                LinkTeam.PlayerList.Add(kLinkController);

                // Regen deltas are zeroed after OnInitialize and before the pawn is possessed.
                kLinkController.OnInitialize();
                kLinkController.GetLDPawnStat().DeltaRegenHP = 0;
                kLinkController.GetLDPawnStat().DeltaRegenMP = 0;
                kLinkController.OnPossess(ob.GetComponent<Pawn>());

                // Rank 3 or above uses the elite info UI and lower ranks use the enemy UI; the
                // boss UI set after the loop overrides either.
                if (dicInfos[iDistance][i].Monster_Rank >= 3)
                    kLinkController.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                else
                    kLinkController.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);

                // Only rank 4 or above can become boss, and a strictly higher rank is needed to
                // replace the current one. With ranks 4, 5 and 5, the first rank-5 monster reached
                // keeps the role.
                if (dicInfos[iDistance][i].Monster_Rank >= 4 && iHighestRank < dicInfos[iDistance][i].Monster_Rank)
                {
                    iHighestRank = dicInfos[iDistance][i].Monster_Rank;
                    BossController = kLinkController;
                }

                ob.GetComponent<NavMeshAgent>().enabled = true;
                
                kLinkController.GetLDPawn().kLocaleChunk.TextureCache();

                kLinkController.bUseAutoSkill = true;
            }
        }

        // Stays null when no monster reaches rank 4, and then no boss UI is set.
        BossPlayerController = BossController;
        if (BossPlayerController != null)
            BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
    }

    /// <summary>
    /// After the base start, every member gets the same HP from the clan monster data, replacing
    /// the HP that stat generation gave.
    /// </summary>
    public override void LinkStart(TeamController OtherTeamController)
    {
        base.LinkStart(OtherTeamController);

        for (int i = 0; i < LinkTeam.PlayerList.Count; i++)
        {
            LinkTeam.PlayerList[i].GetLDPawnStat().HP = Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health;
        }
    }
}

// 불멸의 신전을 위한 Link
public class ImmortalLinkGroup : LinkGroup
{
    /// <summary>
    /// Starts a temple link without calling the base LinkStart. It shows the boss panel, then the
    /// "next battle" message for 1.5 seconds when there is no boss, or the boss-appear effect when
    /// there is one. It then marks the link started, switches off both blocks, initialises the team
    /// and moves each member into place.
    /// </summary>
    public override void LinkStart(TeamController OtherTeamController)
    {
        UITransitionor.ShowBossInfoGroup(BossPlayerController);

        if (BossPlayerController == null)
        {
            UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_NEXT, 1.5f);
        }
        else
        {
            UITransitionor.ShowBossAppear();
        }

        bStart = true;

        StartBlock.enabled = false;
        EndBlock.enabled = false;

        LinkTeam.bStartLink = true;
        LinkTeam.Init();

        // The target is the link's world position pushed forward by half the collider's z size;
        // each member goes to that point minus its DefaultPosition.
        Vector3 pos = transform.position;
        pos.z += (collider as BoxCollider).size.z / 2;

        for (int i = 0; i < LinkTeam.PlayerList.Count; i++)
        {
            LinkTeam.PlayerList[i].StageMove(pos - LinkTeam.PlayerList[i].DefaultPosition, null);
        }
    }

    /// <summary>
    /// The play time is reset to 0 before it is read, so StartTime marks the moment this battle
    /// began.
    /// </summary>
    public override void SetLinkStartTime()
    {
        bStarted = true;
        Singleton<GameManager>.instance.GamedataManager.SetPlayTime(0f);
        StartTime = Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
    }
}

// 불멸의 신전을 위한 TeamController
public class ImmortalTempleEnemyTeamController : TeamController
{
    /// <summary>
    /// Runs once all enemies are inside the link. It fetches the ally team from the current game
    /// state, idles both teams, gives each enemy a random first-attack and auto-skill delay, and
    /// hands off to ImmortalBattleStart. The casts require the running game to be an
    /// ImmortalTempleGame.
    /// </summary>
    public override void AllPlayerEnteredLink()
    {
        OtherTeam = ((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB.teamController;

        // Ally Stop
        for (int i = 0; i < OtherTeam.PlayerList.Count; i++)
        {
            OtherTeam.PlayerList[i].Idle();
        }

        // Enemy Stop
        for (int i = 0; i < PlayerList.Count; i++)
        {
            PlayerList[i].Idle();

            // The normal attack's first cooldown is drawn from 0 to the full attack cooldown, so a
            // 2 second cooldown gives 0 to 2 seconds and the enemies do not all strike at once.
            PlayerList[i].skillController.GetUsableAgent(PlayerList[i].NormalAttackSlotIndex).fRemainCoolTime = UnityEngine.Random.Range(0f, PlayerList[i].GetLDPawnStat().GetAttackCoolDown());
            // This stores an absolute time: now plus a random delay between the table's
            // MONSTER_AUTO_MIN_DELAY and MONSTER_AUTO_MAX_DELAY values.
            PlayerList[i].fRemainSkillActivityTime = Time.time + UnityEngine.Random.Range(TableManager.GetFixCByParameter("MONSTER_AUTO_MIN_DELAY").Value, TableManager.GetFixCByParameter("MONSTER_AUTO_MAX_DELAY").Value);
        }

        ((ImmortalTempleGame)((APP_STATE_GAME)Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()).GB).ImmortalBattleStart();
    }
}

/// <summary>
/// Holds one monster of the current temple link, built in NextLinkSet: its temple mob row and gid,
/// the link's shared level, and its grade.
/// </summary>
public class ImmortalLinkInfo
{
    public RowDataContainer.ImmotalTempleMob.DataSegment immortalMobData;
    public int Gid;
    public int Level;
    public int Grade;
}

/// <summary>
/// Drives the temple mode: wall scrolling and recycling, the link request and response cycle,
/// battle start and the clear handling.
/// </summary>
public class ImmortalTempleGame : GameBase
{
    /// <summary>
    /// Index 0 is the segment that new segments are placed FloorHeight beyond, and the last entry
    /// is the one recycled into WallPool.
    /// </summary>
    public List<GameObject> WallList = new List<GameObject>();
    public GameObject WallRoot;
    /// <summary>
    /// The distance WallRoot drops in AnimationWall and each segment is raised by in
    /// AnimationWallEnd.
    /// </summary>
    public float WallHeight = 39f;

    /// <summary>
    /// Speed in units per second, applied as y -= deltaTime * MoveSpeed, so -1 raises every segment
    /// by 1 unit per second.
    /// </summary>
    public float MoveSpeed = -1f;
    /// <summary>
    /// The scroll distance between recycles; at a speed of magnitude 1, a segment is swapped every
    /// 17 seconds.
    /// </summary>
    public float FloorHeight = 17f;
    public int MaxLinkCount = 1;
    public List<GameObject> WallPool = new List<GameObject>();

    /// <summary>
    /// Signed distance scrolled since the last recycle; the sign follows MoveSpeed.
    /// </summary>
    float MoveDelta = 0;

    public GameObject WallListRoot;

    /// <summary>
    /// Set when the next stop should happen. The walls halt at the next floor boundary, and stay
    /// halted until NextLink clears this flag again.
    /// </summary>
    public bool bStopReserve = false;
    private bool bStop = false;

    /// <summary>
    /// Regen stays paused from the scene start until ImmortalBattleStart unpauses it.
    /// </summary>
    public override void Start()
    {
		base.Start();

		teamController.SetRegenPause(true);
    }

    /// <summary>
    /// InitImmortalStatInfo runs before NextLink because NextLink reports the restored HP, MP and
    /// cooldowns back through GetImmortalCharacters.
    /// </summary>
    public override void GameStart()
    {
        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0.7f);

        teamController.bStartLink = true;

        teamController.Init();

        UpdateAutoSkill();

        InitImmortalStatInfo();

        NextLink();

        UITransitionor.ShowCharAuraDirection();

		teamController.SetRegenPause(true);
    }

    /// <summary>
    /// Left empty so a link's camera callback, wired in InitLink, does not move the camera;
    /// ImmortalBattleStart sets the battle camera itself.
    /// </summary>
    public override void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
    {
    }

    /// <summary>
    /// Frames every living pawn of both teams, starts the link timer, and unpauses regen. It then
    /// fires both teams' OnLinkStart hooks, applies the clear buff to the allies when one is set,
    /// and kills the enemies at once under the auto-clear condition.
    /// </summary>
    public void ImmortalBattleStart()
    {

        List<Transform> kList = new List<Transform>();
        
        for (int i = 0; i < teamController.PlayerList.Count; i++)
        {
            if (teamController.PlayerList[i].GetPawnTransform() != null)
                kList.Add(teamController.PlayerList[i].GetPawnTransform());
        }

        for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; i++)
        {
            if (UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetPawnTransform() != null)
                kList.Add(UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetPawnTransform());
        }

        // Camera mode follows the parity of the immortal index: index 3 gives mode 1 and index 4
        // gives mode 2.
        CameraController.SetBattleCam(kList.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() % 2 != 0 ? 1 : 2, false);

        UseLinkList[CurrentLink].SetLinkStartTime();


        teamController.SetRegenPause(false);

        //Facility Action!!
        if (teamController.OnLinkStart != null)
            teamController.OnLinkStart();

        if (UseLinkList[CurrentLink].LinkTeam != null && UseLinkList[CurrentLink].LinkTeam.OnLinkStart != null)
            UseLinkList[CurrentLink].LinkTeam.OnLinkStart();

        // The buff is applied at level index - 1, so at immortal index 6 every ally gets it at
        // level 5.
        if (Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff() != 0)
        {
            for (int i = 0; i < teamController.PlayerList.Count; i++)
            {
                BuffGenerator.Generatebuff(Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1, teamController.PlayerList[i], null, 0, 0f, 0f, 1);
            }

            UITransitionor.ShowInGameBuffMessage(new LDBuffProperty(Singleton<GameManager>.instance.GamedataManager.GetImmortalLinkClearBuff(), Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1));
        }

        //임시 자동 클리어
        if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_AUTO_CLEAR_LINK))
        {
            // Each enemy's HP is set to 0 before PlayDie.
            for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; i++)
            {
                UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetLDPawnStat().HP = 0;
                UseLinkList[CurrentLink].LinkTeam.PlayerList[i].PlayDie(0, 0);
            }
        }
    }

    /// <summary>
    /// Restores saved per-character state by matching charGrp to GroupIdx. With max HP 1000 and a
    /// health ratio of 0.4, HP becomes 400. A health of 0 or less removes that character instead:
    /// its agent, affectors and pawn are torn down and it is reported dead.
    /// </summary>
    void InitImmortalStatInfo()
    {
        foreach (WELVAVEX.EFImmortalGameStart.Ack.Character showaddon in Singleton<GameManager>.instance.GamedataManager.GetImmortalCharInfos())
        {
            for (int j = 0; j < teamController.PlayerList.Count; j++)
            {
                if (showaddon.charGrp == teamController.PlayerList[j].GetLDPawnStat().GroupIdx)
                {
                    if (showaddon.health <= 0)
                    {
                        teamController.PlayerList[j].GetLDPawn().GetNavMeshAgent().enabled = false;
                        teamController.PlayerList[j].affectorController.OnDestroy();
                        Destroy(teamController.PlayerList[j].GetLDPawn().gameObject);
                        teamController.DiedPlayer(teamController.PlayerList[j]);
                        // Steps back one index so the next entry is not skipped if DiedPlayer took
                        // this controller out of PlayerList.
                        j--;
                    }
                    else
                    {
                        teamController.PlayerList[j].GetLDPawnStat().HP = teamController.PlayerList[j].GetLDPawnStat().GetMaxHP() * showaddon.health;
                        teamController.PlayerList[j].GetLDPawnStat().MP = teamController.PlayerList[j].GetLDPawnStat().GetMaxMP() * showaddon.mana;

                        foreach (UsableSlotAgent kAgent in teamController.PlayerList[j].skillController.GetUsableAgentsToArray())
                        {
                            LDUsableSlotAgent kLDAgent = kAgent as LDUsableSlotAgent;
                            if (kLDAgent != null)
                            {
                                // Saved cooldowns are keyed by the skill ID as a string; skills
                                // with no entry keep their current cooldown.
                                if (showaddon.coolTime.ContainsKey(kLDAgent.kLDProperty.GetSkillProperty().ID.ToString()))
                                {
                                    kLDAgent.fRemainCoolTime = showaddon.coolTime[kLDAgent.kLDProperty.GetSkillProperty().ID.ToString()];
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public override void ClearBundle()
    {
    }

    /// <summary>
    /// Disables every link's collider, wires its clear and camera callbacks, and indexes it by
    /// GameObject name; only "Link1" goes into UseLinkList. Dictionary.Add throws on duplicate
    /// names, and the lookup throws if no link is named "Link1".
    /// </summary>
    public override void InitLink()
    {
        UseLinkList.Clear();

        LinkDic.Clear();
        for (int i = 0; i < LinkList.Count; i++)
        {
            LinkList[i].collider.enabled = false;
            LinkList[i].OnLinkClear = LinkClear;
            LinkList[i].OnUpdateCamera = UpdateCamera;
            LinkDic.Add(LinkList[i].gameObject.name, LinkList[i]);
        }

        UseLinkList.Add(LinkDic["Link1"]);
    }

    /// <summary>
    /// Turns the current link data into one ImmortalLinkInfo per monster, all sharing the link's
    /// level. It hands them to the "Link1" group and sets the immortal index to the link grade plus
    /// 1, so grade 4 gives index 5.
    /// </summary>
    void NextLinkSet()
    {
        Dictionary<string, List<ImmortalLinkInfo>> dicInfos = new Dictionary<string, List<ImmortalLinkInfo>>();

        int iLink = 0;

        if (!dicInfos.ContainsKey("Link1"))
            dicInfos.Add("Link1", new List<ImmortalLinkInfo>());

        LinkDic["Link1"].CurrentGameLinkNo = iLink;

        for (int i = 0; i < Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons.Count; i++)
        {
            RowDataContainer.ImmotalTempleMob.DataSegment kMobData = TableManager.GetImmotalTempleMobByIndex((int)Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].idx);
            ImmortalLinkInfo kInfo = new ImmortalLinkInfo();
            kInfo.immortalMobData = kMobData;
            kInfo.Gid = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].gid;
            kInfo.Level = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().level;
            kInfo.Grade = Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().mons[i].grade;
            dicInfos["Link1"].Add(kInfo);
        }
        iLink++;

        // This index later drives the camera parity, the clear buff level and the every-fifth-link
        // stop delay.
        Singleton<GameManager>.instance.GamedataManager.SetImmortalIndex(Singleton<GameManager>.instance.GamedataManager.GetImmortalLink().grade + 1);

        foreach (string key in dicInfos.Keys)
        {
            if (LinkDic.ContainsKey(key))
            {
                LinkDic[key].SetPlayerList(dicInfos[key].ToArray());
            }
        }
    }

    /// <summary>
    /// Builds one request entry per selected character group. A group with no matching controller
    /// is sent with health and mana of 0 and no cooldowns. Otherwise it sends current-to-max HP and
    /// MP ratios and the remaining cooldowns of its attack, support and ultimate slots.
    /// </summary>
    public WELVAVEX.EFImmortalLinkStart.Req.Character[] GetImmortalCharacters()
    {
        List<WELVAVEX.EFImmortalLinkStart.Req.Character> kList = new List<WELVAVEX.EFImmortalLinkStart.Req.Character>();
        foreach (int group in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
        {
            WELVAVEX.EFImmortalLinkStart.Req.Character kills = new WELVAVEX.EFImmortalLinkStart.Req.Character();
            kills.charGrp = group;
            kills.health = 0;
            kills.mana = 0;
            for (int j = 0; j < teamController.PlayerList.Count; j++)
            {
                if (teamController.PlayerList[j].GetLDPawnStat().GroupIdx == group)
                {
                    kills.health = teamController.PlayerList[j].GetLDPawnStat().HP / teamController.PlayerList[j].GetLDPawnStat().GetMaxHP();
                    kills.mana = teamController.PlayerList[j].GetLDPawnStat().MP / teamController.PlayerList[j].GetLDPawnStat().GetMaxMP();

                    foreach (UsableSlotAgent kAgent in teamController.PlayerList[j].skillController.dicSlotAgents.Values)
                    {
                        LDUsableSlotAgent kLDAgent = kAgent as LDUsableSlotAgent;
                        if (kLDAgent != null)
                        {
                            if (kLDAgent.kLDProperty.GetSkillProperty().Type == (int)LDSP.SkillType.ATTACK ||
                                kLDAgent.kLDProperty.GetSkillProperty().Type == (int)LDSP.SkillType.SUPPORT ||
                                kLDAgent.kLDProperty.GetSkillProperty().Type == (int)LDSP.SkillType.ULTIMATE
                                )
                            {
                                // The cooldown is truncated to whole seconds: 3.7 is sent as 3.
                                kills.coolTime.Add(kLDAgent.kLDProperty.GetSkillProperty().ID.ToString(), (int)kLDAgent.fRemainCoolTime);
                            }
                        }
                    }

                    // Only the first controller found for a group is reported.
                    break;
                }
            }
            kList.Add(kills);
        }

        return kList.ToArray();
    }

    /// <summary>
    /// Clearing the reservation makes Update release bStop, so the walls scroll again while the
    /// request is pending; the reply goes to OnRecieveLinkData.
    /// </summary>
    public override void NextLink()
    {
        bStopReserve = false;

        Singleton<GameManager>.instance.NetworkManager.ImmortalLinkStart(GetImmortalCharacters(), OnRecieveLinkData);
    }

    /// <summary>
    /// Clears the battle and death records, then either ends the game or prepares the next link. An
    /// end flag or missing link data shows victory and calls ClearGame. Otherwise it resets
    /// reserved skill slots, readies the link and points the camera at the first ally, and then
    /// reserves the next stop.
    /// </summary>
    void OnRecieveLinkData(bool bEndLink)
    {
        Singleton<GameManager>.instance.GamedataManager.ClearBattleRecord();
        Singleton<GameManager>.instance.GamedataManager.ClearDeathInfo();

        if (bEndLink || Singleton<GameManager>.instance.GamedataManager.GetImmortalLink() == null)
        {
            UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_VICTORY);
            ClearGame();
        }
        else
        {
            for (int i = 0; i < teamController.PlayerList.Count; i++)
            {
                teamController.PlayerList[i].ReserveSkillSlotIndex = -1;
            }
            
             UseLinkList[CurrentLink].SetReadyLink();

             CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
             (CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);

             // When the current index is 1, 6, 11 and so on, the stop is reserved only after a 2
             // second wait, so the walls scroll longer; otherwise it is reserved at once.
             if (Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() % 5 == 1)
             {
                 StartCoroutine(DelayStop());
             }
             else
                 bStopReserve = true;
        }
    }

    /// <summary>
    /// Lowers WallRoot by WallHeight over 5 seconds, reusing its TweenPosition if one exists and
    /// restarting it from the current position. AnimationWallEnd runs when the tween finishes.
    /// </summary>
    void AnimationWall()
    {
        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
        (CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);

        // 첫번째 애니메이션 시작.!
        TweenPosition kTween = WallRoot.GetComponent<TweenPosition>();
        if (kTween == null)
        {
            kTween = TweenPosition.Begin(WallRoot, 5f, Variable.GetVector3(WallRoot.transform.localPosition.x, WallRoot.transform.localPosition.y - WallHeight, WallRoot.transform.localPosition.z));
        }
        else
        {
            kTween.from = WallRoot.transform.localPosition;
            kTween.to = Variable.GetVector3(WallRoot.transform.localPosition.x, WallRoot.transform.localPosition.y - WallHeight, WallRoot.transform.localPosition.z);
            kTween.duration = 5f;
            kTween.enabled = true;
            kTween.ResetToBeginning();
        }

        kTween.SetOnFinished(new EventDelegate(AnimationWallEnd));
    }

    /// <summary>
    /// Waits 1.5 seconds, then starts a duration-type camera shake.
    /// </summary>
    IEnumerator DelayShake()
    {
        yield return new WaitForSeconds(1.5f);
        CameraController.m_CameraBase.ActiveShake(CameraBase.CameraShakeType.DURATION, 0.5f, 1f);
    }

    /// <summary>
    /// Raises every segment by WallHeight, then does what StopFloor does: fills the link, moves the
    /// allies to the link's near side and starts it.
    /// </summary>
    void AnimationWallEnd()
    {
        for (int i = 0; i < WallList.Count; i++)
        {
            WallList[i].transform.localPosition = Variable.GetVector3(WallList[i].transform.localPosition.x, WallList[i].transform.localPosition.y + WallHeight, WallList[i].transform.localPosition.z);
        }

        NextLinkSet();

        Vector3 LinkPosition = UseLinkList[CurrentLink].transform.position;
        // The entry point is the link's position moved back by half its collider's z size, and
        // each ally goes to that point plus its own DefaultPosition.
        LinkPosition.z -= (UseLinkList[CurrentLink].collider as BoxCollider).size.z / 2;
        // The loop walks a copy of the list, so the foreach cannot fail if StageMove changes
        // PlayerList.
        foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
        {
            kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
        }

        UseLinkList[CurrentLink].collider.enabled = false;

        UseLinkList[CurrentLink].LinkStart(teamController);

        CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();

        (CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
    }

    /// <summary>
    /// After the given delay, fills and positions the link like StopFloor, without starting it. The
    /// camera briefly takes the enemy entry view, returns to the first ally's start view, and then
    /// the game-start UI is shown.
    /// </summary>
    public override IEnumerator DelayLinkStart(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        NextLinkSet();

        UseLinkList[CurrentLink].collider.enabled = false;

        Vector3 LinkPosition = UseLinkList[CurrentLink].transform.position;

        CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();
        (CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
        LinkPosition.z -= (UseLinkList[CurrentLink].collider as BoxCollider).size.z / 2;
        foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
        {
            kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
        }

        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
        (CameraController as LDImmortalCameraController).SetImmortalStartPos(CameraController.Target);
        UITransitionor.GameStart();
    }

    /// <summary>
    /// Resets each ally's state and removes its BUFF affectors, kills every spawned unit, and
    /// pauses regen. It then runs the stage quest check, and its callback hides the boss panel and
    /// requests the next link.
    /// </summary>
    public override void LinkClear()
    {
        for (int i = 0; i < teamController.PlayerList.Count; i++)
        {
            teamController.PlayerList[i].OnInitDefaultState();
            teamController.PlayerList[i].affectorController.RemoveAffector((int)BUFF_TYPE.BUFF);
        }

        // The spawned list is copied first so the loop is unaffected if PlayDie removes units from
        // SpawnedList.
        List<LDPlayerController> kList = new List<LDPlayerController>(teamController.SpawnedList.ToArray());
        for (int i = 0; i < kList.Count; i++)
        {
            kList[i].GetLDPawnStat().HP = 0;
            //제거
            kList[i].OnPlayDie = null;
            // The death callbacks are cleared before PlayDie, so these forced deaths do not run
            // the usual death handling.
            kList[i].OnDieCheck = null;
            kList[i].PlayDie(0, 0);
        }

        teamController.SetRegenPause(true);

        Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, delegate(bool bRefresh, int QuestId, int LastStep)
        {
            UITransitionor.ShowBossInfoGroup(null);

            NextLink();
        }, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink);
    }

    /// <summary>
    /// Reserves the wall stop 2 seconds later.
    /// </summary>
    IEnumerator DelayStop()
    {
        yield return new WaitForSeconds(2f);
        bStopReserve = true;
    }
    /// <summary>
    /// Walls scroll every frame until MoveWall sets bStop; bStop is released only after
    /// bStopReserve becomes false again.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (!bStop)
        {
            MoveWall();
        }
        if (!bStopReserve)
            bStop = false;
    }

    /// <summary>
    /// Scrolls every segment and recycles one each time the scroll passes FloorHeight. With
    /// MoveSpeed -1 and FloorHeight 17, MoveDelta reaches -17 after 17 seconds. A pooled segment is
    /// then placed 17 beyond WallList[0] and the last one returns to the pool.
    /// </summary>
    void MoveWall()
    {
        for (int i = 0; i < WallList.Count; i++)
        {
            Vector3 vPosition = WallList[i].transform.localPosition;
            vPosition.y -= Time.deltaTime * MoveSpeed;
            WallList[i].transform.localPosition = vPosition;
        }

        MoveDelta += Time.deltaTime * MoveSpeed;

        if (Mathf.Abs(MoveDelta) >= FloorHeight)
        {
            // Random.Range with integers excludes the upper bound, so any pool entry can be
            // picked; this needs WallPool to be non-empty. The removed segment goes back into the
            // pool, so the pool size stays the same.
            GameObject kOb = WallPool[UnityEngine.Random.Range(0, WallPool.Count)];
            WallPool.Remove(kOb);
            kOb.transform.parent = WallListRoot.transform;
            Vector3 vPosition = WallList[0].transform.localPosition;
            vPosition.y += FloorHeight;
            kOb.transform.localPosition = vPosition;
            kOb.SetActive(true);
            WallList.Insert(0, kOb);

            GameObject kRemoveOb = WallList[WallList.Count - 1];
            WallList.Remove(kRemoveOb);
            WallPool.Add(kRemoveOb);
            kRemoveOb.transform.parent = null;
            kRemoveOb.SetActive(false);

            // C# remainder keeps the dividend's sign, so -17.02 leaves -0.02 and the leftover
            // distance carries into the next floor.
            MoveDelta %= FloorHeight;

            // Stops only at a floor boundary, so the segments halt aligned.
            if (bStopReserve)
            {
                bStop = true;
                StopFloor();
            }
        }
    }

    /// <summary>
    /// Fills the "Link1" group, moves every ally to the link's near side plus its DefaultPosition,
    /// and starts the link. The camera then frames the first enemy's entry.
    /// </summary>
    void StopFloor()
    {
        NextLinkSet();

        Vector3 LinkPosition = UseLinkList[CurrentLink].transform.position;
        LinkPosition.z -= (UseLinkList[CurrentLink].collider as BoxCollider).size.z / 2;
        foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
        {
            kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
        }

        UseLinkList[CurrentLink].collider.enabled = false;

        UseLinkList[CurrentLink].LinkStart(teamController);

        CameraController.Target = UseLinkList[CurrentLink].LinkTeam.PlayerList[0].GetPawnTransform();

        (CameraController as LDImmortalCameraController).SetImmortalEnterPos(CameraController.Target);
    }

    /// <summary>
    /// Runs at most once, guarded by isGameClear. It closes an open pause panel, clears the ally
    /// team and schedules the final clear after 3 seconds. It also clears the current link's team
    /// when that link and team exist.
    /// </summary>
    public override void ClearGame()
    {
        if (!isGameClear)
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<PausePanel>().OnEscape();
            }

            isGameClear = true;

            teamController.ClearGame();

            StartCoroutine(DelayClearGame(3f));

            if (UseLinkList.Count > CurrentLink && UseLinkList[CurrentLink] != null && UseLinkList[CurrentLink].LinkTeam != null)
            {
                UseLinkList[CurrentLink].LinkTeam.LinkClear(false);
            }
        }
    }
}
