/*
 * Builds one enemy wave under this object from one of three inputs: table rows, immortal-mob
 * records or a PvP opponent. Each builder spawns a character per entry, places it with
 * GetPosition, gives it an LDPlayerController with skills, auras and stats, and adds that
 * controller to LinkTeam. Start turns the two nav-mesh blocks off and hooks LinkTeam's death
 * callbacks. LinkStart turns the blocks on, points LinkTeam at the opposing team, initializes it
 * and stamps StartTime through SetLinkStartTime. When LinkTeam raises OnTeamAllDie, the blocks go
 * off again and OnLinkClear is raised from a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LinkGroup : MonoBehaviour
{
    /// <summary>
    /// Team that receives every spawned controller; Start overwrites its OnPlayerDie and
    /// OnTeamAllDie handlers with this group's methods.
    /// </summary>
    public TeamController LinkTeam;
    /// <summary>
    /// Set to true by LinkStart and never reset here; IsLinkLive reads bStarted instead.
    /// </summary>
    protected bool bStart;

    /// <summary>
    /// Raised by DelayLinkEnd once LinkTeam has all died; it may stay null, which is checked before
    /// the call.
    /// </summary>
    public System.Action OnLinkClear;
    /// <summary>
    /// Receives the pawn transforms of both teams and the current boss controller, which can be
    /// null.
    /// </summary>
    public delegate void _OnUpdateCamera(Transform[] a, LDPlayerController b);
    public _OnUpdateCamera OnUpdateCamera;

    /// <summary>
    /// Both blocks are off from Start until LinkStart, and are turned off again by TeamAllDie.
    /// </summary>
    public NavMeshObstacle StartBlock;
    public NavMeshObstacle EndBlock;

    public int CurrentGameLinkNo;


    /// <summary>
    /// Highest-rank controller of rank or grade 4 or more from the last table or immortal build, or
    /// null if none qualified; the PvP build leaves it unchanged.
    /// </summary>
    public LDPlayerController BossPlayerController = null;

    /// <summary>
    /// Separate from bStart: only SetLinkStartTime sets it and SetReadyLink clears it, and
    /// IsLinkLive depends on it.
    /// </summary>
    protected bool bStarted = false;
    /// <summary>
    /// Play time captured by SetLinkStartTime; OnPlayerDie subtracts it to get the time since the
    /// wave started.
    /// </summary>
    public float StartTime;

    void Start()
    {
        StartBlock.enabled = false;
        EndBlock.enabled = false;
        // Plain assignment replaces any handler already on LinkTeam instead of adding to it.
        LinkTeam.OnPlayerDie = OnPlayerDie;
        LinkTeam.OnTeamAllDie = TeamAllDie;
    }

    /// <summary>
    /// Moves each pawn back to its controller's DefaultPosition, as a local position under this
    /// object, and turns it to 180 degrees yaw; controllers with no pawn are skipped.
    /// </summary>
    public void RestorePlayerPosition()
    {
        foreach (LDPlayerController player in LinkTeam.PlayerList)
        {
            LDPawn pawn = player.GetLDPawn();
            if (pawn != null)
            {
                pawn.transform.localPosition = player.DefaultPosition;
                pawn.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
            }
        }
    }

    public virtual void SetPlayerList(RowDataContainer.LinkInfo.DataSegment[] LinkInfos)
    {
        // Rows are bucketed by ColumnDistance so that GetPosition receives each row's index and
        // the row count within its own distance; rows of one distance keep their input order.
        Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>> LinkInfoGroup = new Dictionary<int, List<RowDataContainer.LinkInfo.DataSegment>>();

        for (int i = 0; i < LinkInfos.Length; i++)
        {
            if (!LinkInfoGroup.ContainsKey(LinkInfos[i].ColumnDistance))
            {
                LinkInfoGroup.Add(LinkInfos[i].ColumnDistance, new List<RowDataContainer.LinkInfo.DataSegment>());
            }
            LinkInfoGroup[LinkInfos[i].ColumnDistance].Add(LinkInfos[i]);
        }
        // Tracks the rank of the current boss candidate; only ranks of 4 or more ever replace it.
        int RankMaxValue = 0;
        LDPlayerController BossPlayerController = null;
        foreach (int LinkPosition in LinkInfoGroup.Keys)
        {
            for (int i = 0; i < LinkInfoGroup[LinkPosition].Count; i++)
            {
                LDCharacterProperty property = new LDCharacterProperty(LinkInfoGroup[LinkPosition][i].MonsterGroupID, LinkInfoGroup[LinkPosition][i].Monster_Rank, 0);
                GameObject obj = CharacterGenerator.GenerateCharacter(property);
                // The agent stays off while the object is parented, placed and set up, and is
                // turned back on after OnPossess.
                obj.GetComponent<NavMeshAgent>().enabled = false;
                Vector3 LinkPos;
                LinkPos = Vector3.zero;
                // LinkPos is moved forward by half the depth of this object's collider, which has
                // to be a BoxCollider for this cast.
                LinkPos.z += ((BoxCollider)collider).size.z / 2f;
                // Example: collider depth 10 and the first of 3 monsters at distance 2 outside
                // PvP: GetPosition gives (2,0,2), so RealPos is (0,0,5) minus (2,0,2), which is
                // (-2,0,3).
                Vector3 RealPos = LinkPos - GetPosition(LinkPosition, i, LinkInfoGroup[LinkPosition].Count);

                obj.transform.parent = transform;
                obj.transform.localPosition = RealPos;
                // Final scale is the character's in-game scale times the row's own Scale.
                obj.transform.localScale = Vector3.one * property.ingamescale * LinkInfoGroup[LinkPosition][i].Scale;
                obj.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
                // Skill and affector controllers are created and initialized before stats are set
                // and skills registered, since the steps below write into them.
                LDPlayerController controller = new LDPlayerController();
                controller.skillController = new LDSkillController();
                controller.skillController.Initialize(controller);
                controller.affectorController = new LDAffectorsController();
                controller.affectorController.Initialize(controller);
                // GetMonsterGid is called once per spawned monster, so the call order follows the
                // dictionary and row order.
                controller.SetLDPawnStat(
                    CharacterGenerator.GenerateStatInfo(property,
                                                        LinkInfoGroup[LinkPosition][i].Monster_Grade,
                                                        LinkInfoGroup[LinkPosition][i].MonsterLevel,
                                                        Singleton<GameManager>.instance.GamedataManager.GetMonsterGid(LinkInfoGroup[LinkPosition][i].Index),
                                                        LinkInfoGroup[LinkPosition][i].Monster_Rank)
                    );

                controller.GetLDPawnStat().KillerRegenMPType = LinkInfoGroup[LinkPosition][i].RecoveryMPType;
                controller.GetLDPawnStat().KillerRegenMPValue = LinkInfoGroup[LinkPosition][i].RecoveryMP;

                // Slot 0 is kept for the normal attack, so other slot skills are numbered from 1.
                int SkillCount = 1;

                // Table skills of the monster group allowed by MonsterSkillValue; SkillType 1
                // becomes a slot skill, SkillType 2 an aura, and any other type is ignored.
                RowDataContainer.Char_Skill.DataSegment[] skillInfoList = TableManager.GetCharSkillsByBelowItemAdvance(LinkInfoGroup[LinkPosition][i].MonsterGroupID, LinkInfoGroup[LinkPosition][i].MonsterSkillValue);
                for (int j = 0; j < skillInfoList.Length; j++)
                {
                    if (skillInfoList[j].SkillType == 1)
                    {
                        int Level = LinkInfoGroup[LinkPosition][i].MonsterLevel;
                        LDSkillProperty outputProperty = PropertyGenerator.GenerateSkillProperty(skillInfoList[j].skill_index, Level);

                        // Type 2 goes to slot 0 and becomes the normal attack. Example list:
                        // active, normal attack, active gives slots 1, 0 and 2.
                        if (outputProperty.Type == 2)
                        {
                            // The agent class is resolved at run time from the name that
                            // Util.GetTypeName returns for Skill_Type.
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            controller.NormalAttackSlotIndex = 0;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                        }
                        else
                        {
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(SkillCount, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                            SkillCount++;
                        }
                    }
                    else if (skillInfoList[j].SkillType == 2)
                    {
                        int Level = LinkInfoGroup[LinkPosition][i].MonsterLevel;
                        AuraGenerator.GenerateAura(skillInfoList[j].skill_index, Level, controller);
                    }
                }

                // Extra skills from the row: each key is a skill index and its value is the
                // skill's level. Key 0 is skipped, and numbering carries on after the table
                // skills.
                foreach (long MonsterSkillIndex in LinkInfoGroup[LinkPosition][i].Monster_Skill.Keys)
                {
                    if (MonsterSkillIndex == 0)
                        continue;

                    LDSkillProperty outputProperty = PropertyGenerator.GenerateSkillProperty(MonsterSkillIndex, LinkInfoGroup[LinkPosition][i].Monster_Skill[MonsterSkillIndex]);
                    LDUsableSlotAgent agent = controller.skillController.RegisterEntity(SkillCount, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                    SkillCount++;
                }

                // Extra auras from the row, with the aura index as key and the level as value; key
                // 0 is skipped.
                foreach (long MonsterAuraIndex in LinkInfoGroup[LinkPosition][i].Monster_Aura.Keys)
                {
                    if (MonsterAuraIndex == 0)
                        continue;

                    AuraGenerator.GenerateAura(MonsterAuraIndex, LinkInfoGroup[LinkPosition][i].Monster_Aura[MonsterAuraIndex], controller);
                }



                // RestorePlayerPosition later puts the pawn back at this local position.
                controller.DefaultPosition = RealPos;
                // The controller joins LinkTeam before OnInitialize and OnPossess run on it.
                LinkTeam.PlayerList.Add(controller);
                controller.OnInitialize();
                controller.OnPossess(obj.GetComponent<Pawn>());
                // Rank 3 or more shows the elite panel and lower ranks the normal enemy panel; the
                // boss chosen below gets its panel replaced after the loops.
                if (LinkInfoGroup[LinkPosition][i].Monster_Rank >= 3)
                {
                    controller.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                }
                else
                {
                    controller.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
                }

                if (LinkInfoGroup[LinkPosition][i].Monster_Rank >= 4)
                {
                    // Strictly greater keeps the first of equal ranks. Example: ranks 4, 5, 5 make
                    // the first rank-5 monster the boss.
                    if (RankMaxValue < LinkInfoGroup[LinkPosition][i].Monster_Rank)
                    {
                        RankMaxValue = LinkInfoGroup[LinkPosition][i].Monster_Rank;
                        BossPlayerController = controller;
                    }
                }
                obj.GetComponent<NavMeshAgent>().enabled = true;
                controller.GetLDPawn().kLocaleChunk.TextureCache();
                controller.bUseAutoSkill = true;

                // Table monsters are left inactive after setup, whereas the other two builders
                // leave theirs active.
                obj.SetActive(false);
            }
        }
        // The local candidate is copied to the field only once, after all rows, so the field is
        // null when no row reached rank 4.
        this.BossPlayerController = BossPlayerController;
        if (this.BossPlayerController != null)
        {
            this.BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
        }
    }
    /// <summary>
    /// Same build as the table overload, for immortal-mob data. Grade takes the place of
    /// Monster_Rank, and gids come from the data, not from GetMonsterGid.
    /// </summary>
    public virtual void SetPlayerList(ImmortalLinkInfo[] LinkInfos)
    {
        Dictionary<int, List<ImmortalLinkInfo>> LinkInfoGroup = new Dictionary<int, List<ImmortalLinkInfo>>();

        for (int i = 0; i < LinkInfos.Length; i++)
        {
            // Grouping works as in the table overload but uses immortalMobData.Distance.
            if (!LinkInfoGroup.ContainsKey(LinkInfos[i].immortalMobData.Distance))
            {
                LinkInfoGroup.Add(LinkInfos[i].immortalMobData.Distance, new List<ImmortalLinkInfo>());
            }
            LinkInfoGroup[LinkInfos[i].immortalMobData.Distance].Add(LinkInfos[i]);
        }
        int RankMaxValue = 0;
        LDPlayerController BossPlayerController = null;
        foreach (int LinkPosition in LinkInfoGroup.Keys)
        {
            for (int i = 0; i < LinkInfoGroup[LinkPosition].Count; i++)
            {
                // Evolution_Grade picks the character model, while Grade drives the scale, the
                // stats, the info panel and the boss choice below.
                LDCharacterProperty property = new LDCharacterProperty(LinkInfoGroup[LinkPosition][i].immortalMobData.MonsterGroupID, LinkInfoGroup[LinkPosition][i].immortalMobData.Evolution_Grade, 0);
                GameObject obj = CharacterGenerator.GenerateCharacter(property);
                obj.GetComponent<NavMeshAgent>().enabled = false;

                Vector3 LinkPos;
                LinkPos = Vector3.zero;
                LinkPos.z += ((BoxCollider)collider).size.z / 2f;
                // Here RealPos holds the raw GetPosition offset and not the final placement.
                Vector3 RealPos = GetPosition(LinkPosition, i, LinkInfoGroup[LinkPosition].Count);

                obj.transform.parent = transform;
                // The extra term pushes these mobs 15 units further along z than the table build.
                // Example: depth 10 and a single mob at distance 1 outside PvP give (0,0,5) minus
                // (0,0,1) plus (0,0,15), which is (0,0,19).
                obj.transform.localPosition = LinkPos - RealPos - Variable.GetVector3(0, 0, -15);
                float IngameScale = property.ingamescale;
                // Grade 4 or more makes the mob 1.5 times larger.
                if (LinkInfoGroup[LinkPosition][i].Grade >= 4)
                {
                    IngameScale *= 1.5f;
                }
                obj.transform.localScale = Vector3.one * IngameScale;
                // Caps the agent radius so that radius times scale is at most 1. Example: radius
                // 0.5 at scale 3 gives 1.5, so the radius becomes 1/3.
                if (obj.GetComponent<NavMeshAgent>().radius * IngameScale > 1f)
                {
                    obj.GetComponent<NavMeshAgent>().radius = 1f / IngameScale;
                }
                obj.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
                LDPlayerController controller = new LDPlayerController();
                controller.DefaultPosition = RealPos;
                controller.skillController = new LDSkillController();
                controller.skillController.Initialize(controller);
                controller.affectorController = new LDAffectorsController();
                controller.affectorController.Initialize(controller);
                // The gid comes straight from the record, and -1 is passed where the table build
                // passes Monster_Rank.
                controller.SetLDPawnStat(
                    CharacterGenerator.GenerateStatInfo(
                        property,
                        LinkInfoGroup[LinkPosition][i].Grade,
                        LinkInfoGroup[LinkPosition][i].Level,
                        LinkInfoGroup[LinkPosition][i].Gid,
                        -1)
                    );
                controller.GetLDPawnStat().KillerRegenMPType = LinkInfoGroup[LinkPosition][i].immortalMobData.RecoveryMPType;
                controller.GetLDPawnStat().KillerRegenMPValue = LinkInfoGroup[LinkPosition][i].immortalMobData.RecoveryMP;

                int SkillCount = 1;

                RowDataContainer.Char_Skill.DataSegment[] skillInfoList = TableManager.GetCharSkillsByBelowItemAdvance(LinkInfoGroup[LinkPosition][i].immortalMobData.MonsterGroupID, LinkInfoGroup[LinkPosition][i].immortalMobData.MonsterSkillValue);
                for (int j = 0; j < skillInfoList.Length; j++)
                {
                    if (skillInfoList[j].SkillType == 1)
                    {
                        int Level = LinkInfoGroup[LinkPosition][i].Level;
                        LDSkillProperty outputProperty = PropertyGenerator.GenerateSkillProperty(skillInfoList[j].skill_index, Level);

                        if (outputProperty.Type == 2)
                        {
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            controller.NormalAttackSlotIndex = 0;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                        }
                        else
                        {
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(SkillCount, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                            SkillCount++;
                        }
                    }
                    else if (skillInfoList[j].SkillType == 2)
                    {
                        int Level = LinkInfoGroup[LinkPosition][i].Level;
                        AuraGenerator.GenerateAura(skillInfoList[j].skill_index, Level, controller);
                    }
                }
                
                // MobSkill holds bare skill indexes; each one uses the mob's own Level, index 0 is
                // skipped and slots continue after the table skills.
                foreach (long MonsterSkillIndex in LinkInfoGroup[LinkPosition][i].immortalMobData.MobSkill)
                {
                    if (MonsterSkillIndex == 0)
                        continue;

                    LDSkillProperty outputProperty = PropertyGenerator.GenerateSkillProperty(MonsterSkillIndex, LinkInfoGroup[LinkPosition][i].Level);
                    LDUsableSlotAgent agent = controller.skillController.RegisterEntity(SkillCount, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                    SkillCount++;
                }

                controller.DefaultPosition = RealPos;
                LinkTeam.PlayerList.Add(controller);
                controller.OnInitialize();
                controller.OnPossess(obj.GetComponent<Pawn>());
                // The panel and boss rules are the same as in the table build, with Grade used in
                // place of rank.
                if (LinkInfoGroup[LinkPosition][i].Grade >= 3)
                {
                    controller.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                }
                else
                {
                    controller.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
                }

                if (LinkInfoGroup[LinkPosition][i].Grade >= 4)
                {
                    if (RankMaxValue < LinkInfoGroup[LinkPosition][i].Grade)
                    {
                        RankMaxValue = LinkInfoGroup[LinkPosition][i].Grade;
                        BossPlayerController = controller;
                    }
                }
                obj.GetComponent<NavMeshAgent>().enabled = true;
                controller.GetLDPawn().kLocaleChunk.TextureCache();
                controller.bUseAutoSkill = true;
            }
        }
        this.BossPlayerController = BossPlayerController;
        if (this.BossPlayerController != null)
        {
            this.BossPlayerController.SetPlayerInfoUI(UI_OBJECT.BOSS_PAWN_INFO_UI);
        }
    }

    public virtual void SetPlayerList(WELVAVEX.Opponent PVPVersusData)
    {
        Dictionary<int, List<LDCharacterProperty>> LDCharacterGroup = new Dictionary<int, List<LDCharacterProperty>>();
        List<int> UnitPositionList = new List<int>();
        // Slots with charGrp 0 are empty and are skipped.
        foreach (WELVAVEX.Opponent.Character info in PVPVersusData.slots)
        {
            if (info.charGrp == 0)
                continue;

            LDCharacterProperty property = new LDCharacterProperty(info.charGrp, info.grade, info.costume.id);
            // Characters are grouped by their table Position. UnitPositionList is kept in
            // descending order by inserting each new position before the first smaller one.
            // Example: positions arriving as 1, 3, 2 give [1], then [3,1], then [3,2,1].
            if (!LDCharacterGroup.ContainsKey(property.Position))
            {
                LDCharacterGroup.Add(property.Position, new List<LDCharacterProperty>());
                bool bInsert = false;
                for (int i = 0; i < UnitPositionList.Count; i++)
                {
                    if (UnitPositionList[i] < property.Position)
                    {
                        UnitPositionList.Insert(i, property.Position);
                        bInsert = true;
                        break;
                    }
                }
                if(!bInsert)
                    UnitPositionList.Add(property.Position);
            }
            LDCharacterGroup[property.Position].Add(property);
        }

        // Renumbers the groups for placement: both branches of every case give the same value, so
        // the largest position goes to row 3, the next to row 2 and the third to row 1, while any
        // further groups keep their own number. Example: positions [5,1] are placed at rows 3 and
        // 2.
        for (int UnitPosition = 0; UnitPosition < UnitPositionList.Count; UnitPosition++)
        {
            int No = UnitPositionList[UnitPosition];
            int newNo = 0;
            switch (UnitPosition)
            {
                case 0:
                    if (UnitPositionList[UnitPosition] != 3)
                    {
                        newNo = 3;
                    }
                    else
                    {
                        newNo = UnitPositionList[UnitPosition];
                    }
                    break;
                case 1:
                    if (UnitPositionList[UnitPosition] != 2)
                    {
                        newNo = 2;
                    }
                    else
                    {
                        newNo = UnitPositionList[UnitPosition];
                    }
                    break;
                case 2:
                    if (UnitPositionList[UnitPosition] != 1)
                    {
                        newNo = 1;
                    }
                    else
                    {
                        newNo = UnitPositionList[UnitPosition];
                    }
                    break;
                default:
                    newNo = UnitPositionList[UnitPosition];
                    break;
            }

            // No still indexes the group dictionary, and newNo is used only for placement.
            for (int Count = 0; Count < LDCharacterGroup[No].Count; Count++)
            {
                WELVAVEX.Opponent.Character llDSlot = null;
                // The search does not stop at the first hit, so the last slot whose charGrp
                // matches the character's evolution group is the one used.
                for (int j = 0; j < PVPVersusData.slots.Count; j++)
                {
                    if (PVPVersusData.slots[j].charGrp == LDCharacterGroup[No][Count].Evolution_Group_Index)
                    {
                        llDSlot = PVPVersusData.slots[j];
                    }
                }
                GameObject llDCharacter = CharacterGenerator.GenerateCharacter(LDCharacterGroup[No][Count], llDSlot == null ? null : llDSlot.spirit);
                llDCharacter.GetComponent<NavMeshAgent>().enabled = false;
                Vector3 LinkPos;
                LinkPos = Vector3.zero;
                LinkPos.z += ((BoxCollider)collider).size.z / 2f;
                // Placement uses the renumbered row; in PvP GetPosition doubles the z step.
                Vector3 RealPos = LinkPos - GetPosition(newNo, Count, LDCharacterGroup[No].Count);

                llDCharacter.transform.parent = transform;
                llDCharacter.transform.localPosition = RealPos;
                llDCharacter.transform.localEulerAngles = Variable.GetVector3(0, 180, 0);
                LDPlayerController controller = null;

                controller = new LDPlayerController();
                controller.skillController = new LDSkillController();
                controller.skillController.Initialize(controller);
                controller.affectorController = new LDAffectorsController();
                controller.affectorController.Initialize(controller);
                controller.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(LDCharacterGroup[No][Count], llDSlot, llDSlot.gid));
                // PvP ignores per-character MP data: the MP type is fixed at 1 and the amount
                // comes from the PVP_MP_RECOVERY_RATE parameter.
                controller.GetLDPawnStat().KillerRegenMPType = 1;
                controller.GetLDPawnStat().KillerRegenMPValue = TableManager.GetFixCByParameter("PVP_MP_RECOVERY_RATE").Value;

                int SkillCount = 1;

                // Skills come from the slot's own charGrp and itemAdvance rather than from the
                // character property.
                RowDataContainer.Char_Skill.DataSegment[] skillInfoList = TableManager.GetCharSkillsByBelowItemAdvance(llDSlot.charGrp, llDSlot.itemAdvance);
                for (int i = 0; i < skillInfoList.Length; i++)
                {
                    if (skillInfoList[i].SkillType == 1)
                    {
                        int Level = 1;
                        // Active skill levels are looked up by the skill index as a string and
                        // default to 1 when missing; passive levels for auras work the same way
                        // below.
                        if (llDSlot.active.ContainsKey(skillInfoList[i].skill_index.ToString()))
                        {
                            Level = llDSlot.active[skillInfoList[i].skill_index.ToString()].level;
                        }
                        LDSkillProperty outputProperty = PropertyGenerator.GenerateSkillProperty(skillInfoList[i].skill_index, Level);

                        if (outputProperty.Type == 2)
                        {
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(0, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            controller.NormalAttackSlotIndex = 0;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                        }
                        else
                        {
                            LDUsableSlotAgent agent = controller.skillController.RegisterEntity(SkillCount, System.Type.GetType(Util.GetTypeName(outputProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                            agent.SetProperty(new LDSkillPropertyContainerContoller(outputProperty));
                            SkillCount++;
                        }
                    }
                    else if (skillInfoList[i].SkillType == 2)
                    {
                        int Level = 1;
                        if (llDSlot.passive.ContainsKey(skillInfoList[i].skill_index.ToString()))
                        {
                            Level = llDSlot.passive[skillInfoList[i].skill_index.ToString()].level;
                        }
                        AuraGenerator.GenerateAura(skillInfoList[i].skill_index, Level, controller);
                    }
                }
                controller.DefaultPosition = RealPos;
                LinkTeam.PlayerList.Add(controller);
                controller.OnInitialize();
                controller.OnPossess(llDCharacter.GetComponent<Pawn>());
                // PvP characters always get the plain enemy panel, and no boss is chosen in this
                // build.
                controller.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
                controller.GetLDPawn().kLocaleChunk.TextureCache();
                llDCharacter.GetComponent<NavMeshAgent>().enabled = true;
                controller.bUseAutoSkill = true;

                // The stat scaling runs after possession and after the base stats are in place.
                // Dungeon mode 1901 reads the TEAMPVP constants and every other mode reads the PVP
                // ones. HP is set to max HP times its constant, so a max HP of 1000 with a
                // constant of 2 gives 2000; ATK and DEF are scaled from their current values.
                if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901)
                {
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, controller.GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, controller.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, controller.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
                }
                else
                {
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, controller.GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, controller.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
                    controller.GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, controller.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
                }
            }
        }
    }

    /// <summary>
    /// Sideways offset within one row. With an even count, odd entries go left and even ones go
    /// right, widening every two. With an odd count, entries are spread 2 apart around the
    /// middle. Example: count 3 gives x = 2, 0, -2.
    /// </summary>
    public Vector3 GetPosition(int LinkNo, int Count, int TotalCount)
    {
        float NextX = 0;
        if (TotalCount % 2 == 0)
        {
            // Count / 2 is integer division. Example with 4 entries: indexes 0 to 3 give x = 1,
            // -1, 2, -2, so no entry sits in the middle.
            if (Count % 2 == 1)
            {
                NextX -= Count / 2 + 1;
            }
            else
            {
                NextX += Count / 2 + 1;
            }
        }
        else
        {
            NextX -= 2 * (Count - TotalCount / 2);
        }
        // z is the row number outside PvP and twice the row number in PvP games.
        if(!Util.IsPVPGame(-1))
            return Variable.GetVector3(NextX, 0, (LinkNo));
        else
            return Variable.GetVector3(NextX, 0, (LinkNo * 2));
    }

    public void TeamAllDie()
    {
        StartBlock.enabled = false;
        EndBlock.enabled = false;
        // StartCoroutine returns at the first yield, so OnLinkClear is never raised inside this
        // call; it comes later from the coroutine.
        StartCoroutine(DelayLinkEnd(0));
    }

    void OnPlayerDie(LDPlayerController diePlayer, int KillerGroupIdx, long KillerSkillID)
    {
        // Logs the dead pawn's gid with the killer's group and skill, plus the seconds since
        // StartTime; the long cast drops any fraction, so 125.7 minus 100.2 is logged as 25.
        Singleton<GameManager>.instance.GamedataManager.AddDeathInfo(diePlayer.GetLDPawnStat().Gid, KillerGroupIdx, KillerSkillID, (long)(Singleton<GameManager>.instance.GamedataManager.GetPlayTime() - StartTime));
    }

    void Update()
    {
        // In dungeon mode 1401 every member's HP is overwritten each frame with the friend-monster
        // health. The loop runs over a copy of PlayerList, so changes to the list during the loop
        // do not break it.
        if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1401)
        {
            foreach (LDPlayerController llDPlayerController in LinkTeam.PlayerList.ToArray())
            {
                llDPlayerController.GetLDPawnStat().HP = Singleton<GameManager>.instance.GamedataManager.GetFriendMonsterData().health;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!bStart && other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
        }
    }

    public void UpdateCamera(TeamController OtherTeamController)
    {
        // Transforms of the other team come first and this team's after them; controllers with no
        // pawn transform are left out.
        List<Transform> TargetList = new List<Transform>();
        foreach (LDPlayerController ctrl in OtherTeamController.PlayerList)
        {
            if (ctrl.GetPawnTransform() != null)
            {
                TargetList.Add(ctrl.GetPawnTransform());
            }
        }
        foreach (LDPlayerController ctrl in LinkTeam.PlayerList)
        {
            if (ctrl.GetPawnTransform() != null)
            {
                TargetList.Add(ctrl.GetPawnTransform());
            }
        }
        // OnUpdateCamera is called without a null check, so it has to be assigned before
        // UpdateCamera runs.
        OnUpdateCamera(TargetList.ToArray(), BossPlayerController);
    }

    public virtual void LinkStart(TeamController OtherTeamController)
    {
        // BossPlayerController is passed as it is, and it can be null.
        UITransitionor.ShowBossInfoGroup(BossPlayerController);
        bStart = true;
        StartBlock.enabled = true;
        EndBlock.enabled = true;
        LinkTeam.OtherTeam = OtherTeamController;

        for (int i = 0; i < LinkTeam.PlayerList.Count; i++)
        {
            LinkTeam.PlayerList[i].Idle();
        }

        LinkTeam.bStartLink = true;
        LinkTeam.Init();
        // Each skill controller is updated once after LinkTeam.Init, before OnLinkStart is raised.
        for (int i = 0; i < LinkTeam.PlayerList.Count; i++)
        {
            LinkTeam.PlayerList[i].skillController.Update();
        }
        if (LinkTeam.OnLinkStart != null)
        {
            LinkTeam.OnLinkStart();
        }
        if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Replays)
        {
            GameBase.GetInstance().SetReplayEmitterOperationStatus(true);
        }

        // Under the auto-clear condition every member gets HP 0 and plays its death straight away.
        if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_AUTO_CLEAR_LINK))
        {
            for (int i = 0; i < LinkTeam.PlayerList.Count; i++)
            {
                LinkTeam.PlayerList[i].GetLDPawnStat().HP = 0;
                LinkTeam.PlayerList[i].PlayDie(0, 0, false);
            }
        }
        // The start time is stamped last, after every step above, and this sets bStarted so that
        // IsLinkLive can report true.
        SetLinkStartTime();
    }

    IEnumerator DelayLinkEnd(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        if (OnLinkClear != null)
            OnLinkClear();
    }

    public bool IsLinkLive()
    {
        // True only between SetLinkStartTime and SetReadyLink, and only while LinkTeam still lists
        // at least one player.
        return bStarted && LinkTeam.PlayerList.Count > 0;
    }

    public void SetReadyLink()
    {
        bStarted = false;
    }

    /// <summary>
    /// An override has to set bStarted itself, or IsLinkLive will stay false.
    /// </summary>
    public virtual void SetLinkStartTime()
    {
        bStarted = true;
        StartTime = Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
    }
}
