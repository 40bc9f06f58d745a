/*
 * Sets up the in-game state and builds the list of asset bundles that state needs. OnEnter hides
 * every panel and then shows either the panel passed as the first entry parameter or the base game
 * panel. It also finds a GameBase in the scene when none is cached. SetStateUsableBundles reads
 * the last selected dungeon stage and, only when bundle loading is on, gathers several sets of
 * bundles: the stage bundle, the enemy or opponent character bundles chosen by dungeon type, and
 * the player's own character bundles. It also adds the monsters reachable through SKILL_SUMMON
 * skills and AURA_SUMMON auras, plus three shared bundles. On every path it resets the UI atlas
 * list to the common and in-game atlases before returning.
 */
using System.Collections.Generic;
using WELVAVEX;
using static WELVAVEX.Character;
using Character = WELVAVEX.Opponent.Character;
using Protocol = WELVAVEX;
using RowDataContainer;
using UnityEngine;

/// <summary>
/// Being static, SetStateUsableBundles takes no state fields and reads all its input from the
/// GameManager singleton.
/// </summary>
public class APP_STATE_GAME : StateBase
{
    /// <summary>
    /// The scene's GameBase is looked up on entry and kept while it compares non-null. It stays
    /// null if the scene has none.
    /// </summary>
    public GameBase GB;

    public APP_STATE_GAME()
    {
        
    }

    /// <summary>
    /// ReserveParameters must be non-null. Element 0, when present, must be a UI_PANEL value, or
    /// the cast throws.
    /// </summary>
    public override void OnEnter(object[] ReserveParameters)
    {
        base.OnEnter(ReserveParameters);

        Singleton<BundleManager>.instance.LoadFromAllLoadedAtlasBundles();

        // Every panel is hidden first, so this method leaves only the chosen one shown. For
        // example, entering with an empty array shows BASE_GAME_PANEL alone.
        Singleton<GameManager>.instance.UIManager.HideAllPanel();
        if(ReserveParameters.Length > 0)
            Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)ReserveParameters[0]);
        else
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BASE_GAME_PANEL);


        // The lookup runs only while GB is null, so re-entering reuses the earlier reference.
        // Because GameBase is a Unity object, a destroyed instance also compares equal to null and
        // triggers a fresh search.
        if(GB == null)
            GB = GameObject.FindObjectOfType<GameBase>();
    }
    
    /// <summary>
    /// Applies the level quality options. The level index argument is not used.
    /// </summary>
    void OnLevelWasLoaded(int iLevelIndex)
    {
        OptionManager.ApplyLevelQualityOptions();
    }
   
    /// <summary>
    /// Returns bundle names for the stage in GamedataManager's last selected dungeon. Entries are
    /// added directly or by GameLoadingPanel loaders that receive the list to fill. When
    /// bBundleLoad is false the list comes back empty, but the UI atlas reset at the end still
    /// runs.
    /// </summary>
    public static List<string> SetStateUsableBundles()
    {
        // Bundles is the result. tempBundles only collects distinct summon-monster class
        // resources, which are handed to the summon loader after every character is processed.
        List<string> Bundles = new List<string>();
        List<string> tempBundles = new List<string>();

        if(Singleton<GameManager>.instance.bBundleLoad == true)
        {
            // The stage resource is added as the first entry. It is also registered as a scene
            // bundle through AddSceneBundle.
            if(Bundles.Contains(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource)  == false)
            {
                Bundles.Add(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource);

                Singleton<GameManager>.instance.GamedataManager.AddSceneBundle(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource);
            }

            // Dungeon types 4001, 1701 and 1901 take the opposing team from GamedataManager's
            // received data. Types 1101, 1201 and every other type build enemies from tables
            // instead.
            if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 4001 || 
                Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1701 || 
                Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1901)
            {
                // Type 1701 or 1901 takes the team from GetPvpVersusData, and 4001 takes it from
                // the opponent teams in GetSpiritSanctumLickAck. The outer condition guarantees
                // that one of the two assignments runs.
                Opponent playerTeams = null;
                if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1701 || Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1901)
                {
                    playerTeams = Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData();                    
                }
                else if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 4001)
                {
                    playerTeams = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams;
                }

                // Each opponent slot yields its class bundle from group, grade and costume id. Its
                // summon monsters are then found through its active skills and passive auras.
                foreach (Character c in playerTeams.slots)
                {
                    LDCharacterProperty charProp = new LDCharacterProperty(c.charGrp, c.grade, c.costume.id);

                    // Opponent bundles enter Bundles through the loader, which is passed the list
                    // itself.
                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    // Active keys are skill indices stored as strings and must parse as Int64, or
                    // Parse throws. Each skill is built at the level recorded in the slot.
                    foreach (string key in c.active.Keys)
                    {
                        LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(System.Int64.Parse(key), c.active[key].level);

                        // For a summon skill, Skill_MainValue is parsed as the Skill_Summon row
                        // index, so it must be numeric too. A lookup that returns no row is
                        // skipped.
                        if (skillProp.Skill_Type == "SKILL_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                            if(skillData != null)
                            {
                                // Summon monsters are built with costume 0. A class resource
                                // already in tempBundles is not added again, so two skills
                                // summoning the same monster load it once.
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                    foreach (string key in c.passive.Keys)
                    {
                        // Passive keys are aura indices parsed as Int64. Key 0 is skipped, and the
                        // rest are built at the slot's passive level.
                        long _key = System.Int64.Parse(key);
                        if(_key == 0) continue;
                        int _value = c.passive[key].level;
                        LDAuraSkillProperty auraProp = new LDAuraSkillProperty(_key, _value);
                        // For a summon aura, the first element of Value is parsed as the
                        // Skill_Summon row index.
                        if (auraProp.Type == "AURA_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                }       
            }
            else if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1101)
            {
                // Type 1101 looks up mobs by the stage's StageOrder. A null or empty result adds
                // no character bundles at all.
                RowDataContainer.ImmotalTempleMob.DataSegment[] mobs = TableManager.GetImmotalTempleMobByAttribute(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder);

                if(mobs != null && mobs.Length > 0)
                {
                    for (int i = 0; i < mobs.Length; i++)
                    {
                        LDCharacterProperty charProp = new LDCharacterProperty(mobs[i].MonsterGroupID, mobs[i].Evolution_Grade, 0);

                        // Mob bundles pass false as the second loader argument, where every other
                        // character bundle in this method passes true.
                        GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, false, Bundles);

                        // Char_Skill rows are read for the mob group up to MonsterSkillValue.
                        // SkillType 1 rows are built as skills and 2 as auras, both at level 1;
                        // other types are ignored.
                        RowDataContainer.Char_Skill.DataSegment[] skills = TableManager.GetCharSkillsByBelowItemAdvance(mobs[i].MonsterGroupID, mobs[i].MonsterSkillValue);

                        for (int j = 0; j < skills.Length; j++)
                        {
                            if(skills[j].SkillType == 1)
                            {
                                int skillLevel = 1;
                                
                                LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(skills[j].skill_index, skillLevel);
                                if(skillProp.Skill_Type == "SKILL_SUMMON")
                                {
                                    RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                                    if(skillData != null)
                                    {
                                        LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                        if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                        {
                                            tempBundles.Add(summonCharProp.ClassResource);
                                        }
                                    }
                                }
                            }
                            else if(skills[j].SkillType == 2)
                            {
                                int auraLevel = 1;
                                LDAuraSkillProperty auraProp = new LDAuraSkillProperty(skills[j].skill_index, auraLevel);
                                if (auraProp.Type == "AURA_SUMMON")
                                {
                                    RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                                    if(skillData != null){
                                        LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                        if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                        {
                                            tempBundles.Add(summonCharProp.ClassResource);
                                        }
                                    }
                                }
                            }
                        }

                        // MobSkill lists extra skill indices. Zeros are skipped, and the rest are
                        // built at level 1 and checked for summons the same way.
                        foreach (long _skill in mobs[i].MobSkill)
                        {
                            if(_skill == 0) continue;
                            LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(_skill, 1);
                            if(skillProp.Skill_Type == "SKILL_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1201)
            {
                // Type 1201 takes every tutorial intro character row, then the stage's link-info
                // monsters. Link-info monsters are handled as in the final branch but without its
                // Char_Skill rows.
                Tutorial_Intro_ChaData.DataSegment[] charData = TableManager.GetTutorialIntroChaDatasArray();

                foreach (Tutorial_Intro_ChaData.DataSegment c in charData)
                {
                    LDCharacterProperty charProp = new LDCharacterProperty(c.Evolution_Group_Index, c.Grade, 0);

                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    // Skill2 and Skill3 are each checked only when non-zero, at their own
                    // SkillLevel2 and SkillLevel3.
                    if(c.Skill2 != 0)
                    {
                        LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(c.Skill2, c.SkillLevel2);

                        if (skillProp.Skill_Type == "SKILL_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                            if(skillData != null)
                            {
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                    if(c.Skill3 != 0)
                    {
                        LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(c.Skill3, c.SkillLevel3);

                        if (skillProp.Skill_Type == "SKILL_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                            if(skillData != null)
                            {
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                    // The Aura collection is walked by advancing its enumerator exactly Count
                    // times. Each pair supplies an aura index as Key and its level as Value, and
                    // key 0 is skipped.
                    var wut = c.Aura.GetEnumerator();

                    for (int i = 0; i < c.Aura.Count; i++)
                    {
                        wut.MoveNext();
                    
                        if (wut.Current.Key == 0) continue;
                        LDAuraSkillProperty auraProp = new LDAuraSkillProperty(wut.Current.Key, wut.Current.Value);
                        if (auraProp.Type == "AURA_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }
                }

                // Link-info rows for the stage ID give further monsters, each loaded by
                // MonsterGroupID and Monster_Rank with costume 0.
                RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);

                foreach (LinkInfo.DataSegment linkInfo in linkInfos)
                {
                    LDCharacterProperty charProp = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank, 0);
                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    // Monster_Skill maps skill index to level, and Monster_Aura below maps aura
                    // index to level. Key 0 is skipped in both.
                    foreach (long _skill in linkInfo.Monster_Skill.Keys)
                    {
                        if(_skill == 0) continue;
                        LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(_skill, linkInfo.Monster_Skill[_skill]);
                        if(skillProp.Skill_Type == "SKILL_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                    foreach (long _key in linkInfo.Monster_Aura.Keys)
                    {
                        if(_key == 0) continue;
                        LDAuraSkillProperty auraProp = new LDAuraSkillProperty(_key, linkInfo.Monster_Aura[_key]);
                        if (auraProp.Type == "AURA_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // Every other dungeon type draws its enemies only from the stage's link-info rows.
                RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);

                foreach (LinkInfo.DataSegment linkInfo in linkInfos)
                {
                    LDCharacterProperty charProp = new LDCharacterProperty(linkInfo.MonsterGroupID, linkInfo.Monster_Rank, 0);

                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    // Char_Skill rows up to MonsterSkillValue are built at the row's MonsterLevel,
                    // whereas type 1101 uses level 1. Monster_Skill and Monster_Aura are then
                    // scanned as in type 1201.
                    RowDataContainer.Char_Skill.DataSegment[] skills = TableManager.GetCharSkillsByBelowItemAdvance(linkInfo.MonsterGroupID, linkInfo.MonsterSkillValue);

                    for (int j = 0; j < skills.Length; j++)
                    {
                        if(skills[j].SkillType == 1)
                        {
                            int skillLevel = linkInfo.MonsterLevel;
                            LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(skills[j].skill_index, skillLevel);
                            if(skillProp.Skill_Type == "SKILL_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                                if(skillData != null)
                                {
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                        else if(skills[j].SkillType == 2)
                        {
                            int auraLevel = linkInfo.MonsterLevel;
                            LDAuraSkillProperty auraProp = new LDAuraSkillProperty(skills[j].skill_index, auraLevel);
                            if (auraProp.Type == "AURA_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                    }

                    foreach (long _skill in linkInfo.Monster_Skill.Keys)
                    {
                        if(_skill == 0) continue;
                        LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(_skill, linkInfo.Monster_Skill[_skill]);
                        if(skillProp.Skill_Type == "SKILL_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }

                    foreach (long _key in linkInfo.Monster_Aura.Keys)
                    {
                        if(_key == 0) continue;
                        LDAuraSkillProperty auraProp = new LDAuraSkillProperty(_key, linkInfo.Monster_Aura[_key]);
                        if (auraProp.Type == "AURA_SUMMON")
                        {
                            RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                            if(skillData != null){
                                LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                {
                                    tempBundles.Add(summonCharProp.ClassResource);
                                }
                            }
                        }
                    }
                }
            }

            // This begins the player's own side. Type 1901 reads the saved character list for the
            // chosen team, and every other type reads the current selection.
            if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == 1901)
            {
                // The key joins the dungeon ID and the team index as strings; for example, dungeon
                // 50 with team 2 gives "502".
                string key = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString();
                foreach (string id in Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(key))
                {
                    // Saved entries are character group indices stored as strings and must parse
                    // as int. Each is resolved to the player's character data through
                    // NetdataManager.
                    int charGrpIdx = int.Parse(id);

                    Protocol.Character c = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrpIdx);

                    LDCharacterProperty charProp = new LDCharacterProperty(charGrpIdx, c.grade, c.costume.id);

                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    // Skills come from Char_Skill rows up to the character's itemAdvance, at the
                    // skill and aura levels NetdataManager reports for that group.
                    RowDataContainer.Char_Skill.DataSegment[] skills = TableManager.GetCharSkillsByBelowItemAdvance(c.charGrp, c.itemAdvance);

                    for (int j = 0; j < skills.Length; j++)
                    {
                        if(skills[j].SkillType == 1)
                        {
                            // In this branch levels always come from the player's own data, with
                            // no replay override.
                            int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(c.charGrp, skills[j].skill_index);
                            LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(skills[j].skill_index, skillLevel);
                            if(skillProp.Skill_Type == "SKILL_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                        else if(skills[j].SkillType == 2)
                        {
                            int auraLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(c.charGrp, skills[j].skill_index);
                            LDAuraSkillProperty auraProp = new LDAuraSkillProperty(skills[j].skill_index, auraLevel);
                            if (auraProp.Type == "AURA_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                    }
                }
            }   
            else
            {
                foreach (int charGrpIdx in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
                {
                    // Each selected group index is resolved to the player's character data before
                    // any replay substitution.
                    Protocol.Character c = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrpIdx);

                    // In replay style the player's character is replaced by the matching attacker
                    // slot of the replay. Grade, costume, itemAdvance and skill levels then come
                    // from the recorded data.
                    if(Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == Const.ReplayFunctionStyle.Replay)
                    {
                        // The replay index is the multi-PVP team index minus one when the dungeon
                        // mode is 1901, else 0. For example, team index 2 selects replay[1].
                        int currModeSelectIdx = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901 ? Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() -1 : 0;
                        ReplayGame replayGame = Singleton<GameManager>.instance.NetdataManager.GetReplayData().replay[currModeSelectIdx];
                        // List.Find yields null when no attacker slot has this group index.
                        c = replayGame.atk.slots.Find(x => x.charGrp == charGrpIdx);
                    }

                    LDCharacterProperty charProp = new LDCharacterProperty(charGrpIdx, c.grade, c.costume.id);

                    GameLoadingPanel.LoadCharacterBundle(charProp.ClassResource, true, Bundles);

                    RowDataContainer.Char_Skill.DataSegment[] skills = TableManager.GetCharSkillsByBelowItemAdvance(c.charGrp, c.itemAdvance);

                    for (int j = 0; j < skills.Length; j++)
                    {
                        if(skills[j].SkillType == 1)
                        {
                            int skillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(c.charGrp, skills[j].skill_index);
                            
                            if(Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == Const.ReplayFunctionStyle.Replay)
                            {
                                // During a replay, the level is looked up in the slot's active map
                                // using the skill index as a string. It falls back to 1 when the
                                // key is absent.
                                skillLevel = c.active.ContainsKey(skills[j].skill_index.ToString()) ? c.active[skills[j].skill_index.ToString()].level : 1;
                            }

                            LDSkillProperty skillProp = PropertyGenerator.GenerateSkillProperty(skills[j].skill_index, skillLevel);
                            if(skillProp.Skill_Type == "SKILL_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(skillProp.Skill_MainValue));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                        else if(skills[j].SkillType == 2)
                        {
                            int auraLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(c.charGrp, skills[j].skill_index);
                            if(Singleton<GameManager>.instance.GamedataManager.GetReplayFuncStyle() == Const.ReplayFunctionStyle.Replay)
                            {
                                // Auras follow the same rule through the slot's passive map, again
                                // defaulting to 1.
                                auraLevel = c.passive.ContainsKey(skills[j].skill_index.ToString()) ? c.passive[skills[j].skill_index.ToString()].level : 1;
                            }

                            LDAuraSkillProperty auraProp = new LDAuraSkillProperty(skills[j].skill_index, auraLevel);
                            if (auraProp.Type == "AURA_SUMMON")
                            {
                                RowDataContainer.Skill_Summon.DataSegment skillData = TableManager.GetSkillSummonByIndex(System.Int64.Parse(auraProp.Value[0]));
                                if(skillData != null){
                                    LDCharacterProperty summonCharProp = new LDCharacterProperty(skillData.Monster_GroupIndex, skillData.Monster_Grade, 0);
                                    if(summonCharProp != null && tempBundles.Contains(summonCharProp.ClassResource) == false)
                                    {
                                        tempBundles.Add(summonCharProp.ClassResource);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Summon bundles are loaded only after all characters are processed, once per distinct
            // class resource collected above.
            for (int i = 0; i < tempBundles.Count; i++)
            {
                GameLoadingPanel.LoadSummonCharacterBundle(tempBundles[i], true, Bundles);
            }

            // Three shared bundles are appended last, each only if nothing earlier has already put
            // it in the list.
            if(Bundles.Contains("Effects_Sharing") == false)
            {
                Bundles.Add("Effects_Sharing");
            }

            if(Bundles.Contains("Atlas_Common") == false)
            {
                Bundles.Add("Atlas_Common");
            }
            
            if(Bundles.Contains("Atlas_InGame") == false)
            {
                Bundles.Add("Atlas_InGame");
            }
        }
        
        // This runs whether or not bundle loading is on: the UI atlas list is emptied and refilled
        // with the common and in-game atlas paths.
        Singleton<GameManager>.instance.UIManager.ClearAtlasList();
        Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Common");
        Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/InGame");

        // The list holds no entries when bBundleLoad is false.
        return Bundles;
    }

}
