/*
 * Builds one multi-line, NGUI colour-tagged stat summary for a hero and writes it to statLabel.
 * Set first resolves the hero's saved data, or a default record at the hero's start grade when
 * none is owned. It then computes two stat sets: the full one, and one rebuilt by
 * GetNoneJewelCharStatInfo from the same data with each equipment slot reduced to level and grade.
 * The difference per stat becomes a green bracketed bonus after each value. After the stats come
 * the strong and weak attribute lines from the grade table and an optional jewel section. Init
 * feeds Set from the relay data, and OnEscape closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfoDetailPanel : BasePanel
{
    public UILabel statLabel = null;

    /// <summary>
    /// The character data the last Set call resolved, either fetched or built as a default; each
    /// call replaces it.
    /// </summary>
    private WELVAVEX.Character charInfo = null;
    ///////////////////////////////////////////////////////////////////////

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must be an LDCharacterProperty; any other type throws an InvalidCastException
        // at this cast.
        Set((LDCharacterProperty)data.relayValue);
    }

    public void Set(LDCharacterProperty charProperty)
    {
        charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charProperty.Evolution_Group_Index);

        // A missing entry or grade 0 counts as not owned, so a default record is built and the
        // stats preview the hero at its start grade with itemAdvance 1.
        if (charInfo == null || charInfo.grade == 0)
        {
            charInfo = Util.GetDefaultCharacterInfo(charProperty.Evolution_Group_Index, null);
            charInfo.grade = charProperty.Start_Grade;
            charInfo.itemAdvance = 1;
        }

        // Passives are added to both stat sets with the same list, group and itemAdvance, so they
        // cancel out in the differences below.
        LDPawnStatInfo charStat_EQAll = CharacterGenerator.GenerateStatInfo(charProperty, charInfo);
        Util.AddStatInfoByPassive(charStat_EQAll, charInfo.passive, charProperty.Evolution_Group_Index, charInfo.itemAdvance);
         
        LDPawnStatInfo charStat_NoJewel = GetNoneJewelCharStatInfo(charProperty, charInfo);

        // 추가능력치 계산 (보석&장비)
        int diffATK = (int)(charStat_EQAll.GetBasicAttackDamage() - charStat_NoJewel.GetBasicAttackDamage());
        // Example: full ATK 1250.7 and stripped ATK 1200.2 give (int)50.5 = 50, which renders as
        // "([6BEC62]+50[EAEAEA])". A zero difference leaves the string empty, so nothing follows
        // the value.
        string strDiffATK = string.Empty;
        if (diffATK != 0)
        {
            strDiffATK += "([6BEC62]" + GetMark(diffATK) + diffATK.ToString() + "[EAEAEA])";
        }

        int diffDEF = (int)(charStat_EQAll.GetBasicDefence() - charStat_NoJewel.GetBasicDefence());
        string strDiffDEF = string.Empty;
        if (diffDEF != 0)
        {
            strDiffDEF += "([6BEC62]" + GetMark(diffDEF) + diffDEF.ToString() + "[EAEAEA])";
        }

        int diffHP = (int)(charStat_EQAll.GetBasicMaxHP() - charStat_NoJewel.GetBasicMaxHP());
        string strDiffHP = string.Empty;
        if (diffHP != 0)
        {
            strDiffHP += "([6BEC62]" + GetMark(diffHP) + diffHP.ToString() + "[EAEAEA])";
        }

        int diffMP = (int)(charStat_EQAll.GetBasicMaxMP() - charStat_NoJewel.GetBasicMaxMP());
        string strDiffMP = string.Empty;
        if (diffMP != 0)
        {
            strDiffMP += "([6BEC62]" + GetMark(diffMP) + diffMP.ToString() + "[EAEAEA])";
        }

        // Hit and dodge differences stay float, so a fractional difference prints with its
        // decimals, for example 2.5 as "+2.5", while the headline value below is truncated to int.
        float diffHit = charStat_EQAll.HitValue - charStat_NoJewel.HitValue;
        string strDiffHit = string.Empty;
        if (diffHit != 0)
        {
            strDiffHit += "([6BEC62]" + GetMark(diffHit) + diffHit.ToString() + "[EAEAEA])";
        }

        float diffAdo = charStat_EQAll.DodgeValue - charStat_NoJewel.DodgeValue;
        string strDiffAdo = string.Empty;
        if (diffAdo != 0)
        {
            strDiffAdo += "([6BEC62]" + GetMark(diffAdo) + diffAdo.ToString() + "[EAEAEA])";
        }

        // 속성 오각관계
        RowDataContainer.Evolution_Grade.DataSegment data = TableManager.GetEvolution_GradeByGrade(charInfo.grade);


        // Each line pairs an [EEC891] label with an [EAEAEA] value. The row for the hero's grade
        // supplies the attack bonus and defence penalty fractions, shown as whole percentages; for
        // example 0.15 becomes RoundToInt(15.0) = 15.
        string strInfo = "[EEC891]" + Util.GetStatValueString("ATKSPD") + ": [EAEAEA] " + (int)charStat_EQAll.GetAttackCoolDown()
            + TableManager.ParseUICode("Time_UI_01", true)
            + "\n[EEC891]" + Util.GetStatValueString("ATK") + ": [EAEAEA] " + (int)charStat_EQAll.GetBasicAttackDamage() + strDiffATK
            + "\n[EEC891]" + Util.GetStatValueString("DEF") + ": [EAEAEA] " + (int)charStat_EQAll.GetBasicDefence() + strDiffDEF
            + "\n[EEC891]" + Util.GetStatValueString("HP") + ": [EAEAEA] " + (int)charStat_EQAll.GetBasicMaxHP() + strDiffHP
            + "\n[EEC891]" + Util.GetStatValueString("MP") + ": [EAEAEA] " + (int)charStat_EQAll.GetBasicMaxMP() + strDiffMP
            + "\n[EEC891]" + Util.GetStatValueString("HIT_VALUE") + ": [EAEAEA] " + (int)charStat_EQAll.HitValue + strDiffHit
            + "\n[EEC891]" + Util.GetStatValueString("AVOID_VALUE") + ": [EAEAEA] " + (int)charStat_EQAll.DodgeValue + strDiffAdo

            + "\n[EEC891]" + TableManager.ParseUICode("Hero_UI_96", true) + " [EAEAEA] "
            + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Evolution_UI_04"), Util.GetAttriduteString(Util.GetStrongAttribute((ATTRIBUTE)charProperty.Attribute), false), Mathf.RoundToInt(data.AttributeAttackBonus * 100))

            + "\n[EEC891]" + TableManager.ParseUICode("Hero_UI_97", true) + " [EAEAEA] "
            + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Evolution_UI_05"), Util.GetAttriduteString(Util.GetWeakAttribute((ATTRIBUTE)charProperty.Attribute), false), Mathf.RoundToInt(data.AttributeDefencePenerty * 100));

        // 보석 효과 
        string strJewelStat = GetItemsJewelStatInfo(charInfo);
        // "NONE" is the sentinel GetItemsJewelStatInfo returns when it has no entries; any other
        // result adds the jewel heading and its lines.
        if (strJewelStat != "NONE")
        {
            strInfo += "\n\n [6BEC62]" + TableManager.ParseUICode("Ability_UI_40", true) + "[-]";
            strInfo += "\n" + strJewelStat;
        }

        statLabel.text = strInfo;
    }

    /// <summary>
    /// Builds a new character with fields copied one by one and each equipment entry recreated with
    /// only level and grade. Whatever else an Equip carries is therefore absent from the stats
    /// generated here. The passed charInfo is not modified.
    /// </summary>
    LDPawnStatInfo GetNoneJewelCharStatInfo(LDCharacterProperty charData, WELVAVEX.Character charInfo)
    {
        WELVAVEX.Character ItemsNoJewelCharInfo = new WELVAVEX.Character();
        ItemsNoJewelCharInfo.charGrp = charInfo.charGrp;
        ItemsNoJewelCharInfo.grade = charInfo.grade;
        ItemsNoJewelCharInfo.level = charInfo.level;
        ItemsNoJewelCharInfo.exp = charInfo.exp;
        ItemsNoJewelCharInfo.soulStone = charInfo.soulStone;
        ItemsNoJewelCharInfo.itemAdvance = charInfo.itemAdvance;
        ItemsNoJewelCharInfo.items = new Dictionary<string, WELVAVEX.Character.Equip>();
        // Entries go under the same part keys, so the copy has the same slots as the source.
        if (charInfo.items.Count > 0)
        {
            foreach (string partType in charInfo.items.Keys)
            {
                WELVAVEX.Character.Equip item = charInfo.items[partType];
                WELVAVEX.Character.Equip newitem = new WELVAVEX.Character.Equip();
                newitem.level = item.level;
                newitem.grade = item.grade;
                ItemsNoJewelCharInfo.items.Add(partType, newitem);
            }
        }
        ItemsNoJewelCharInfo.active = charInfo.active;
        ItemsNoJewelCharInfo.passive = charInfo.passive;

        LDPawnStatInfo statInfo = null;

        // Set, the only caller, replaces grade-0 data with the start grade, so this branch runs
        // only when the start grade itself is 0. A grade 1, level 1 record without items is then
        // used instead.
        if (ItemsNoJewelCharInfo.grade == 0)
        {
            WELVAVEX.Character temp = new WELVAVEX.Character();
            temp.charGrp = ItemsNoJewelCharInfo.charGrp;
            temp.grade = 1;
            temp.level = 1;
            temp.itemAdvance = 1;

            statInfo = CharacterGenerator.GenerateStatInfo(charData, temp);
        }
        else
        {
            statInfo = CharacterGenerator.GenerateStatInfo(charData, ItemsNoJewelCharInfo);
        }

        // Uses the source's passive list, matching the full stat set computed in Set.
        Util.AddStatInfoByPassive(statInfo, charInfo.passive, charData.Evolution_Group_Index, ItemsNoJewelCharInfo.itemAdvance);

        return statInfo;
    }

    /// <summary>
    /// ATK, DEF, HP, MP, SPC and SPR are rejected, and every other key, including unknown ones, is
    /// accepted.
    /// </summary>
    bool IsAddJewelStat(string strType)
    {
        // 보석에만 적용되는 장비들의 기본 스탯은 제외
        if (strType == WELVAVEX.Equipment.Property.Effect.ATK)
            return false;
        if (strType == WELVAVEX.Equipment.Property.Effect.DEF)
            return false;
        if (strType == WELVAVEX.Equipment.Property.Effect.HP)
            return false;
        if (strType == WELVAVEX.Equipment.Property.Effect.MP)
            return false;
        if (strType == WELVAVEX.Equipment.Property.Effect.SPC)
            return false;
        if (strType == WELVAVEX.Equipment.Property.Effect.SPR)
            return false;

        return true;
    }

    /// <summary>
    /// Sign prefix for the bonus strings: "+" above zero, "-" below zero, and empty for zero.
    /// </summary>
    string GetMark(float value)
    {
        if (0 < value)
            return "+";
        else if (value < 0)
            return "-";

        return string.Empty;
    }

    /// <summary>
    /// 장비상태정보(보석효과)
    /// </summary>
    string GetItemsJewelStatInfo(WELVAVEX.Character charInfo)
    {
        string detail = string.Empty;
        Dictionary<string, float> statInfo = new Dictionary<string, float>();

        if (statInfo.Count == 0)
            return "NONE";

        // Each entry becomes one line: an [EEC891] stat name, then the value formatted by
        // TypeConverter for that stat key, ending in a newline.
        foreach (string key in statInfo.Keys)
        {
            string vals = TypeConverter.GetValToTypeString(key, statInfo[key]);
            detail += "[EEC891]" + Util.GetStatValueString(key) + ": [EAEAEA]" + vals + "\n";
        }

        return detail;
    }

    public override void OnEscape()
    {
        base.OnEscape();

        // Escape runs the base handling and then acts like a press of the close button.
        CloseClick();
    }
}
