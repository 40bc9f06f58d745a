/*
 * Static helpers for a Unity client, all reading shared state through the GameManager singleton.
 * The language helpers store the chosen language under the PlayerPrefs key "LD_Language":
 * SetLanguage writes it and GetLanguage reads it back, falling back to a default. UseSkillSummon
 * builds summoned combatants in two passes: it spawns each pawn and gives it table stats, gear and
 * skills, then attaches every pawn to the summoner's controller and scales it for PVP. Crash text
 * collects under "CrashInfos"; AddCrashLog appends to it and GetCrashLog drains it. The rest
 * covers account-service calls, notification panels, a popup queue, vector rotation and spirit
 * grade icons, labels and colours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Welmeza.Platform;
using Welmeza.DataObject;
using Welmeza;
using LitJson;

public partial class Util
{
    /// <summary>
    /// Searches the Equipment_Improvement rows first and then the Materials_Improvement rows, and
    /// returns the count from the first row whose Material dictionary has materialItem.ID as a key.
    /// When the ID appears in both tables, the Equipment_Improvement value wins. The result is 0
    /// when no row lists the item.
    /// </summary>
    public static int GetMaterialNeedCount(int groupIndex, RowDataContainer.ItemList.DataSegment materialItem)
    {
        RowDataContainer.Equipment_Improvement tEquipmentListTable = (RowDataContainer.Equipment_Improvement)Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement");
        // Rows are checked in the order GetDataUnitsToArray gives them, so if several rows list
        // the same material, only the first match counts.
        foreach(RowDataContainer.Equipment_Improvement.DataSegment tData in tEquipmentListTable.GetDataUnitsToArray())
        {

            if (tData.Material.ContainsKey(materialItem.ID))
            {
                return tData.Material[materialItem.ID];
            }
        }

        RowDataContainer.Materials_Improvement tMaterialListTable = (RowDataContainer.Materials_Improvement)Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement");
        foreach (RowDataContainer.Materials_Improvement.DataSegment tData in tMaterialListTable.GetDataUnitsToArray())
        {

            if (tData.Material.ContainsKey(materialItem.ID))
            {
                return tData.Material[materialItem.ID];
            }
        }

        // Reached only when neither table mentions the material.
        return 0;
    }

    /// <summary>
    /// Returns the saved language, or GetDefaultLanguage when nothing is saved. Every call also
    /// applies that language's fonts through FontManager, so calling it has a visible effect. The
    /// default is not written back to PlayerPrefs, so it is worked out again on each call until
    /// SetLanguage stores a value.
    /// </summary>
    public static LANGUAGE_TYPE GetLanguage()
    {
        // int.MaxValue marks a missing key, because PlayerPrefs returns the given default when the
        // key was never set.
        int iLanguageType = PlayerPrefs.GetInt("LD_Language", int.MaxValue);
        if (iLanguageType == int.MaxValue)
        {
            iLanguageType = (int)GetDefaultLanguage();
        }
		FontManager.SetFontsByLanguage((LANGUAGE_TYPE)iLanguageType);
        return (LANGUAGE_TYPE)iLanguageType;
    }

    public static string GetLanguageString()
    {
        return EnumUtility.GetEnumNameByType<LANGUAGE_TYPE>(Singleton<GameManager>.instance.CurLanguageType);
    }

    /// <summary>
    /// Maps each language to the localized label shown in the language picker. It must stay the
    /// exact reverse of GetLanguageByUIString. Note that JPN uses AO_UI_23 while CHN and TW use
    /// AO_UI_21 and AO_UI_22. Any other enum value gets the KOR label.
    /// </summary>
    public static string GetLanguageUIString(LANGUAGE_TYPE type)
    {
        switch (type)
        {
            case LANGUAGE_TYPE.KOR:
                return TableManager.ParseUICode("AO_UI_19");
            case LANGUAGE_TYPE.ENG:
                return TableManager.ParseUICode("AO_UI_20");
            case LANGUAGE_TYPE.JPN:
                return TableManager.ParseUICode("AO_UI_23");
            case LANGUAGE_TYPE.CHN:
                return TableManager.ParseUICode("AO_UI_21");
            case LANGUAGE_TYPE.TW:
                return TableManager.ParseUICode("AO_UI_22");
            default:
                return TableManager.ParseUICode("AO_UI_19");
        }
    }

    /// <summary>
    /// Reverse lookup that compares str against each label in the current UI language, so str must
    /// come from GetLanguageUIString under the same table state. str must not be null, because
    /// str.Equals is called on it.
    /// </summary>
    public static LANGUAGE_TYPE GetLanguageByUIString(string str)
    {
        if (str.Equals(TableManager.ParseUICode("AO_UI_19")))
        {
            return LANGUAGE_TYPE.KOR;
        }
        else if (str.Equals(TableManager.ParseUICode("AO_UI_20")))
        {
            return LANGUAGE_TYPE.ENG;
        }
        else if (str.Equals(TableManager.ParseUICode("AO_UI_23")))
        {
            return LANGUAGE_TYPE.JPN;
        }
        else if (str.Equals(TableManager.ParseUICode("AO_UI_21")))
        {
            return LANGUAGE_TYPE.CHN;
        }
        else if (str.Equals(TableManager.ParseUICode("AO_UI_22")))
        {
            return LANGUAGE_TYPE.TW;
        }
        // Text that matches no label falls back to KOR, the same fallback GetLanguageUIString
        // uses.
        return LANGUAGE_TYPE.KOR;
    }

    public static LANGUAGE_TYPE GetDefaultLanguage()
    {
        // Device country is used only with global language on and the WELMEZA platform. Otherwise
        // global builds use KOR. Without global language, the current game language is kept.
        if (Singleton<GameManager>.instance.bGlobalLanguage)
        {
            if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
            {
                return NativeUtil.GetDeviceCountry();
            }
            else
            {
                return LANGUAGE_TYPE.KOR;
            }
        }
        return Singleton<GameManager>.instance.CurLanguageType;
    }

    /// <summary>
    /// Updates the in-memory language and the saved preference together. Fonts are not changed
    /// here; they change the next time GetLanguage runs.
    /// </summary>
    public static void SetLanguage(LANGUAGE_TYPE language)
    {
        Singleton<GameManager>.instance.CurLanguageType = language;
        PlayerPrefs.SetInt("LD_Language", (int)language);
    }

    /// <summary>
    /// Compares two arrays by length first and then byte by byte, stopping at the first difference.
    /// Two empty arrays are equal, and a null argument throws when .Length is read.
    /// </summary>
    public static bool IsSameValueBytes(byte[] a, byte[] b)
    {
        if (a.Length != b.Length)
        {
            return false;
        }
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Spawns SummonCount pawns from the Skill_Summon row SummonIndex and returns them. If the row
    /// is missing, the result is an empty array. Each pawn is placed near the summoner and gets
    /// stats from iGrade and iLevel. When CharInfo is a WELVAVEX.Character or
    /// WELVAVEX.Opponent.Character, that character's equipment, jewels and spirit are added to the
    /// pawn's stats, scaled by the row's Equipment_C. Skills and auras come from the row. A second
    /// pass attaches the pawns to the summoner's team controller and applies the PVP multipliers.
    /// </summary>
    public static LDPlayerController[] UseSkillSummon(int SummonCallType, long SummonCallID, long SummonIndex, int iGrade, int iLevel, LDPlayerController Summoner, int SummonCount, object CharInfo = null)
    {
        RowDataContainer.Skill_Summon.DataSegment data = TableManager.GetSkillSummonByIndex(SummonIndex);
        List<LDPlayerController> summonList = new List<LDPlayerController>();

        if (data != null)
        {
            // summon monster id can be duplicated
            // instead of duplication, add random position
            for (int i = 0; i < SummonCount; i++)
            {
                // The same property object feeds the character model, the base stats and the
                // scale, so monster group and grade come only from the summon row. iGrade and
                // iLevel affect stats, not the model.
                LDCharacterProperty tmpProperty = new LDCharacterProperty((int)data.Monster_GroupIndex, data.Monster_Grade);
                GameObject obj = CharacterGenerator.GenerateCharacter(tmpProperty, null);
                // The pawn's position starts at the summoner's position and is offset from there.
                Vector3 pos = Summoner.GetPawnPosition();
                // The agent stays off while the transform is placed and the pawn is possessed. It
                // is switched back on near the end of this iteration.
                obj.GetComponent<NavMeshAgent>().enabled = false;
                // Team 1 spawns 2 units ahead on +z; every other team spawns 2 units on -z.
                if (Summoner.GetLDPawnStat().TeamNumber != 1)
                {
                    pos.z = pos.z - 2f;
                }
                else
                {
                    pos.z = pos.z + 2f;
                }
                // With an even count, odd indices step left and even indices step right by i/3 +
                // 1. For SummonCount 2, i=0 moves +1.0 and i=1 moves about -1.33.
                if (SummonCount % 2 == 0)
                {
                    if (i % 2 == 1)
                    {
                        pos.x = pos.x - ((float)i / 3f + 1.0f);
                    }
                    else
                    {
                        pos.x = pos.x + ((float)i / 3f + 1.0f);
                    }
                }
                else
                {
                    // With an odd count, pawns are spread 1.5 units apart around the centre. For
                    // SummonCount 3, count/2 is 1.5, so i=0,1,2 get offsets +2.25, +0.75 and
                    // -0.75.
                    pos.x = pos.x - 1.5f * ((float)i - ((float)SummonCount / 2f));
                }
                // Adds a small random x/z jitter from GetRandomValue(0.01f, 0.1f), so pawns with
                // the same layout offset do not sit on exactly the same spot.
                obj.transform.position = pos + Variable.GetVector3(Util.GetRandomValue(0.01f, 0.1f), 0f, Util.GetRandomValue(0.01f, 0.1f));
                // Final scale is the model's ingamescale multiplied by the summon row's
                // Monster_Scale.
                obj.transform.localScale = Vector3.one * tmpProperty.ingamescale * data.Monster_Scale;
                obj.transform.eulerAngles = Summoner.GetPawnTransform().eulerAngles;
                LDPlayerController tonModel = new LDPlayerController();
                tonModel.skillController = new LDSkillController();
                tonModel.skillController.Initialize(tonModel);
                tonModel.affectorController = new LDAffectorsController();
                tonModel.affectorController.Initialize(tonModel);
                // Each pawn gets its own summon gid. That gid goes into the stat info and into the
                // battle record that ties the pawn to the summoner's Gid and the call type and ID.
                int p2pIndex = Singleton<GameManager>.instance.GamedataManager.GetSummonGid();
                tonModel.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(tmpProperty, iGrade, iLevel, p2pIndex));
                Singleton<GameManager>.instance.GamedataManager.AddBattleRecord(Summoner.GetLDPawnStat().Gid, 0, 0, SummonCallType, SummonCallID, p2pIndex, (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime());
                tonModel.GetLDPawnStat().SummonerGroupIdx = Summoner.GetLDPawnStat().GroupIdx;

                ////////////////////////////////// Apply Equipment & Jewel Info ////////////////////////////////////////////////
                if (CharInfo != null)
                {
                    WELVAVEX.Character LDChar = null;
                    WELVAVEX.Opponent.Character LDOpponentChar = null;
                    LDCharacterProperty tProperty = null;

                    // Only these two record types are handled. They supply group, grade and
                    // costume for tProperty, and tProperty picks the equipment branch below.
                    if (CharInfo is WELVAVEX.Character)
                    {
                        LDChar = CharInfo as WELVAVEX.Character;
                        tProperty = new LDCharacterProperty(LDChar.charGrp, LDChar.grade, LDChar.costume.id);
                    }
                    else if (CharInfo is WELVAVEX.Opponent.Character)
                    {
                        LDOpponentChar = CharInfo as WELVAVEX.Opponent.Character;
                        tProperty = new LDCharacterProperty(LDOpponentChar.charGrp, LDOpponentChar.grade, LDOpponentChar.costume.id);
                    }

                    
                    // Equipment225
                    switch ((CHARACTER_TYPE)tProperty.Hero)
                    {
                         //Hero Character의 장비정보
                         case CHARACTER_TYPE.HERO:

                             // Parts 1 to 6 are each looked up in Equipment_Parts. A part's base
                             // and advance values are added together, multiplied by the summon
                             // row's Equipment_C, and applied to that part's StatC stat.
                             for (int nParts = 1; nParts <= 6; nParts++)
                             {
                                 RowDataContainer.Equipment_Parts.DataSegment tBaseEquipmentPartsData = TableManager.GetEquipmentPartsByPartID(nParts);
                                 int nStatGrade = GetEquipPartDataStatValue(tProperty, tBaseEquipmentPartsData.StatC);

                                 float tValue = 0;
                                 if (LDChar != null)
                                 {
                                     tValue = GetEquipPartDataResultValue(LDChar, nParts, nStatGrade, tBaseEquipmentPartsData.UpgradeIndex);
                                     tValue += GetEquipAdvanceResultValue(LDChar, nParts, nStatGrade);
                                 }
                                 else if (LDOpponentChar != null)
                                 {
                                     tValue = GetEquipPartDataResultValue(LDOpponentChar, nParts, nStatGrade, tBaseEquipmentPartsData.UpgradeIndex);
                                     tValue += GetEquipAdvanceResultValue(LDOpponentChar, nParts, nStatGrade);
                                 }

                                 // 장비로 올라간 능력치에 % 적용
                                 tValue = tValue * data.Equipment_C;
                                 tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(tBaseEquipmentPartsData.StatC), tValue, true);

                             }

                             break;

                         //Fellow Character의 장비정보
                        case CHARACTER_TYPE.FELLOW:
                         // Same per-part calculation as the HERO branch. Character types other
                         // than HERO and FELLOW get no equipment bonus.
                         for (int nParts = 1; nParts <= 6; nParts++)
                         {
                             RowDataContainer.Equipment_Parts.DataSegment tBaseEquipmentPartsData = TableManager.GetEquipmentPartsByPartID(nParts);
                             int nStatGrade = GetEquipPartDataStatValue(tProperty, tBaseEquipmentPartsData.StatC);

                             float tValue = 0;
                             if (LDChar != null)
                             {
                                 tValue = GetEquipPartDataResultValue(LDChar, nParts, nStatGrade, tBaseEquipmentPartsData.UpgradeIndex);
                                 tValue += GetEquipAdvanceResultValue(LDChar, nParts, nStatGrade);
                             }
                             else if (LDOpponentChar != null)
                             {
                                 tValue = GetEquipPartDataResultValue(LDOpponentChar, nParts, nStatGrade, tBaseEquipmentPartsData.UpgradeIndex);
                                 tValue += GetEquipAdvanceResultValue(LDOpponentChar, nParts, nStatGrade);
                             }

                             // 장비로 올라간 능력치에 % 적용
                             tValue = tValue * data.Equipment_C;
                             tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(tBaseEquipmentPartsData.StatC), tValue, true);
                         }
                         break;
                    }


                    // Jewel225
                    IEnumerable<WELVAVEX.Jewel> jewels = null;
                    // Jewels come from whichever record type was passed. Each jewel adds a
                    // level-based Main_Status value and a superGrade-based Ability value.
                    if (LDChar != null)
                    {
                        jewels = LDChar.jewels.Values;
                    }
                    else if (LDOpponentChar != null)
                    {
                        jewels = LDOpponentChar.jewels.Values;
                    }

                    // Jewels whose idx has no JewelStatus row are skipped.
                    foreach (WELVAVEX.Jewel jewel in jewels)
                    {
                        RowDataContainer.JewelStatus.DataSegment data2 = TableManager.GetJewelStatusByIndex(jewel.idx);
                        if (data2 == null)
                        { continue; }

                        // Main_Status
                        float nValue = GetJewelDataMainResultValue(jewel.idx, jewel.level);
                        tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(data2.Main_Status), nValue, true);

                        // Ability
                        nValue = GetJewelDataSubResultValue(jewel.idx, jewel.superGrade);
                        tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(data2.Ability), nValue, true);
                    }

                    
                    // Spirit225
                    if (LDChar != null && LDChar.spirit != null)
                    {
                        // Spirit bonuses apply only to the player's own WELVAVEX.Character, never
                        // to an opponent record. A main stat from group, grade and level is added,
                        // then a sub stat from group and grade.
                        WELVAVEX.Spirit spirit = LDChar.spirit;
                        RowDataContainer.Spirit.DataSegment data2 = TableManager.GetSpiritByGroup_Grade(spirit.group, spirit.grade);
                        if (data2 != null)
                        {
                            // Main_Status
                            float nValue = GetSpiritDataMainResultValue(spirit.group, spirit.grade, spirit.level);
                            tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(data2.Main_Status), nValue, true);

                            // Ability
                            nValue = GetSpiritDataSubResultValue(spirit.group, spirit.grade);
                            tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(data2.Sub_Status), nValue, true);

                            // Awakening options add one more stat each. A zero entry marks an
                            // empty slot, and indices with no SpiritAwakenAbility row are skipped.
                            if (spirit.option != null)
                            {
                                for (int j = 0; j < spirit.option.Count; j++)
                                {
                                    if (spirit.option[j] == 0)
                                    { continue; }
                                    RowDataContainer.SpiritAwakenAbility.DataSegment tDataAbility = TableManager.GetSpiritAwakenAbilityByIndex(spirit.option[j]);
                                    if (tDataAbility == null)
                                    { continue; }

                                    nValue = GetSpiritDataAbilityResultValue(tDataAbility.Index);
                                    tonModel.GetLDPawnStat().ApplyData(TypeConverter.ConvertType(tDataAbility.Awaken_Ability), nValue, true);
                                }
                            }
                        }

                    }
                }


                // Monster_MySkillIndex like MY_SKILL_MMO
                int iSkillCount = 0;
                // Skill ID 0 marks an empty entry. iSkillCount only advances for real skills, so
                // skill slots are filled 0, 1, 2 and so on with no gaps.
                foreach (var skillIndex in data.Monster_Skill)
                {
                    if (skillIndex == 0)
                    {
                        continue;
                    }
                    var table = TableManager.GetSkillBySkillID(skillIndex);
                    var ApplyTable = TableManager.GetSkillApplyByApplyID(table.ApplyID);
                    int iSkillLevel = 1;

                    // Skills whose apply table has Type 2 stay at level 1; every other skill takes
                    // the level passed to the summon.
                    if (ApplyTable.Type != 2) 
                    {
                        iSkillLevel = iLevel;
                    }

                    LDSkillProperty property = PropertyGenerator.GenerateSkillProperty(skillIndex, iSkillLevel);
                    // The slot's agent type is resolved at runtime with Type.GetType from the
                    // property's Skill_Type string.
                    LDUsableSlotAgent usableSlot = tonModel.skillController.RegisterEntity(iSkillCount, Type.GetType(property.Skill_Type), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    usableSlot.SetProperty(new LDSkillPropertyContainerContoller(property));

                    iSkillCount++;
                }

                // Monster_Aura_Skill like MY_AURA_MMO
                if (data.Monster_Aura_Skill != null)
                {
                    // Auras are optional. Each non-zero aura index is created at the summon level.
                    foreach (var auraIndex in data.Monster_Aura_Skill)
                    {
                        if (auraIndex == 0)
                        {
                            continue;
                        }
                        int iLevel2 = iLevel;
                        AuraGenerator.GenerateAura(auraIndex, iLevel2, tonModel);
                    }
                }

                // Remembers the final spawn point, including the jitter-free layout offset, as the
                // pawn's default position.
                tonModel.DefaultPosition = pos;
                Summoner.TController.SpawnedList.Add(tonModel);
                tonModel.OnInitialize();
                // Gid is reset to 0 after OnInitialize has run and before OnPossess.
                tonModel.GetLDPawnStat().Gid = 0;
                tonModel.OnPossess(obj.GetComponent<Pawn>());
                // Only non-team-1 summons get a pawn info UI: elite for iGrade 3 or higher, enemy
                // otherwise. Team 1 summons get none here.
                if (Summoner.GetLDPawnStat().TeamNumber != 1)
                {
                    if(iGrade >= 3)
                    {
                        tonModel.SetPlayerInfoUI(UI_OBJECT.ELITE_PAWN_INFO_UI);
                    }
                    else
                    {
                        tonModel.SetPlayerInfoUI(UI_OBJECT.ENEMY_PAWN_INFO_UI);
                    }
                }
                // Re-enables the agent now that position and possession are set.
                obj.GetComponent<NavMeshAgent>().enabled = true;
                tonModel.GetLDPawn().kLocaleChunk.TextureCache();
                tonModel.bUseAutoSkill = true;
                obj.SetActive(true);

                // An empty Summon_Effect or the text "0" means there is no spawn effect.
                if (!string.IsNullOrEmpty(data.Summon_Effect) && data.Summon_Effect != "0")
                {
                    // The effect is pooled at a far-away point and then attached to the pawn's
                    // locator, so it never shows at its load position.
                    GameObject goEffect = LDResourceManager.LoadBundlePrefabUsingPool(data.Summon_Effect, Variable.GetVector3(1000f, 0f, 1000f), Quaternion.Euler(Vector3.one));
                    if (goEffect != null)
                    {
                        tonModel.GetLDPawn().EFXAttachToLocator(goEffect);
                    }
                }

                summonList.Add(tonModel);
            }

            // This second pass runs only after every pawn exists. Each pawn takes the summoner
            // controller's team number, is initialised on that controller, finalises its skills
            // and goes idle.
            for (int i = 0; i < summonList.Count; i++)
            {
                summonList[i].bRegistSkillUI = false;
                summonList[i].GetLDPawnStat().TeamNumber = Summoner.TController.TeamNumber;
                summonList[i].Init(Summoner.TController);
                summonList[i].skillController.AddSkillDone();
                summonList[i].Idle();

                // In PVP modes HP, ATK and DEF are applied again as current value × table
                // constant, this time with the ApplyData flag false. Dungeon mode 1901 reads the
                // TEAMPVP_ constants; the other PVP modes read the PVP_ constants.
                if (IsPVPGame(-1))
                {
                    if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == 1901)
                    {
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, summonList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, summonList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, summonList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
                    }
                    else
                    {
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, summonList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, summonList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
                        summonList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, summonList[i].GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
                    }
                    
                }
            }
        }

        return summonList.ToArray();
    }
    
    /// <summary>
    /// Reports whether a dungeon mode counts as PVP: 1701, 1901 and 4001 do, and every other mode
    /// does not.
    /// </summary>
    public static bool IsPVPGame(int dungeonMode = -1)
    {
    	// -1 is a marker meaning "use the current dungeon mode from GamedataManager".
    	if(dungeonMode == -1)
    	{
    		dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
    	}
        switch (dungeonMode)
        {
        case 1701:
        case 1901:
        case 4001:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// True only when content 1006 is open and the time-gained count for asset 37 has reached that
    /// currency's charge maximum. While the content is locked the result is always false.
    /// </summary>
    public static bool IsSkillPointMax()
    {
        if (!ContentOpenManager.IsUseableContennt(1006))
        {
            return false;
        }
        if (Singleton<GameManager>.instance.NetdataManager.GetTimeGetAssetCount(37) >= Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax(37))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the skill rows at or below the character's itemAdvance. Returns true as soon as one
    /// skill or aura is below its max level, passes the type filters and has a level lower than the
    /// character's level. Example: character level 10 with a skill at level 4 of max 20 gives true.
    /// </summary>
    public static bool HasLevelUpSkill(WELVAVEX.Character character)
    {
        var data = TableManager.GetCharSkillsByBelowItemAdvance(character.charGrp, character.itemAdvance);

        foreach (var table in data)
        {
            int iLevel = 0;
            if (table.SkillType == 1)
            {
                iLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(character.charGrp, table.skill_index);
                // A stored level of 0 counts as level 1, so skills never levelled are still
                // candidates.
                iLevel = iLevel != 0 ? iLevel : 1;
                if (iLevel >= TableManager.GetSkillMaxLevel(table.skill_index))
                {
                    continue;
                }

                var property = PropertyGenerator.GenerateSkillProperty(table.skill_index, iLevel);
                // Skills whose generated property has Type 2 never count as upgradable.
                if (property.Type == 2)
                {
                    continue;
                }
            }
            else if (table.SkillType == 2)
            {
                iLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(character.charGrp, table.skill_index);
                iLevel = iLevel != 0 ? iLevel : 1;
                if (iLevel >= TableManager.GetAuraMaxLevel(table.skill_index))
                {
                    continue;
                }
            }

            // Rows whose SkillType is neither 1 nor 2 leave iLevel at 0 and are skipped by this
            // check.
            if (iLevel != 0 && iLevel < character.level)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Sorts an attack cooldown into three speed labels: 1 or less uses Ability_UI_53, below 2 uses
    /// Ability_UI_54, and 2 or more uses Ability_UI_55. For example, 1.5 gives Ability_UI_54.
    /// </summary>
    public static string GetAttackSpeedParse(float fAttackCoolDown)
    {
        string result = string.Empty;
        if(fAttackCoolDown <= 1)
        {
            result = TableManager.ParseUICode("Ability_UI_53");
        }
        else if (fAttackCoolDown < 2)
        {
            result = TableManager.ParseUICode("Ability_UI_54");
        }
        else
        {
            result = TableManager.ParseUICode("Ability_UI_55");
        }
        return result;
    }


    /// <summary>
    /// Opens the profile view only when the user has exactly one linked service. With zero or
    /// several services, or a null list, the call does nothing.
    /// </summary>
    public static void ShowDradevoUI(DradevoProfileViewType viewType)
    {
        if ((DradevoUser.Instance.Services != null) && (DradevoUser.Instance.Services.Count == 1))
        {
            DradevoSessionManager.ShowViewByType(viewType);
        }
    }

    /// <summary>
    /// bTryLogout blocks any repeat call, and nothing here sets it back to false. The scene reload
    /// to "ReStart" happens only inside the Logout callback, so if the plugin manager is missing or
    /// the session is not open, no logout or reload takes place.
    /// </summary>
    public static void DradevoLogout(bool IsPGSLogout = true)
    {
        if (GameManager.bTryLogout == true)
        {
            return;
        }

        GameManager.bTryLogout = true;
        Debug.Log("=================> KB LOG ##003");

        if (DradevoManager.Instance.PluginManager != null)
        {
            if (DradevoSessionManager.isOpened())
            {
                Debug.Log("==> Logout");
                DradevoSessionManager.Logout(delegate(SessionState state, DradevoException exception)
                {
                    Debug.Log("<== Logout : state =" + state + ", exception =" + exception);
                    // When IsPGSLogout is true, the saved GooglePGSLogin flag is cleared to 0
                    // before the restart scene loads.
                    if (IsPGSLogout == true)
                    {
                        PlayerPrefs.SetInt("GooglePGSLogin", 0);
                    }

                    Debug.Log("=================> KB LOG ##004");
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");

                    Debug.Log("=================> KB LOG ##005");


                });
            }
        }

        Debug.Log("=================> KB LOG ##007");



    }
    
    static LDSystem.LDAction<bool, DradevoException> uw;

    /// <summary>
    /// Shows a network indicator and opens the click-wrap screen. The callback removes the
    /// indicator and then opens the account management view, whatever its success and exception
    /// arguments are. The callback is built once and kept in the static field, so later calls pass
    /// the same delegate instance.
    /// </summary>
    public static void ShowClickWrap()
    {

        Singleton<GameManager>.instance.NetworkManager.AddIndicator(NetworkIndicatorManager.INDICATE_TYPE.NONE);
        if (uw == null)
        {
            uw = (bool success, DradevoException exception) =>
            {
                Singleton<GameManager>.instance.NetworkManager.RemoveIndicator();
                Util.ShowDradevoUI(DradevoProfileViewType.DradevoProfileManageAccount);
            };
        }
        // The indicator added above is removed only inside the callback, so it stays up until the
        // click-wrap screen reports back.
        DradevoSessionManager.ShowClickWrap(uw);
    }

    /// <summary>
    /// Returns the argument unchanged.
    /// </summary>
    public static string GetTypeName(string TypeName)
    {
        return TypeName;
    }

    /// <summary>
    /// Drains all stored crash text. Each Unity CrashReport is formatted as "date.time : text", one
    /// per line, and removed. The text saved by AddCrashLog is appended and its PlayerPrefs entry
    /// cleared. A second call right after returns an empty string.
    /// </summary>
    static public string GetCrashLog()
    {
        string crashInfos = string.Empty;
        foreach (var report in CrashReport.reports)
        {
            crashInfos += report.time.ToShortDateString() + "." + report.time.ToShortTimeString() + " : " + report.text + "\n";
            report.Remove();
        }
        // Saved entries are added after the live reports, still joined by the "//" separator
        // AddCrashLog uses.
        crashInfos += PlayerPrefs.GetString("CrashInfos", string.Empty);
        PlayerPrefs.SetString("CrashInfos", string.Empty);

        // The device identifier prefix is added only when there is crash text, so an empty result
        // stays exactly empty.
        if (!string.IsNullOrEmpty(crashInfos))
        {
            crashInfos = SystemInfo.deviceUniqueIdentifier + " : " + crashInfos; 
        }


        return crashInfos;
    }

    /// <summary>
    /// Appends strData to the saved crash text, putting "//" between entries. Null or empty input
    /// is ignored. For example, "A" followed by "B" is stored as "A//B".
    /// </summary>
    static public void AddCrashLog(string strData)
    {
        if (string.IsNullOrEmpty(strData))
            return;

        try
        {
            string strExistCrashInfos = PlayerPrefs.GetString("CrashInfos", string.Empty);
            if (!string.IsNullOrEmpty(strExistCrashInfos))
            {
                strExistCrashInfos += "//";
            }
            strExistCrashInfos += strData;
            PlayerPrefs.SetString("CrashInfos", strExistCrashInfos);
        }
        catch (Exception) 
        {

            // If reading or writing PlayerPrefs throws, a restart message popup is shown instead
            // of the exception being passed on.
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Error_Restart");
        }
    }

    /// <summary>
    /// Shows a notification panel only in the lobby or in-game app states. In any other state the
    /// message is dropped, not queued.
    /// </summary>
    public static void Notification(string strData)
    {
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY) ||
            (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME))
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NOTIFICATION_PANEL, new BaseUIRelayData(UI_PANEL.NOTIFICATION_PANEL, strData));
        }
    }

    public static void DailyQuestNotification(string strData, int Count, int Total)
    {
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY) ||
            (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME))
        {
            // The panel receives an object array in the order message, Count, Total, and it must
            // read the values in that order.
            object datas = new object[] { strData, Count, Total };
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL, new BaseUIRelayData(UI_PANEL.DAILY_QUEST_NOTIFICATION_PANEL, datas));
        }
    }

    public static void ChatNotification(string strData)
    {
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY) ||
            (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME))
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHAT_NOTIFICATION_PANEL, new BaseUIRelayData(UI_PANEL.CHAT_NOTIFICATION_PANEL, strData));
        }
    }
    
    /// <summary>
    /// Sets the button's visual state and its collider together, so a disabled button also stops
    /// receiving clicks. With bAlphaControl the alpha is set to 1 or 0.4. A UIWidget is added if
    /// the button has none, and it stays on the object afterwards.
    /// </summary>
    public static void SetButtonStatus(UIButton kButton, bool bEnable, bool bAlphaControl = false)
    {
        kButton.state = bEnable == true ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;

        if (bAlphaControl == true)
        {
            UIWidget kUIWidget = kButton.GetComponent<UIWidget>();
            if (kUIWidget == null)
            {
                kUIWidget = kButton.gameObject.AddComponent<UIWidget>();
            }
            kUIWidget.alpha = bEnable == true ? 1f : 0.4f;
        }

        // Buttons with no collider only change their look.
        Collider kCollider = kButton.GetComponent<Collider>();
        if (kCollider != null)
        {
            kCollider.enabled = bEnable;
        }
    }

    /// <summary>
    /// Shows the list's entries one popup at a time, starting with the head entry. The OK handler
    /// runs the entry's OkCallback once and clears it, then removes the head. After that it either
    /// recurses to the next entry or empties the whole list when isOkClickCheckStop was set. The
    /// caller's list is changed in place, and an empty list does nothing.
    /// </summary>
    public static void ProcessLDMessageCheckData(List<LDMessageCheckData> checkDataList)
    {
        if (checkDataList.Count > 0)
        {
            // MessageCode takes priority over MessageBuyCode when both are set.
            if (checkDataList[0].MessageCode != null)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode(
                    checkDataList[0].MessageCode,
                    checkDataList[0].replaceDatas,
                    delegate()
                    {
                        if (checkDataList[0].OkCallback != null)
                        {
                            checkDataList[0].OkCallback.Invoke();
                            checkDataList[0].OkCallback = null;
                        }
                        // The stop flag is read before RemoveAt, because after the removal index 0
                        // refers to the next entry.
                        bool stopChecking = checkDataList[0].isOkClickCheckStop;
                        checkDataList.RemoveAt(0);
                        if (!stopChecking)
                        {
                            ProcessLDMessageCheckData(checkDataList);
                        }
                        else
                        {
                            checkDataList.Clear();
                        }
                    },
                    null, true);
            }
            else if (checkDataList[0].MessageBuyCode != null)
            {
                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode(
                    checkDataList[0].MessageBuyCode,
                    checkDataList[0].currencyType,
                    checkDataList[0].price,
                    checkDataList[0].replaceDatas,
                    delegate()
                    {
                        if (checkDataList[0].OkCallback != null)
                        {
                            checkDataList[0].OkCallback.Invoke();
                            checkDataList[0].OkCallback = null;
                        }
                        bool stopChecking = checkDataList[0].isOkClickCheckStop;
                        checkDataList.RemoveAt(0);
                        if (!stopChecking)
                        {
                            ProcessLDMessageCheckData(checkDataList);
                        }
                        else
                        {
                            checkDataList.Clear();
                        }
                    },
                    null, true);
            }
            else
            {
                // An entry with neither code shows no popup: its callback runs and the rest of the
                // list is discarded. If it has no callback either, nothing happens and the list is
                // left as it was.
                if (checkDataList[0].OkCallback != null)
                {
                    checkDataList[0].OkCallback.Invoke();
                    checkDataList[0].OkCallback = null;
                    checkDataList.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Reads the app's versionCode through Unity's Android Java bridge: the current activity
    /// supplies the package manager and package name, and getPackageInfo with flags 0 returns the
    /// info object whose versionCode field is read. It only works where the Android Java bridge is
    /// available.
    /// </summary>
    public static int GetVersionCode()
    {
        AndroidJavaClass UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jObject = UnityClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pClass = jObject.Call<AndroidJavaObject>("getPackageManager");

        string packageName = jObject.Call<string>("getPackageName");
        var info = pClass.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
        return info.Get<int>("versionCode");
    }

    /// <summary>
    /// Rotates v in place about the X axis by angle in radians, using the values saved before
    /// writing so y and z do not mix. Example: v = (0, 1, 0) with angle π/2 becomes (0, 0, -1).
    /// </summary>
    public static void RotateX(ref Vector3 v, float angle)
    {
        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);
        float ty = v.y;
        float tz = v.z;
        v.y = (cos * ty) + (sin * tz);
        v.z = (cos * tz) - (sin * ty);
    }

    /// <summary>
    /// Rotates v in place about the Y axis by angle in radians. Example: v = (1, 0, 0) with angle
    /// π/2 becomes (0, 0, -1).
    /// </summary>
    public static void RotateY(ref Vector3 v, float angle)
    {
        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);
        float tx = v.x;
        float tz = v.z;
        v.x = (cos * tx) + (sin * tz);
        v.z = (cos * tz) - (sin * tx);
    }

    /// <summary>
    /// Rotates v in place about the Z axis by angle in radians. Example: v = (1, 0, 0) with angle
    /// π/2 becomes (0, -1, 0).
    /// </summary>
    public static void RotateZ(ref Vector3 v, float angle)
    {
        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);
        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) + (sin * ty);
        v.y = (cos * ty) - (sin * tx);
    }

    /// <summary>
    /// Converts the current market type to the number the server expects: AppStore gives 2,
    /// PlayStore gives 1, and any other market gives 0.
    /// </summary>
    public static int GetServerMarketTpye()
    {

        switch (Singleton<GameManager>.instance.CurMarketType)
        {
            case MARKET_TYPE.AppStore:
                return 2;
            case MARKET_TYPE.PlayStore:
                return 1;
            default:
                return 0;
        }


    }

    /// <summary>
    /// Sprite numbering runs opposite to grade, so grade 1 uses icon_elerank_05 and grade 5 uses
    /// icon_elerank_01. Grades outside 1–5 return an empty string.
    /// </summary>
    public static string GetSpiritGradeIconSpriteName(int grade)
    {
        switch (grade)
        {
            case 1:
                return "icon_elerank_05";
            case 2:
                return "icon_elerank_04";
            case 3:
                return "icon_elerank_03";
            case 4:
                return "icon_elerank_02";
            case 5:
                return "icon_elerank_01";
       
        }

        return string.Empty;
    }

    /// <summary>
    /// Size type 0 picks the small effect icons and 1 the big ones. Awake grade 0 uses icon_j_nonfx
    /// in both sizes. Grades 1–5 count down from _05 to _01. Any other grade or size type returns
    /// an empty string.
    /// </summary>
    public static string GetSpiritAwakeGradeIcon(int awakeGrade, int awakeGradeSizeType = 0)
    {
        if (awakeGradeSizeType == 0)
        {
            switch (awakeGrade)
            {
                case 0:
                    return "icon_j_nonfx";
                case 1:
                    return "icon_j_effect_05";
                case 2:
                    return "icon_j_effect_04";
                case 3:
                    return "icon_j_effect_03";
                case 4:
                    return "icon_j_effect_02";
                case 5:
                    return "icon_j_effect_01";

            }
        }
        else if (awakeGradeSizeType == 1)
        {
            switch (awakeGrade)
            {
                case 0:
                    return "icon_j_nonfx";
                case 1:
                    return "icon_j_bigeffect_05";
                case 2:
                    return "icon_j_bigeffect_04";
                case 3:
                    return "icon_j_bigeffect_03";
                case 4:
                    return "icon_j_bigeffect_02";
                case 5:
                    return "icon_j_bigeffect_01";

            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Grades 1–5 map to the Spirit_Class_C, B, A, S and SS UI codes in that order. Any other grade
    /// returns an empty string.
    /// </summary>
    public static string GetSpiritGradeLabel(int grade)
    {
        switch (grade)
        {
            case 1:
                return TableManager.ParseUICode("Spirit_Class_C", true);
            case 2:
                return TableManager.ParseUICode("Spirit_Class_B", true);
            case 3:
                return TableManager.ParseUICode("Spirit_Class_A", true);
            case 4:
                return TableManager.ParseUICode("Spirit_Class_S", true);
            case 5:
                return TableManager.ParseUICode("Spirit_Class_SS", true);

        }

        return string.Empty;
    }
    /// <summary>
    /// Same grade order as GetSpiritGradeLabel, but the bare letters C, B, A, S and SS are passed
    /// as the UI codes.
    /// </summary>
    public static string GetSpiritGradeLabel2(int grade)
    {
        switch (grade)
        {
            case 1:
                return TableManager.ParseUICode("C", true);
            case 2:
                return TableManager.ParseUICode("B", true);
            case 3:
                return TableManager.ParseUICode("A", true);
            case 4:
                return TableManager.ParseUICode("S", true);
            case 5:
                return TableManager.ParseUICode("SS", true);

        }

        return string.Empty;
    }
    /// <summary>
    /// Background tint for grades 1–5, with white for any other grade.
    /// </summary>
    public static Color GetSpiritBackColor(int grade)
    {
        switch (grade)
        {
            case 1:
                return Variable.GetColor(1.0f, 1.0f, 1.0f);
            case 2:
                return Variable.GetColor(0.5137255f, 1.0f, 0.39215687f);
            case 3:
                return Variable.GetColor(0.39215687f, 0.8784314f, 1f);
            case 4:
                return Variable.GetColor(1.25f, 0.74509805f, 1f);
            case 5:
                return Variable.GetColor(1f, 0.39215687f, 0.39215687f);
        }

        return Color.white;
    }

    /// <summary>
    /// Name text colour for grades 1–5. Grades outside that range fall back to white, the same as
    /// grade 1.
    /// </summary>
    public static Color GetSpiritNameColor(int grade)
    {
        switch (grade)
        {
            case 1:
                return Variable.GetColor(1f, 1f, 1f);
            case 2:
                return Variable.GetColor(0.90588236f, 1f, 0.11372549f);
            case 3:
                return Variable.GetColor(0.58431375f, 1f, 0.91764706f);
            case 4:
                return Variable.GetColor(1f, 0.74509805f, 0.9490196f);
            case 5:
                return Variable.GetColor(1f, 0.7254902f, 0.32941177f);
        }

        return Color.white;
    }
    /// <summary>
    /// Dark name backing for grades 1–5. Grades outside that range get white rather than a dark
    /// colour.
    /// </summary>
    public static Color GetSpiritNameBackColor(int grade)
    {
        switch (grade)
        {
            case 1:
                return Variable.GetColor(0.23529412f, 0.23529412f, 0.23529412f);
            case 2:
                return Variable.GetColor(0.043137256f, 0.22745098f, 0.047058824f);
            case 3:
                return Variable.GetColor(0.13725491f, 0.19215687f, 0.35294119f);
            case 4:
                return Variable.GetColor(0.2509804f, 0.03529412f, 0.4f);
            case 5:
                return Variable.GetColor(0.32941177f, 0.078431375f, 0.078431375f);
        }

        return Color.white;
    }
}
