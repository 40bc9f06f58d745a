/*
 * Builds stat blocks for player characters, opponents and monsters from game data tables, and
 * spawns their visual objects. LDCharacterProperty copies one character group's table row and a
 * chosen costume out of the tables. The GenerateStatInfo overloads read that property together
 * with a server character record, an opponent record, or a grade and level. Each overload layers
 * its own mix of sources onto a new LDPawnStatInfo: base stats, equipment, jewels, spirit,
 * costume, regeneration, evolution bonuses and battle points. GenerateCharacter loads the
 * property's resource prefab and sets its layers, scale, materials and a shadow that suits the
 * current graphics option. FindBipRoot, InitShadow, CalcShadowLevel and InitMaterialByGraphicLevel
 * are public helpers that GenerateCharacter calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Excel;

/// <summary>
/// Holds one character group's table data plus a selected costume, filled in by the constructors.
/// With the parameterless constructor every field keeps its default of zero or null.
/// </summary>
public class LDCharacterProperty
{ 
    public long ClassID; //상품 Index
     
    /// <summary>
    /// Key for both the Char_List row and the costume lookups. GenerateStatInfo also copies it into
    /// the stat block's GroupIdx.
    /// </summary>
    public int Evolution_Group_Index; //연계 캐릭터 그룹 인덱스

    /// <summary>
    /// Must be assigned before SetCharListData runs, because GetFirstName reads it to choose the
    /// grade's first name.
    /// </summary>
    public int Evolution_Grade; //연계 캐릭터 Grade

    public string CharacterIcon_C; //상점이나 바탕에 쓰이는 원형 아이콘
    public string CharacterIcon_Sq; //사각형 아이콘

    public string ClassFirstName; //명

    /// <summary>
    /// Bundle path that GenerateCharacter passes to LDResourceManager.LoadBundlePrefab. It comes
    /// from the costume row, not from Char_List.
    /// </summary>
    public string ClassResource; //분류 별 외형 리소스 파일
    public int CostumeID;
    /// <summary>
    /// GenerateStatInfo compares this against CHARACTER_TYPE.HERO and FELLOW. Any other value skips
    /// equipment stats entirely.
    /// </summary>
    public int Hero;   //영웅 구분 
    public int Start_Grade; //초기 등급
    public string ClassName; //분류 명   
    public string Type_Explain; //직업특성 설명
    public string Character_Story; //캐릭터 스토리

    /// <summary>
    /// Copied into AttributeIndex on every stat block built from this property.
    /// </summary>
    public int Attribute; //속성 (이 캐릭터가 지금 가지고 있는 속성이 들어감)
    /// <summary>
    /// Also the key for TableManager.GetAttackRange when a stat block is built.
    /// </summary>
    public int Position; //원거리, 근거리
    public int TypeID; //근딜, 원딜, 탱커
    public int Target_Priority; //타겟 우선도
    /// <summary>
    /// The player and opponent overloads pass these _C coefficients, with the level, to
    /// TableManager.GetStatConstantValue to get base stats. The monster overload does not read
    /// them.
    /// </summary>
    public int ATK_C; //공격 C
    public int DEF_C; //방어 C
    public int HP_C; //체력 C
    public int MP_C; //마나 C
    public int HIT_C; //명중 C
    public int AVD_C; //회피 C
    /// <summary>
    /// The monster overload uses this, with grade and level, as the key for its MonsterParameter
    /// lookup.
    /// </summary>
    public int MonsterType; //일반몬스터 보스몬스터
    public int EXPGroup;   //경험치 배정 조정용
    /// <summary>
    /// Sets both the stat block's MoveSpeed and the spawned pawn's NavMeshAgent speed.
    /// </summary>
    public float MOV_SPEED_BASE; //이동속도
    public float mainscale; //메인 배경에 적용될 비율
    public float uiscale; //UI(장비 구입,  LV_UP용)에 적용될 비율
    /// <summary>
    /// GenerateCharacter applies this as a uniform scale on all three axes of the loaded prefab's
    /// root.
    /// </summary>
    public float ingamescale; //인게임에서 적용될 비율
    public float NormalAttackCooltime;          //일반 공격쿨                             
    /// <summary>
    /// Combined with a grade, this selects the Evolution_Grade_Bonus rows in GenerateStatInfo.
    /// </summary>
    public int Evolution_Stat_Bonus_Type;


    /// <summary>
    /// Leaves every field at its default value. Callers fill in only what they need.
    /// </summary>
    public LDCharacterProperty()
    {

    }


    /// <summary>
    /// Builds from a group plus an explicit grade and costume. If the costume row is missing, it
    /// only writes a crash log and a debug line, and all fields stay at their defaults. The grade
    /// is stored as given and is not checked against the table's Start_Grade.
    /// </summary>
    public LDCharacterProperty(int GroupIndex, int Grade, long CostumeID = 0)
    {
        // A missing costume row for this group and id sends control to the logging branch below.
        RowDataContainer.CharacterCostume.DataSegment CharacterCostumeData = TableManager.GetCharacterCostumeByCostumeID(GroupIndex,CostumeID);
        
        if (CharacterCostumeData != null)
        {
            // Group and grade are both set before SetCharListData, so the first-name choice uses
            // this grade.
            this.Evolution_Group_Index = GroupIndex;
            this.Evolution_Grade = Grade;

            this.CharacterIcon_Sq = CharacterCostumeData.CharacterIcon_Sq;
            this.ClassResource = CharacterCostumeData.Costume_Resource;
            this.CostumeID = CharacterCostumeData.CostumeID;

            SetCharListData(Evolution_Group_Index);
        }
        else
        {
            Util.AddCrashLog("LDCharacterProperty(int,int) Can't Find GroupIndex : " + GroupIndex +" , Grade : "+Grade);
            Debug.Log("Can't Find GroupIndex : " + GroupIndex + " , Grade : " + Grade);
        }
    }

    /// <summary>
    /// Builds from a group alone. It uses the group's default costume, and the group's Start_Grade
    /// becomes the grade. The Char_List row is read here and read again inside SetCharListData.
    /// </summary>
    public LDCharacterProperty(int GroupIndex)
    {
        RowDataContainer.Char_List.DataSegment CharListData = TableManager.GetChar_ListByCharGroupIndex(GroupIndex);
        RowDataContainer.CharacterCostume.DataSegment CharacterCostumeData = TableManager.GetCharacterDefaultCostumeByGroupIndex(GroupIndex);

        if (CharacterCostumeData != null)
        {          
            this.Evolution_Group_Index = GroupIndex;
            // For example, a Start_Grade of 3 makes ClassFirstName3 the chosen first name.
            this.Evolution_Grade = CharListData.Start_Grade;

            this.CharacterIcon_Sq = CharacterCostumeData.CharacterIcon_Sq;
            this.ClassResource = CharacterCostumeData.Costume_Resource;
            this.CostumeID = CharacterCostumeData.CostumeID;

            SetCharListData(Evolution_Group_Index);
        }
        else
        {
            Util.AddCrashLog("LDCharacterProperty(int,int) Can't Find GroupIndex : ");
            Debug.Log("Can't Find GroupIndex : " + GroupIndex);
        }
    }

    /// <summary>
    /// Copies the class-wide fields from the group's Char_List row. If no row exists, the fields
    /// keep their defaults and a crash log plus a warning are written.
    /// </summary>
    private void SetCharListData(int GroupIndex)
    {
        RowDataContainer.Char_List.DataSegment CharListData = TableManager.GetChar_ListByCharGroupIndex(GroupIndex);

        if (CharListData != null)
        {
            this.Start_Grade = CharListData.Start_Grade;
            this.ClassName = CharListData.ClassName;
            this.Type_Explain = CharListData.Type_Explain;
            this.Character_Story = CharListData.Character_Story;
            this.Attribute = CharListData.Attribute;
            this.Position = CharListData.Position;
            this.TypeID = CharListData.TypeID;
            this.Target_Priority = CharListData.Target_Priority;
            this.ATK_C = CharListData.ATK_C;
            this.DEF_C = CharListData.DEF_C;
            this.HP_C = CharListData.HP_C;
            this.MP_C = CharListData.MP_C;
            this.AVD_C = CharListData.AVD_C;
            this.HIT_C = CharListData.HIT_C;
            this.MonsterType = CharListData.MonsterType;
            this.EXPGroup = CharListData.EXPGroup;
            this.MOV_SPEED_BASE = CharListData.MOV_SPEED_BASE;
            this.Hero = CharListData.Hero;
            this.mainscale = CharListData.mainscale;
            this.uiscale = CharListData.uiscale;
            this.ingamescale = CharListData.ingamescale;
            this.NormalAttackCooltime = CharListData.NormalAttackCooltime;
            this.Evolution_Stat_Bonus_Type = CharListData.Evolution_Stat_Bonus_Type;
            this.CharacterIcon_C = CharListData.CharacterIcon_C;

            // Runs last, after the constructor has already set Evolution_Grade, which decides
            // which name column is read.
            this.ClassFirstName = GetFirstName(CharListData,this.Evolution_Grade);
        }
        else
        {
            Util.AddCrashLog("Can't Find GroupIndex : " + GroupIndex);
            Debug.LogWarning("Can't Find GroupIndex : " + GroupIndex);
        }
    }

    /// <summary>
    /// Grades 1 to 6 select the matching ClassFirstName column. Any other grade, such as 0 or 7,
    /// falls back to ClassFirstName1.
    /// </summary>
    private string GetFirstName(RowDataContainer.Char_List.DataSegment charListData, int Grade)
    {
        switch (Grade)
        {
            case 1:
                return charListData.ClassFirstName1;

            case 2:
                return charListData.ClassFirstName2;

            case 3:
                return charListData.ClassFirstName3;

            case 4:
                return charListData.ClassFirstName4;

            case 5:
                return charListData.ClassFirstName5;

            case 6:
                return charListData.ClassFirstName6;
            default:
                return charListData.ClassFirstName1;
        }
    }
}

/// <summary>
/// A set of static helpers with no state. The constructor stores nothing.
/// </summary>
public class CharacterGenerator {
    public CharacterGenerator()
    {

    }
    

    /// <summary>
    /// 캐릭터 생성
    /// </summary>
    /// <param name="CharacterData">캐릭터 정보</param>
    /// <param name="CharacterInfo">서버에서 받은 정보</param>
    /// <returns></returns>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData, WELVAVEX.Character CharacterInfo, int Gid = 0)
    {
        // Each call builds a fresh stat block. The order of the steps below matters, because later
        // steps read values that earlier steps have already set.
        LDPawnStatInfo statInfo = new LDPawnStatInfo();

        // The display name is the group's ClassName, not the first name that depends on grade.
        statInfo.Name = CharacterData.ClassName; //object의 이름 
        statInfo.GroupIdx = CharacterData.Evolution_Group_Index;
        statInfo.Grade = CharacterInfo.grade;
        statInfo.Level = CharacterInfo.level;
        statInfo.Gid = Gid;
        statInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;       // 공격 쿨타임
        statInfo.AttributeIndex = CharacterData.Attribute;
        // Both level and grade come from the server record. The level drives every base stat.
        int LEVEL = CharacterInfo.level;

        // Each base stat is the table constant for this stat's coefficient at this level,
        // converted to int before it is applied. ACC is looked up with HIT_C.
        statInfo.ApplyData(TypeConverter.TYPE.ATK, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.ATK, CharacterData.ATK_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.DEF, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.DEF, CharacterData.DEF_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.HP, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.HP, CharacterData.HP_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.MP, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.MP, CharacterData.MP_C, LEVEL)), true);

        statInfo.ApplyData(TypeConverter.TYPE.ACC, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.ACC, CharacterData.HIT_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.AVD, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.AVD, CharacterData.AVD_C, LEVEL)), true);


        statInfo.PositionType = CharacterData.Position;        // 원거리, 근거리
        statInfo.Target_Priority = CharacterData.Target_Priority;
        // Attack range depends only on the position value, not on grade or level.
        statInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);
        statInfo.MoveSpeed = CharacterData.MOV_SPEED_BASE;    // 캐릭터 젠테이블 이동속도을 char_list 이동속도로 변경(공통값)
        // The server record is kept on the stat block.
        statInfo.CharInfo = CharacterInfo;

        // 각성등급 별 속성 보너스 처리
        RowDataContainer.Evolution_Grade.DataSegment evolutionGradeData = TableManager.GetEvolution_GradeByGrade(CharacterInfo.grade);

        // If the Evolution_Grade row is missing, both attribute fields stay at their defaults.
        if (evolutionGradeData != null)
        {
            statInfo.AttributeAttackBonus = evolutionGradeData.AttributeAttackBonus;
            statInfo.AttributeDefencePenalty = evolutionGradeData.AttributeDefencePenerty;
        }

        // 장비 정보
        switch (CharacterData.Hero)
        {
            // HERO and FELLOW run the same loop. Any other Hero value adds nothing from equipment.
            case (int)CHARACTER_TYPE.HERO:
                {
                    // Covers part IDs 1 through 6 inclusive. For each part, the StatC coefficient
                    // gives a base value, the upgrade result and the advance result are added
                    // together, and the total is applied to the stat that StatC names.
                    for (int i = 1; i < 7; i++)
                    {
                        RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(i);
                        int statValue = Util.GetEquipPartDataStatValue(CharacterData, EquipmentPartsData.StatC);
                        float result = Util.GetEquipPartDataResultValue(CharacterInfo, i, statValue, EquipmentPartsData.UpgradeIndex);
                        result += Util.GetEquipAdvanceResultValue(CharacterInfo, i, statValue);
                        statInfo.ApplyData(TypeConverter.ConvertType(EquipmentPartsData.StatC), result, true);
                    }
                }
                break;
            case (int)CHARACTER_TYPE.FELLOW:
                {
                    for (int i = 1; i < 7; i++)
                    {
                        RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(i);
                        int statValue = Util.GetEquipPartDataStatValue(CharacterData, EquipmentPartsData.StatC);
                        float result = Util.GetEquipPartDataResultValue(CharacterInfo, i, statValue, EquipmentPartsData.UpgradeIndex);
                        result += Util.GetEquipAdvanceResultValue(CharacterInfo, i, statValue);
                        statInfo.ApplyData(TypeConverter.ConvertType(EquipmentPartsData.StatC), result, true);
                    }
                }
                break;
        }


        // 보석 정보
        foreach (WELVAVEX.Jewel jewel in CharacterInfo.jewels.Values)
        {
            // Jewels whose index has no JewelStatus row are skipped. Every other jewel applies a
            // main stat that depends on its level and a sub ability that depends on its
            // superGrade.
            RowDataContainer.JewelStatus.DataSegment JewelStatusData = TableManager.GetJewelStatusByIndex(jewel.idx);
            if (JewelStatusData == null)
            {
                continue;
            }
            float ResultValue = Util.GetJewelDataMainResultValue(jewel.idx, jewel.level);
            statInfo.ApplyData(TypeConverter.ConvertType(JewelStatusData.Main_Status), ResultValue, true);

            ResultValue = Util.GetJewelDataSubResultValue(jewel.idx, jewel.superGrade);
            statInfo.ApplyData(TypeConverter.ConvertType(JewelStatusData.Ability), ResultValue, true);
        }

        // 영혼 정보
        if (CharacterInfo.spirit != null)
        {
            // Spirit stats apply only when the record has a spirit and a table row exists for its
            // group and grade.
            WELVAVEX.Spirit spirit = CharacterInfo.spirit;
            RowDataContainer.Spirit.DataSegment SpiritData = TableManager.GetSpiritByGroup_Grade(spirit.group, spirit.grade);
            if (SpiritData != null)
            {
                // The main value also depends on the spirit's level, while the sub value uses only
                // group and grade.
                float ResultValue = Util.GetSpiritDataMainResultValue(spirit.group, spirit.grade, spirit.level);
                statInfo.ApplyData(TypeConverter.ConvertType(SpiritData.Main_Status), ResultValue, true);

                ResultValue = Util.GetSpiritDataSubResultValue(spirit.group, spirit.grade);
                statInfo.ApplyData(TypeConverter.ConvertType(SpiritData.Sub_Status), ResultValue, true);


                if (spirit.option != null)
                {
                    for (int i = 0; i < spirit.option.Count; i++)
                    {
                        // An option value of 0 is skipped without any table lookup. An option with
                        // no SpiritAwakenAbility row is skipped as well.
                        if (spirit.option[i] == 0)
                        {
                            continue;
                        }
                        RowDataContainer.SpiritAwakenAbility.DataSegment SpiritAwakenAbilityData = TableManager.GetSpiritAwakenAbilityByIndex(spirit.option[i]);
                        if (SpiritAwakenAbilityData == null)
                        {
                            continue;
                        }
                        ResultValue = Util.GetSpiritDataAbilityResultValue(SpiritAwakenAbilityData.Index);
                        statInfo.ApplyData(TypeConverter.ConvertType(SpiritAwakenAbilityData.Awaken_Ability), ResultValue, true);
                    }
                }
            }
        }

        // 코스튬 정보
        RowDataContainer.CharacterCostume.DataSegment CharacterCostumeData = TableManager.GetCharacterCostumeByCostumeID(CharacterInfo.charGrp, (int)CharacterInfo.costume.id);
        // Applies every entry of the costume's stat dictionary, converting each key string into a
        // stat type. The lookup uses the server's group and costume id, not the property's
        // CostumeID.
        Dictionary<string, float>.Enumerator enumerator = CharacterCostumeData.Costume_stat.GetEnumerator();

        while (enumerator.MoveNext())
        {
            statInfo.ApplyData(TypeConverter.ConvertType(enumerator.Current.Key), enumerator.Current.Value, true);
        }

        // 체력 자연 회복
        statInfo.DeltaRegenHP = statInfo.GetMaxHP() * TableManager.GetFixCByParameter("HP_REGEN_C").Value / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;

        // 마나 자연 회복
        statInfo.DeltaRegenMP = statInfo.GetMaxMP() * TableManager.GetFixCByParameter("MP_REGEN_C").Value / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;


        //연계 캐릭 값 적용
        RowDataContainer.Evolution_Grade_Bonus.DataSegment[] gradeDatas = TableManager.GetEvolutionBonusDatas(CharacterData.Evolution_Stat_Bonus_Type, CharacterInfo.grade);
        // Regeneration above is computed before these bonuses and before the battle-point
        // overwrite. It is stored as a value, so for example a max HP of 1000 with HP_REGEN_C 0.02
        // and HP_REGEN_TICK 2 gives 10, and later changes do not alter it. Bonus rows are chosen
        // by the property's bonus type and the server grade; a null result means there are none.
        if (gradeDatas != null)
        {
            for (int i = 0; i < gradeDatas.Length; i++)
            {
                // Type 1 applies the row value directly. Type 2 applies the stat's current GetData
                // value multiplied by the row value; for example, ATK at 500 with 0.1 applies 50.
                // Any other type is ignored.
                switch (gradeDatas[i].Evolution_Bonus_Type)
                {
                    case 1://고정값
                        statInfo.ApplyData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat), gradeDatas[i].Evolution_Bonus_Value, true);
                        break;
                    case 2://%값
                        statInfo.ApplyData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat), statInfo.GetData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat))*gradeDatas[i].Evolution_Bonus_Value, true);
                        break;
                	default :
                        break;
                }
            }
        }




        // BattlePoint 계산
        if (CharacterInfo != null && CharacterInfo.level > 0)
        {
            // When the level is above 0, the battle-point calculation overwrites
            // BasicAttackDamage, BasicDefence, MaxHP, MaxMP, HitValue and DodgeValue with entries
            // from the result's stats. At level 0 these fields keep their earlier values.
            WELVAVEX.LDBattlePoint.Result point = WELVAVEX.LDBattlePoint.CalculateBP(CharacterInfo, TableManager.BpTable);
            statInfo.BasicAttackDamage = point.stats["ATK"];
            statInfo.BasicDefence = point.stats["DEF"];
            statInfo.MaxHP = point.stats["HP"];
            statInfo.MaxMP = point.stats["MP"];
            statInfo.HitValue = point.stats["ACC"];
            statInfo.DodgeValue = point.stats["AVD"];
        }

        return statInfo;
    }


    /// <summary>
    /// OpponentCharacter 캐릭터 생성
    /// </summary>
    /// <param name="CharacterData">캐릭터 정보</param>
    /// <param name="CharacterInfo">서버에서 받은 정보</param>
    /// <returns></returns>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData, WELVAVEX.Opponent.Character CharacterInfo, int Gid = 0)
    {
        // Runs the same steps as the server-record overload, apart from the two differences noted
        // below.
        LDPawnStatInfo statInfo = new LDPawnStatInfo();

        statInfo.Name = CharacterData.ClassName; //object의 이름 
        statInfo.GroupIdx = CharacterData.Evolution_Group_Index;
        statInfo.Grade = CharacterInfo.grade;
        statInfo.Level = CharacterInfo.level;
        statInfo.Gid = Gid;
        statInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;       // 공격 쿨타임
        statInfo.AttributeIndex = CharacterData.Attribute;
        int LEVEL = CharacterInfo.level;

        statInfo.ApplyData(TypeConverter.TYPE.ATK, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.ATK, CharacterData.ATK_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.DEF, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.DEF, CharacterData.DEF_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.HP, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.HP, CharacterData.HP_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.MP, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.MP, CharacterData.MP_C, LEVEL)), true);

        statInfo.ApplyData(TypeConverter.TYPE.ACC, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.ACC, CharacterData.HIT_C, LEVEL)), true);
        statInfo.ApplyData(TypeConverter.TYPE.AVD, System.Convert.ToInt32(TableManager.GetStatConstantValue(ConstantStat.AVD, CharacterData.AVD_C, LEVEL)), true);


        statInfo.PositionType = CharacterData.Position;        // 원거리, 근거리
        statInfo.Target_Priority = CharacterData.Target_Priority;
        statInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);
        statInfo.MoveSpeed = CharacterData.MOV_SPEED_BASE; // 캐릭터 젠테이블 이동속도을 char_list 이동속도로 변경(공통값)
        statInfo.CharInfo = CharacterInfo;

        // 각성등급 별 속성 보너스 처리
        RowDataContainer.Evolution_Grade.DataSegment evolutionGradeData = TableManager.GetEvolution_GradeByGrade(CharacterInfo.grade);

        if (evolutionGradeData != null)
        {
            statInfo.AttributeAttackBonus = evolutionGradeData.AttributeAttackBonus;
            statInfo.AttributeDefencePenalty = evolutionGradeData.AttributeDefencePenerty;
        }

        // 장비 정보
        switch (CharacterData.Hero)
        {
            case (int)CHARACTER_TYPE.HERO:
                {
                    for (int i = 1; i < 7; i++)
                    {
                        RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(i);
                        int statValue = Util.GetEquipPartDataStatValue(CharacterData, EquipmentPartsData.StatC);
                        float result = Util.GetEquipPartDataResultValue(CharacterInfo, i, statValue, EquipmentPartsData.UpgradeIndex);
                        result += Util.GetEquipAdvanceResultValue(CharacterInfo, i, statValue);
                        statInfo.ApplyData(TypeConverter.ConvertType(EquipmentPartsData.StatC), result, true);
                    }
                }
                break;
            case (int)CHARACTER_TYPE.FELLOW:
                {
                    for (int i = 1; i < 7; i++)
                    {
                        RowDataContainer.Equipment_Parts.DataSegment EquipmentPartsData = TableManager.GetEquipmentPartsByPartID(i);
                        int statValue = Util.GetEquipPartDataStatValue(CharacterData, EquipmentPartsData.StatC);
                        float result = Util.GetEquipPartDataResultValue(CharacterInfo, i, statValue, EquipmentPartsData.UpgradeIndex);
                        result += Util.GetEquipAdvanceResultValue(CharacterInfo, i, statValue);
                        statInfo.ApplyData(TypeConverter.ConvertType(EquipmentPartsData.StatC), result, true);
                    }
                }
                break;
        }


        // 보석 정보
        foreach (WELVAVEX.Jewel jewel in CharacterInfo.jewels.Values)
        {
            RowDataContainer.JewelStatus.DataSegment JewelStatusData = TableManager.GetJewelStatusByIndex(jewel.idx);
            if (JewelStatusData == null)
            {
                continue;
            }
            float ResultValue = Util.GetJewelDataMainResultValue(jewel.idx, jewel.level);
            statInfo.ApplyData(TypeConverter.ConvertType(JewelStatusData.Main_Status), ResultValue, true);

            ResultValue = Util.GetJewelDataSubResultValue(jewel.idx, jewel.superGrade);
            statInfo.ApplyData(TypeConverter.ConvertType(JewelStatusData.Ability), ResultValue, true);
        }

        // 영혼 정보
        if (CharacterInfo.spirit != null)
        {
            WELVAVEX.Spirit spirit = CharacterInfo.spirit;
            RowDataContainer.Spirit.DataSegment SpiritData = TableManager.GetSpiritByGroup_Grade(spirit.group, spirit.grade);
            if (SpiritData != null)
            {
                float ResultValue = Util.GetSpiritDataMainResultValue(spirit.group, spirit.grade, spirit.level);
                statInfo.ApplyData(TypeConverter.ConvertType(SpiritData.Main_Status), ResultValue, true);

                ResultValue = Util.GetSpiritDataSubResultValue(spirit.group, spirit.grade);
                statInfo.ApplyData(TypeConverter.ConvertType(SpiritData.Sub_Status), ResultValue, true);


                if (spirit.option != null)
                {
                    for (int i = 0; i < spirit.option.Count; i++)
                    {
                        if (spirit.option[i] == 0)
                        {
                            continue;
                        }
                        RowDataContainer.SpiritAwakenAbility.DataSegment SpiritAwakenAbilityData = TableManager.GetSpiritAwakenAbilityByIndex(spirit.option[i]);
                        if (SpiritAwakenAbilityData == null)
                        {
                            continue;
                        }
                        ResultValue = Util.GetSpiritDataAbilityResultValue(SpiritAwakenAbilityData.Index);
                        statInfo.ApplyData(TypeConverter.ConvertType(SpiritAwakenAbilityData.Awaken_Ability), ResultValue, true);
                    }
                }
            }
        }

        // 코스튬 정보
        RowDataContainer.CharacterCostume.DataSegment CharacterCostumeData = TableManager.GetCharacterCostumeByCostumeID(CharacterInfo.charGrp, (int)CharacterInfo.costume.id);
        Dictionary<string, float>.Enumerator enumerator = CharacterCostumeData.Costume_stat.GetEnumerator();

        while (enumerator.MoveNext())
        {
            statInfo.ApplyData(TypeConverter.ConvertType(enumerator.Current.Key), enumerator.Current.Value, true);
        }

        // 체력 자연 회복
        statInfo.DeltaRegenHP = statInfo.GetMaxHP() * TableManager.GetFixCByParameter("HP_REGEN_C").Value / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;

        // 마나 자연 회복
        statInfo.DeltaRegenMP = statInfo.GetMaxMP() * TableManager.GetFixCByParameter("MP_REGEN_C").Value / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;


        //연계 캐릭 값 적용
        RowDataContainer.Evolution_Grade_Bonus.DataSegment[] gradeDatas = TableManager.GetEvolutionBonusDatas(CharacterData.Evolution_Stat_Bonus_Type, CharacterData.Evolution_Grade);
        // Unlike the player overload, the bonus rows here are chosen by the property's
        // Evolution_Grade, not by the opponent record's grade.
        if (gradeDatas != null)
        {
            for (int i = 0; i < gradeDatas.Length; i++)
            {
                switch (gradeDatas[i].Evolution_Bonus_Type)
                {
                    case 1://고정값
                        statInfo.ApplyData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat), gradeDatas[i].Evolution_Bonus_Value, true);
                        break;
                    case 2://%값
                        statInfo.ApplyData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat), statInfo.GetData(TypeConverter.ConvertType(gradeDatas[i].Evolution_Bonus_Stat))*gradeDatas[i].Evolution_Bonus_Value, true);
                        break;
                	default :
                        break;
                }
            }
        }


        // BattlePoint 계산
        if (CharacterInfo != null && CharacterInfo.level > 0)
        {
            // Writes the property's group and grade into the caller's opponent record before
            // CalculateBP reads it. The record keeps these values after the call returns.
            CharacterInfo.charGrp = CharacterData.Evolution_Group_Index;
            CharacterInfo.grade = CharacterData.Evolution_Grade;

            WELVAVEX.LDBattlePoint.Result point = WELVAVEX.LDBattlePoint.CalculateBP(CharacterInfo, TableManager.BpTable);
            statInfo.BasicAttackDamage = point.stats["ATK"];
            statInfo.BasicDefence = point.stats["DEF"];
            statInfo.MaxHP = point.stats["HP"];
            statInfo.MaxMP = point.stats["MP"];
            statInfo.HitValue = point.stats["ACC"];
            statInfo.DodgeValue = point.stats["AVD"];
        }

        return statInfo;
    }




    /// <summary>
    /// 몬스터 생성
    /// </summary>
    /// <param name="CharacterData">몬스터 정보</param>
    /// <param name="Grade">몬스터 등급</param>
    /// <param name="Level">몬스터 레벨</param>
    /// <param name="Rank">몬스터 스탯 Ratio</param>
    /// <returns></returns>
    public static LDPawnStatInfo GenerateStatInfo(LDCharacterProperty CharacterData, int Grade, int Level, int Gid = 0, int Rank = -1)
	{
        // Monster stats come from a single MonsterParameter row, selected by MonsterType, Grade
        // and Level. No coefficients, equipment, jewels, spirit or evolution bonuses are used.
        LDPawnStatInfo statInfo = new LDPawnStatInfo();

        statInfo.Name = CharacterData.ClassName; //object의 이름 
        statInfo.GroupIdx = CharacterData.Evolution_Group_Index;
        statInfo.Level = Level;
        statInfo.Gid = Gid;
        statInfo.AttackCoolDown = CharacterData.NormalAttackCooltime;       // 공격 쿨타임
        statInfo.AttributeIndex = CharacterData.Attribute;

        statInfo.PositionType = CharacterData.Position;        // 원거리, 근거리
        statInfo.Target_Priority = CharacterData.Target_Priority;
        statInfo.AttackRange = TableManager.GetAttackRange(CharacterData.Position);

        RowDataContainer.MonsterParameter.DataSegment statData = null;

        // When Rank is -1 (the default), the grade comes from the row's MonsterGrade. Any other
        // Rank is used as the grade directly; for example, Rank 4 gives grade 4 whatever the row
        // says. Both branches perform the same lookup.
        if (Rank == -1)
        {
            statData = TableManager.GetMonsterParameter(CharacterData.MonsterType, Grade, Level);
            statInfo.Grade = statData.MonsterGrade;
        }
        else
        {
            statData = TableManager.GetMonsterParameter(CharacterData.MonsterType, Grade, Level);
            statInfo.Grade = Rank;
        }

        // The attribute bonus is looked up by the grade chosen above, so Rank also affects it.
        RowDataContainer.Evolution_Grade.DataSegment evolutionGradeData = TableManager.GetEvolution_GradeByGrade(statInfo.Grade);

        if (evolutionGradeData != null)
        {
            statInfo.AttributeAttackBonus = evolutionGradeData.AttributeAttackBonus;
            statInfo.AttributeDefencePenalty = evolutionGradeData.AttributeDefencePenerty;
        }

        if (statData != null)
        {
            // Besides the six core stats, monsters also receive critical rate, critical damage
            // rate and starting MP from the row.
            statInfo.ApplyData(TypeConverter.TYPE.ATK, statData.ATK, true);
            statInfo.ApplyData(TypeConverter.TYPE.DEF, statData.DEF, true);
            statInfo.ApplyData(TypeConverter.TYPE.HP, statData.HP, true);
            statInfo.ApplyData(TypeConverter.TYPE.MP, statData.MP, true);
            statInfo.ApplyData(TypeConverter.TYPE.ACC, statData.HIT, true);
            statInfo.ApplyData(TypeConverter.TYPE.AVD, statData.AVD, true);
            statInfo.ApplyData(TypeConverter.TYPE.CRI_RAT, statData.CRI_RAT, true);
            statInfo.ApplyData(TypeConverter.TYPE.CRIDM_RAT, statData.CRIDM_RAT, true);
            statInfo.ApplyData(TypeConverter.TYPE.STARTMP, statData.STARTMP, true);
        }     

        // 코스튬 정보
        RowDataContainer.CharacterCostume.DataSegment CharacterCostumeData = TableManager.GetCharacterCostumeByCostumeID(CharacterData.Evolution_Group_Index, CharacterData.CostumeID);
        // The costume lookup uses the property's own group and CostumeID, both set by its
        // constructor.
        Dictionary<string, float>.Enumerator enumerator = CharacterCostumeData.Costume_stat.GetEnumerator();

        while (enumerator.MoveNext())
        {
            statInfo.ApplyData(TypeConverter.ConvertType(enumerator.Current.Key), enumerator.Current.Value, true);
        }
                 
        // 체력 자연 회복
        statInfo.DeltaRegenHP = statInfo.GetMaxHP() * TableManager.GetFixCByParameter("HP_REGEN_C").Value / TableManager.GetFixCByParameter("HP_REGEN_TICK").Value;

        // 마나 자연 회복
        statInfo.DeltaRegenMP = statInfo.GetMaxMP() * TableManager.GetFixCByParameter("MP_REGEN_C").Value / TableManager.GetFixCByParameter("MP_REGEN_TICK").Value;

        // Regeneration here covers only the row and costume stats, since nothing else is applied
        // to monsters.
        return statInfo;
	}
    
    /// <summary>
    /// Returns a new instance of the given prefab without any further setup.
    /// </summary>
    public static GameObject GenerateCharacter(GameObject CharacterPrefab)
    {
        GameObject instance = GameObject.Instantiate(CharacterPrefab) as GameObject;
        return instance;
    }
    
    /// <summary>
    /// Builds a visual object from the property's resource prefab. It sets speed, layers, scale,
    /// materials and shadow in that order, then adds the spirit pawn when spiritInfo is given.
    /// </summary>
    public static GameObject GenerateCharacter(LDCharacterProperty characterData, WELVAVEX.Spirit spiritInfo = null)
    {
        GameObject obj = LDResourceManager.LoadBundlePrefab(characterData.ClassResource);

        // The loaded object's LDPawn component and its NavMeshAgent are read directly here.
        LDPawn pawn = obj.GetComponent<LDPawn>();       //Set Speed
        pawn.GetNavMeshAgent().speed = characterData.MOV_SPEED_BASE;

        // The root and every SkinnedMeshRenderer object get the Player layer. InitShadow later
        // copies the root's layer as its source layer, so this step has to come first.
        pawn.transform.gameObject.layer = LayerMask.NameToLayer("Player");

        SkinnedMeshRenderer[] rend_list = pawn.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer rend in rend_list)
        {
            // Null entries are skipped. Renderers at any depth under the pawn get the layer.
            if (null == rend)
                continue;

            rend.gameObject.layer = LayerMask.NameToLayer("Player");
        }
       
        obj.transform.localScale = Variable.GetVector3(characterData.ingamescale, characterData.ingamescale, characterData.ingamescale);

        if (pawn.transform.gameObject != null)
        {
            // Materials are swapped to match the current graphics level before any shadow is set
            // up.
            InitMaterialByGraphicLevel(pawn.transform.gameObject, Singleton<GameManager>.instance.OptionManager.enGraphicLevel);

            if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel != OptionManager.GraphicLevel.Level_Low)
            {
                // At any graphics level other than Low, a real-time projection shadow is used, and
                // its texture size follows the collider bounds.
                ProjectionShadowProp.TextureSize enTexSizeByLOD = CalcShadowLevel(pawn.transform.gameObject);

                if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel == OptionManager.GraphicLevel.Level_Mid)
                {
                    // 옵션 중간인 경우
                    if (enTexSizeByLOD >= ProjectionShadowProp.TextureSize.Tex_256)
                    {
                        // At the Mid level, sizes of Tex_256 or larger are reduced by halving the
                        // enum's underlying integer value.
                        enTexSizeByLOD = (ProjectionShadowProp.TextureSize)((int)enTexSizeByLOD / 2);
                    }
                }

                InitShadow(pawn.transform.gameObject, enTexSizeByLOD, true, 0.5f);
            }
            else
            {
                // At the Low level, a blob shadow projector is loaded instead. It is parented to
                // the bip root, or to the pawn when no bip root is found.
                GameObject BlobShadow = LDResourceManager.LoadBundlePrefab("Effects/Sharing/BlobShadow");

                if(BlobShadow != null)
                {
                    BlobShadow.transform.parent = CharacterGenerator.FindBipRoot(pawn.transform);

                    if(BlobShadow.transform.parent == null)
                    {
                        BlobShadow.transform.parent = pawn.transform;
                    }

                    Projector ShadowProjector = BlobShadow.GetComponent<Projector>();

                    if(ShadowProjector != null)
                    {
                        float Size = 0.0f;
                        
                        Collider PawnCollider = pawn.GetComponent<Collider>();

                        if(PawnCollider != null)
                        {
                            // For example, extents of (0.5, 0.5, 0.5) give a magnitude of about
                            // 0.87, which the clamp raises to 1. With no collider, Size stays 0
                            // and also becomes 1.
                            Size = PawnCollider.bounds.extents.magnitude;
                        }

                        // The far clip plane is fixed at 10, and the orthographic size is the
                        // collider extent clamped to the range 1 through 5.
                        ShadowProjector.farClipPlane = 10.0f;
                        ShadowProjector.orthographicSize = Mathf.Clamp(Size, 1.0f, 5.0f);
                    }
                }
            }

            if (spiritInfo != null)
			{
                Util.GenerateSpiritPawn(spiritInfo, pawn);
			}
        }

        // Returns the loaded object itself. The spirit pawn is created from it but is not
        // returned.
        return obj;
    }
    
    // Find Bip RootBone
    public static Transform FindBipRoot(Transform kTransform)
    {
        // Candidate root-bone names, tried in this order. Transform.FindChild matches direct
        // children only, the first match is returned, and null is returned when none match.
        List<string> kListName = new List<string>(new string[] { "Bip001", "Bip01", "bip001", "bone_0001", "Dummy01" });
       
        string[] kNames = kListName.ToArray();

        for (int i = 0; i < kNames.Length; ++i)
        {
            Transform t = kTransform.FindChild(kNames[i]);

            if (t == null)
            {
                continue;
            }

            if (t != null)
            {
                return t;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Replaces any existing projection shadow on the root or its children with a new one on the
    /// root, set up for real-time rendering.
    /// </summary>
    public static void InitShadow(GameObject kShadowRoot, ProjectionShadowProp.TextureSize enTexSize = ProjectionShadowProp.TextureSize.Tex_256, bool bAntialias = false, float fLightness = 0.5f)
    {
        LDProjectionShadow kProjection = kShadowRoot.transform.GetComponentInChildren<LDProjectionShadow>();

        if (kProjection != null)
        {
            // Release is called before Destroy. Unity destroys the component at the end of the
            // frame, so the old and the new component exist together until then.
            kProjection.Release();
            GameObject.Destroy(kProjection);
        }

        LDProjectionShadow kShadowGenerator = kShadowRoot.AddComponent<LDProjectionShadow>();

        if (kShadowGenerator != null)
        {
            kShadowGenerator.bUseShadowProp = false;
            kShadowGenerator.bUseAntiAliasing = bAntialias;
            kShadowGenerator.iSourceLayer = kShadowRoot.layer;
            kShadowGenerator.enTextureSize = enTexSize;
            kShadowGenerator.fLightness = fLightness;

            // -1 has all bits set, so subtracting one layer's bit clears just that bit and ignores
            // every layer except CastShadow; for example, layer 8 gives -1 - 256 = -257. If the
            // layer name does not exist, NameToLayer returns -1, C# masks the shift count to 31,
            // and only bit 31 is cleared.
            kShadowGenerator.tIgnoreLayers = -1 - (1 << LayerMask.NameToLayer("CastShadow"));
            kShadowGenerator.enRenderType = ProjectionShadowProp.RenderType.Render_RealTime;

            // Falls back to the root itself when none of the bip names is found.
            kShadowGenerator.kRootMotionPivot = FindBipRoot(kShadowRoot.transform);

            if (kShadowGenerator.kRootMotionPivot == null)
            {
                kShadowGenerator.kRootMotionPivot = kShadowRoot.transform;
            }

            // Checks direct children only. The first child with a monsterShadowCtrl is deactivated
            // and the method returns at once.
            foreach (Transform child in kShadowRoot.transform)
            {
                monsterShadowCtrl kTempShader = child.GetComponent<monsterShadowCtrl>();

                if (kTempShader != null)
                {
                    child.gameObject.SetActive(false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Chooses the projection texture size from the root collider. An extents magnitude above 1.5
    /// gives Tex_256; a smaller magnitude, or no collider, gives Tex_128. For example, extents of
    /// (1, 1, 1) give about 1.73 and therefore Tex_256. The measured size is also stored in the
    /// pawn's fDebug_RenderBound.
    /// </summary>
    public static ProjectionShadowProp.TextureSize CalcShadowLevel(GameObject kShadowRoot)
    {
        Collider BoundCheck = kShadowRoot.GetComponent<Collider>();

        if (BoundCheck != null)
        {
            float size = BoundCheck.bounds.extents.magnitude;
            LDPawn ValueSSs = kShadowRoot.GetComponent<LDPawn>();

            if (ValueSSs != null)
                ValueSSs.fDebug_RenderBound = size;

            if (size > 1.5f)
            {
                return ProjectionShadowProp.TextureSize.Tex_256;
            }
        }

        return ProjectionShadowProp.TextureSize.Tex_128;
    }

    /// <summary>
    /// For each GraphicVeriationSet under the root, copies the material set for the given level,
    /// slot by slot, into the SkinnedMeshRenderer on the same object.
    /// </summary>
    public static void InitMaterialByGraphicLevel(GameObject kCharacterRoot, OptionManager.GraphicLevel enGraphicLevel)
    {
        // GetComponentsInChildren with its default arguments skips inactive objects, so sets on
        // disabled children are left unchanged.
        GraphicVeriationSet[] akGraphicVeriationSet = kCharacterRoot.GetComponentsInChildren<GraphicVeriationSet>();

        if (akGraphicVeriationSet == null || akGraphicVeriationSet.Length <= 0)
        {
            return;
        }

        for (int idx = 0; idx < akGraphicVeriationSet.Length; ++idx)
        {
            GraphicVeriationSet kSet = akGraphicVeriationSet[idx];

            GraphicVeriationSet.MaterialSet kSelected = kSet.GetMaterialSetByLevel(enGraphicLevel);

            // Sets with no material set for this level, or with no material sets at all, are
            // skipped.
            if (kSet == null || kSelected == null || kSet.ltMaterialSets.Count <= 0)
            {
                continue;
            }

            if (kSet.gameObject.GetComponent<SkinnedMeshRenderer>() != null && kSet.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMaterials.Length > 0)
            {
                // sharedMaterials returns a copy of the array, so the edited array has to be
                // assigned back below for the change to take effect.
                Material[] akMaterials = kSet.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMaterials;

                for (int idy = 0; idy < akMaterials.Length; ++idy)
                {
                    // Replacement stops at the shorter list. For example, 3 renderer slots and 2
                    // level materials replace slots 0 and 1 and keep slot 2.
                    if (idy >= akMaterials.Length || idy >= kSelected.ltMaterials.Count)
                    {
                        break;
                    }

                    akMaterials[idy] = kSelected.ltMaterials[idy];
                }

                kSet.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMaterials = akMaterials;
            }
        }
    }
}
