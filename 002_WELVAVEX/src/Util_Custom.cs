using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.SceneManagement;

using ICSharpCode.SharpZipLib.Zip;

using Debug = UnityEngine.Debug;

public partial class Util
{
    public static void AddChilGameReward(WELVAVEX.GameReward rewards, GameObject addRoot, GameObject rewardCommon_ItemObj, float itemObjScale = 1f, UIEventListener.VoidDelegate onClick = null, UIEventListener.BoolDelegate onPress = null, UIEventListener.VectorDelegate onDrag = null, UIEventListener.FloatDelegate onScroll = null, RowDataContainer.StageItem.DataSegment stageItemData = null, bool bFirstReward = false)
    {
        // 아이템
        foreach (WELVAVEX.GameReward.CItem item in rewards.items)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetCItemInfo(item);
            rewardObj.GetComponent<ExtraObjectScript>().data = item;
            rewardObj.name = GetRewardPriorityString(item);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // 가루
        foreach (WELVAVEX.Spirit spirit in rewards.spirit)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;          
            rewardObj.GetComponent<Common_Item>().SetItemData(TableManager.GetSpiritByGroup_Grade(spirit.group, spirit.grade));
            rewardObj.GetComponent<ExtraObjectScript>().data = spirit;
            rewardObj.name = GetRewardPriorityString(spirit);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // 어셋 (재화)
        foreach (WELVAVEX.Asset asset in rewards.assets)
        {
            if (asset.currency == 15)
                continue;
            if (asset.currency == 28)
                continue;

            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetAssetInfo(asset, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
            rewardObj.GetComponent<ExtraObjectScript>().data = asset;
            rewardObj.name = GetRewardPriorityString(asset);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // 쥬얼
        foreach (WELVAVEX.Jewel jewel in rewards.jewels)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetJewelInfo(jewel);
            rewardObj.GetComponent<ExtraObjectScript>().data = jewel;
            rewardObj.name = GetRewardPriorityString(jewel);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // energy
        if (rewards.energy.gain != 0)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetCurrency((int)WELVAVEX.Const.Currency.POWER, rewards.energy.gain, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
            rewardObj.name = GetCurrencyName((int)WELVAVEX.Const.Currency.POWER);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // sanctum ticket
        if (rewards.sanctumTicket.gain != 0)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetCurrency((int)WELVAVEX.Const.Currency.SANCTUM, rewards.sanctumTicket.gain, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
            rewardObj.name = GetCurrencyName((int)WELVAVEX.Const.Currency.SANCTUM);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }

        // 스킬 포인트
        if (rewards.skillPoint.gain != 0)
        {
            GameObject rewardObj = NGUITools.AddChild(addRoot, rewardCommon_ItemObj);
            rewardObj.transform.localScale *= itemObjScale;
            rewardObj.GetComponent<Common_Item>().SetCurrency((int)WELVAVEX.Const.Currency.SKILL_POINT, rewards.skillPoint.gain, 0, ICON_SPRITE_SIZE.MEDIUM_SPRITE);
            rewardObj.name = GetCurrencyName((int)WELVAVEX.Const.Currency.SKILL_POINT);

            if (bFirstReward)
            {
                rewardObj.GetComponent<Common_Item>().OnFirstReward();
            }

            UIEventListener.Get(rewardObj).onClick = onClick;            
            UIEventListener.Get(rewardObj).onPress = onPress;
            UIEventListener.Get(rewardObj).onDrag = onDrag;
            UIEventListener.Get(rewardObj).onScroll = onScroll;
        }
    }

    public static int GetItemCountFromGameRewardByItemID(WELVAVEX.GameReward rewards, long lItemID)
    {
        return rewards.items.FindAll(x => x.idx == lItemID).Count;
    }

    public static string GetRewardPriorityString(object Data) {
        string sortKey = $"{999:000}";
        if (Data is WELVAVEX.Asset) {
            WELVAVEX.Asset asset = Data as WELVAVEX.Asset;
            switch (asset.currency) {
            case (int)WELVAVEX.Const.Currency.STAGEEXP:
                sortKey = $"{1:000}";
                break;
            case (int)WELVAVEX.Const.Currency.SOULSTONE:
                sortKey = $"{2:000}";
                break;
            case (int)WELVAVEX.Const.Currency.GOLD:
                sortKey = $"{3:000}";
                break;
            case (int)WELVAVEX.Const.Currency.SPIRIT:
                sortKey = $"{4:000}";
                break;
            }
        } else if (Data is WELVAVEX.GameReward.CItem) {
            sortKey = $"{4:000}";
        }
        return sortKey;
    }

    public static int GetAssets(WELVAVEX.GameReward reward, int type)
    {
        if (reward == null) return 0;
        if (reward.assets == null) return 0;

        foreach (var asset in reward.assets)
        {
            if (asset.currency == type)
            {
                return asset.count;
            }
        }

        return 0;
    }

    public static void AddStatInfoByPassive(LDPawnStatInfo ldPawnStatInfo, Dictionary<string, WELVAVEX.Character.Skill> passive, int charGrp, int ItemAdvance, int defaultPassiveLevel = 1)
    {
        RowDataContainer.Char_Skill.DataSegment[] allCharSkillList = TableManager.GetCharSkillsByBelowItemAdvance(charGrp, ItemAdvance, (int)Define.PawnSkillType.Passive);
        foreach (RowDataContainer.Char_Skill.DataSegment skillData in allCharSkillList)
        {
            int passiveLevel = defaultPassiveLevel;
            if (passive != null && passive.ContainsKey(skillData.skill_index.ToString()))
            {
                passiveLevel = passive[skillData.skill_index.ToString()].level;
            }
            if (defaultPassiveLevel == -1)
            {
                passiveLevel = TableManager.GetAuraMaxLevel(skillData.skill_index);
            }

            LDAuraSkillProperty auraData = new LDAuraSkillProperty(skillData.skill_index, passiveLevel);
            RowDataContainer.Skills_Target.DataSegment targetDataClass = TableManager.GetSkillTargetByTargetIndex(int.Parse(auraData.Target));
            if (auraData.Condition_Type == "AURA_PASSIVE" && auraData.Type == "AURA_BUFF")
            {
                bool bLoadAuraData = false;
                if (targetDataClass != null && targetDataClass.Target_Type == "TARGET_NEAR_FRIEND")
                {
                    if (targetDataClass.Target_Value == null || targetDataClass.Target_Value.Length <= 0 || targetDataClass.Target_Value[0] != "1")
                    {
                        bLoadAuraData = true;
                    }
                }
                else if (targetDataClass != null && targetDataClass.Target_Type.Contains("FRIEND"))
                {
                    bLoadAuraData = true;
                }

                if (bLoadAuraData)
                {
                    for (int j = 0; auraData.Value != null && j < auraData.Value.Count; j++)
                    {
                        if (auraData.Value[j] == "0" || string.IsNullOrEmpty(auraData.Value[j]))
                        {
                            continue;
                        }

                        LDBuffProperty targetBuffData = new LDBuffProperty(long.Parse(auraData.Value[j]), passiveLevel);
                        if (targetBuffData != null && targetBuffData.Values != null && targetBuffData.Values.Count > 0)
                        {
                            switch (TypeConverter.ConvertType(targetBuffData.Parameter))
                            {
                                case TypeConverter.TYPE.HP:
                                case TypeConverter.TYPE.DEF:
                                case TypeConverter.TYPE.ATK:
                                    break;
                                default:
                                    continue;
                            }
                            ldPawnStatInfo.ApplyData(TypeConverter.ConvertType(targetBuffData.Parameter), Mathf.RoundToInt(targetBuffData.Values[0]), true);
                        }
                    }
                }
            }
        }
    }

    LDPawnStatInfo GetNoneJewelCharStatInfo(LDCharacterProperty charData, WELVAVEX.Character jewelCharInfo)
    {
        WELVAVEX.Character character = new WELVAVEX.Character();
        character.charGrp = jewelCharInfo.charGrp;
        character.grade = jewelCharInfo.grade;
        character.level = jewelCharInfo.level;
        character.exp = jewelCharInfo.exp;
        character.soulStone = jewelCharInfo.soulStone;
        character.itemAdvance = jewelCharInfo.itemAdvance;
        character.items = new Dictionary<string, WELVAVEX.Character.Equip>();
        if (jewelCharInfo.items.Count > 0)
        {
            foreach (string key in jewelCharInfo.items.Keys)
            {
                WELVAVEX.Character.Equip data = jewelCharInfo.items[key];
                WELVAVEX.Character.Equip newEquip = new WELVAVEX.Character.Equip();
                newEquip.level = data.level;
                newEquip.grade = data.grade;
                character.items.Add(key, newEquip);
            }
        }
        
        character.active = jewelCharInfo.active;
        character.passive = jewelCharInfo.passive;

        var statInfo = CharacterGenerator.GenerateStatInfo(charData, character);
   
        return statInfo;
    }

    public static string GetCharacterStatsInfoString(LDCharacterProperty charData, WELVAVEX.Character charInfo)
    {
        var statInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);

        var AtkafterStatsEnhance = "";
        var attack = statInfo.GetBasicAttackDamage();
        if (attack != 0)
        {
            AtkafterStatsEnhance += "([6BEC62]" + attack + "[EAEAEA])";
        }

        var DefafterStatsEnhance = "";
        var defense = statInfo.GetBasicDefence();
        if( defense != 0)
        {
            DefafterStatsEnhance += "([6BEC62]" + defense + "[EAEAEA])";
        }

        var HpafterStatsEnhance = "";
        var hp = statInfo.GetBasicMaxHP();
        if( hp != 0f)
        {
            HpafterStatsEnhance += "([6BEC62]" + hp + "[EAEAEA])";
        }

        var MpafterStatsEnhance = "";
        var mp = statInfo.GetBasicMaxMP();
        if( mp != 0f)
        {
            MpafterStatsEnhance += "([6BEC62]" + mp + "[EAEAEA])";
        }

        var statsInfo = "[EEC891]" + GetStatValueString("ATKSPD") + ": [EAEAEA] " + GetAttackSpeedParse(statInfo.GetAttackCoolDown()) + "\n" +
            "[EEC891]" + GetStatValueString("ATK") + ": [EAEAEA] " + statInfo.GetBasicAttackDamage() + AtkafterStatsEnhance + "\n" +
            "[EEC891]" + GetStatValueString("DEF") + ": [EAEAEA] " + statInfo.GetBasicDefence() + DefafterStatsEnhance + "\n" +
            "[EEC891]" + GetStatValueString("HP") + ": [EAEAEA] " + statInfo.GetBasicMaxHP() + HpafterStatsEnhance + "\n" +
            "[EEC891]" + GetStatValueString("MP") + ": [EAEAEA] " + statInfo.GetBasicMaxMP() + MpafterStatsEnhance + "";

        return statsInfo;
    }

    public static string GetOnlyCharacterStatsInfoString(LDCharacterProperty charData, WELVAVEX.Character charInfo)
    {
        var statInfo = CharacterGenerator.GenerateStatInfo(charData, charInfo);
        AddStatInfoByPassive(statInfo, charInfo.passive, charData.Evolution_Group_Index, charInfo.itemAdvance, -1);

        var statsInfo = "[EEC891]" + GetStatValueString("ATKSPD") + ": [EAEAEA] " + GetAttackSpeedParse(statInfo.GetAttackCoolDown()) + "\n" +
            "[EEC891]" + GetStatValueString("ATK") + ": [EAEAEA] " + (int)statInfo.GetBasicAttackDamage() + "\n" +
            "[EEC891]" + GetStatValueString("DEF") + ": [EAEAEA] " + (int)statInfo.GetBasicDefence() + "\n" +
            "[EEC891]" + GetStatValueString("HP") + ": [EAEAEA] " + (int)statInfo.GetBasicMaxHP() + "\n" +
            "[EEC891]" + GetStatValueString("MP") + ": [EAEAEA] " + (int)statInfo.GetBasicMaxMP();

        return statsInfo;
    }

    public static int[] GetCharacterVerifyStat(WELVAVEX.Character character, LDCharacterProperty charData, LDPawnStatInfo statInfo)
    {
        var values = new List<int>();

        values.Add((int)statInfo.GetBasicAttackDamage());
        values.Add((int)statInfo.GetBasicDefence());
        values.Add((int)statInfo.GetBasicMaxHP());
        values.Add((int)statInfo.GetBasicMaxMP());
        values.Add(0);//오라 형으로 바뀌어서 더미 값으로 보내줌
        values.Add(0);//오라 형으로 바뀌어서 더미 값으로 보내줌

        return values.ToArray();
    }

    public static int GetCharacterStatStrength(WELVAVEX.Character character, LDCharacterProperty charData, LDPawnStatInfo statInfo, int newActiveSkillLevel = -1)
    {
        if (newActiveSkillLevel != -1)
        {
            WELVAVEX.Character newCharacter = new WELVAVEX.Character();
            newCharacter.charGrp = character.charGrp;
            newCharacter.level = character.level;
            newCharacter.exp = character.exp;
            newCharacter.grade = character.grade;
            newCharacter.itemAdvance = character.itemAdvance;
            newCharacter.soulStone = character.soulStone;

            foreach (string key in character.active.Keys)
            {
                var newData = new WELVAVEX.Character.Skill();
                newData.level = character.active[key].level;
                newCharacter.active.Add(key, newData);
            }
            foreach (string key in character.items.Keys)
            {
                var newData = new WELVAVEX.Character.Equip();
                newData.grade = character.items[key].grade;
                newData.level = character.items[key].level;
                newCharacter.items.Add(key, newData);
            }
            foreach (string key in character.passive.Keys)
            {
                var newData = new WELVAVEX.Character.Skill();
                newData.level = character.passive[key].level;
                newCharacter.passive.Add(key, newData);
            }

            RowDataContainer.Char_Skill.DataSegment[] charSkillList = TableManager.GetCharSkills(character.charGrp, character.itemAdvance);
            foreach (RowDataContainer.Char_Skill.DataSegment skillData in charSkillList)
            {
                if (skillData.SkillType == (int)Define.PawnSkillType.Unique)
                {
                    // 액티브
                    if (character.active.ContainsKey(skillData.skill_index.ToString()))
                        continue;

                    int level = 0;
                    level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(character.charGrp, skillData.skill_index);
                    
                    if (!character.active.ContainsKey(skillData.skill_index.ToString()))
                    {
                        level = newActiveSkillLevel;
                    }

                    LDSkillProperty activeSkillData = PropertyGenerator.GenerateSkillProperty(skillData.skill_index, level != 0 ? level : 1);
                    if (activeSkillData.Type == (int)Define.PawnSkillType.Ability)
                        continue;

                    var newData = new WELVAVEX.Character.Skill();
                    newData.level = activeSkillData.Level;
                    newCharacter.active.Add(skillData.skill_index.ToString(), newData);
                }
                else if (skillData.SkillType == (int)Define.PawnSkillType.Passive)
                {
                    // 패시브
                    if (character.passive.ContainsKey(skillData.skill_index.ToString()))
                        continue;

                    int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(character.charGrp, skillData.skill_index);
                    
                    var passiveSkillData = new LDAuraSkillProperty(skillData.skill_index, level != 0 ? level : 1);
                    var newData = new WELVAVEX.Character.Skill();
                    newData.level = passiveSkillData.Level;
                    newCharacter.passive.Add(skillData.skill_index.ToString(), newData);
                }
            }

            foreach (string key in character.jewels.Keys)
            {
                var newData = new WELVAVEX.Jewel();
                newData.gid = character.jewels[key].gid;
                newData.idx = character.jewels[key].idx;
                newData.level = character.jewels[key].level;
                newData.exp = character.jewels[key].exp;
                newData.superGrade = character.jewels[key].superGrade;
                newCharacter.jewels.Add(key, newData);
            }

            if (character.spirit != null)
            {
                var newData = new WELVAVEX.Spirit();
                newData.group = character.spirit.group;
                newData.grade = character.spirit.grade;
                newData.exp = character.spirit.exp;
                newData.gid = character.spirit.gid;
                newData.level = character.spirit.level;
                newCharacter.spirit = newData;
            }


            WELVAVEX.LDBattlePoint.Result battlePoint = WELVAVEX.LDBattlePoint.CalculateBP(newCharacter, TableManager.BpTable);

            return battlePoint.totalBp;
        }
        else
        {
            WELVAVEX.LDBattlePoint.Result battlePoint = WELVAVEX.LDBattlePoint.CalculateBP(character, TableManager.BpTable);

            return battlePoint.totalBp;
        }
        
    }

    public static int GetTeamStrength(List<WELVAVEX.Character> charList)
    {
        int power = 0;
        foreach (var charInfo in charList)
        {
            LDCharacterProperty charData = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);
            LDPawnStatInfo stat = CharacterGenerator.GenerateStatInfo(charData, charInfo);
            power += GetCharacterStatStrength(charInfo, charData, stat);
        }

        return power;
    }

    public static Dictionary<int, List<long>> GetActiveSkillList(List<WELVAVEX.Character> charList)
    {
        Dictionary<int, List<long>> mixSkillList = new Dictionary<int, List<long>>();

        for (int i = 0; charList != null && i < charList.Count; i++)
        {
            List<long> activeSkillList = new List<long>();
            RowDataContainer.Char_Skill.DataSegment[] allCharSkillList =
                TableManager.GetCharSkillsByBelowItemAdvance(charList[i].charGrp, charList[i].itemAdvance);
            for (int j = 0; allCharSkillList != null && j < allCharSkillList.Length; j++)
            {
                var skillData = allCharSkillList[j];
                if (skillData.SkillType == (int)Define.PawnSkillType.Unique)
                {
                    LDSkillProperty activeSkillData =
                        PropertyGenerator.GenerateSkillProperty(skillData.skill_index,
                            Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charList[i].charGrp,
                                skillData.skill_index) != 0
                                ? Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(
                                    charList[i].charGrp, skillData.skill_index)
                                : 1);
                    if (activeSkillData.Type == (int)Define.PawnSkillType.Unique)
                    {
                        activeSkillList.Add(activeSkillData.ID);
                    }
                }
            }

            mixSkillList.Add(charList[i].charGrp, activeSkillList);
        }
    
        return mixSkillList;
    }

    public static Dictionary<int, List<long>> GetPassiveSkillList(List<WELVAVEX.Character> charList)
    {
        Dictionary<int, List<long>> mixSkillList = new Dictionary<int, List<long>>();

        for (int i = 0; charList != null && i < charList.Count; i++)
        {
            List<long> passiveSkillList = new List<long>();

            RowDataContainer.Char_Skill.DataSegment[] allCharSkillList = TableManager.GetCharSkillsByBelowItemAdvance(charList[i].charGrp, charList[i].itemAdvance);
            for (int j = 0; allCharSkillList != null && j < allCharSkillList.Length; j++)
            {
                var skillData = allCharSkillList[j];
                if (skillData.SkillType == (int)Define.PawnSkillType.Passive)
                {
                    passiveSkillList.Add(skillData.skill_index);
                }
            }

            mixSkillList.Add(charList[i].charGrp, passiveSkillList);
        }

        return mixSkillList;
    }

    public static Dictionary<int, long> GetNormalSkillList(List<WELVAVEX.Character> charList)
    {
        Dictionary<int, long> mixSkillList = new Dictionary<int, long>();

        for (int i = 0; charList != null && i < charList.Count; i++)
        {
            RowDataContainer.Char_Skill.DataSegment[] allCharSkillList =
                TableManager.GetCharSkillsByBelowItemAdvance(charList[i].charGrp, charList[i].itemAdvance);
            for (int j = 0; allCharSkillList != null && j < allCharSkillList.Length; j++)
            {
                var skillData = allCharSkillList[j];
                if (skillData.SkillType == (int)Define.PawnSkillType.Unique)
                {
                    LDSkillProperty activeSkillData =
                        PropertyGenerator.GenerateSkillProperty(skillData.skill_index,
                            Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charList[i].charGrp,
                                skillData.skill_index) != 0
                                ? Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(
                                    charList[i].charGrp, skillData.skill_index)
                                : 1);
                    if (activeSkillData.Type == (int)Define.PawnSkillType.Normal)
                    {
                        mixSkillList.Add(charList[i].charGrp, activeSkillData.ID);
                    }
                }
            }
        }

        return mixSkillList;
    }

    public static bool IsPVPCalculateTime()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate <=
            Singleton<GameManager>.instance.NetdataManager.GetServerTime() &&
            Singleton<GameManager>.instance.NetdataManager.GetServerTime() <= GetPVPCalculateEndTime())
        {
            return true;
        }

        return false;
    }

    public static DateTime GetPVPCalculateEndTime()
    {
        return Singleton<GameManager>.instance.NetdataManager.GetPvP().endDate.AddHours(
            (int) TableManager.GetFixCByParameter("PVP_REWARD_CALCULATE_TIME").Value);
    }

    public static int GetPVPHonorPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT4").Value;
        }

        return 0;
    }

    public static int GetPVPVictoryPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("TEAMPVP_ATTACK_WIN_HONOR_SLOT4").Value;
        }

        return 0;
    }

    public static int GetPVPRatingPoint(int index)
    {
        switch (index)
        {
            case 1:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT1").Value;
            case 2:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT2").Value;
            case 3:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT3").Value;
            case 4:
                return (int)TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT4").Value;
        }

        return 0;
    }

    public static int GetPVPRatingPoint(int myPoint, int otherPoint)
    {
        var point =
            myPoint < (int) TableManager.GetFixCByParameter("PVP_RATING2_POINT").Value
                ? Mathf.FloorToInt(
                    TableManager.GetFixCByParameter("PVP_RATING1_K_FACTOR").Value *
                    (1 - (1 / (1 + Mathf.Pow(10, (otherPoint - myPoint) / 400f))))
                )
                : Mathf.FloorToInt(
                    TableManager.GetFixCByParameter("PVP_RATING2_K_FACTOR").Value *
                    (1 - (1 / (1 + Mathf.Pow(10, (otherPoint - myPoint) / 400f)))));
        
        return Mathf.Max(point, 1);
    }

    public static int GetTeamPVPRatingPoint(int myPoint, int otherPoint)
    {
        var point =
            myPoint < (int) TableManager.GetFixCByParameter("TEAMPVP_RATING2_POINT").Value
                ? Mathf.FloorToInt(
                    TableManager.GetFixCByParameter("TEAMPVP_RATING1_K_FACTOR").Value *
                    (1 - (1 / (1 + Mathf.Pow(10, (otherPoint - myPoint) / 400f))))
                )
                : Mathf.FloorToInt(
                    TableManager.GetFixCByParameter("TEAMPVP_RATING2_K_FACTOR").Value *
                    (1 - (1 / (1 + Mathf.Pow(10, (otherPoint - myPoint) / 400f)))));
        
        return Mathf.Max(point, 1);
    }


    public static List<WELVAVEX.Character> GetSelectCharaterTeam(RowDataContainer.DungeonInfo.DataSegment dungeonData)
    {
        List<WELVAVEX.Character> charList = new List<WELVAVEX.Character>();

        switch (dungeonData.Type)
        {
            case DUNGEON_TYPE.PVP_SINGLE:
                if (PVPReadyPanel.selectPVPMember == null)
                {
                    foreach (var character in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
                    {
                        var player = Singleton<GameManager>.instance.NetdataManager.GetCharacter(character.charGrp);
                        if (player != null)
                        {
                            charList.Add(player);
                        }
                    }

                    return charList;
                }
                
                break;
        }
        
        if (teamClientDataVaildCheck(dungeonData.DungeonID.ToString()))
        {
            GameDataManager gameDataManager = Singleton<GameManager>.instance.GamedataManager;
            
            var sortedCharList = gameDataManager.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString());
            foreach (var id in sortedCharList)
            {
                var player = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(id));
                if (player != null)
                    charList.Add(player);
            }
        }
        else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
        {
            foreach (var character in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
            {
                var player = Singleton<GameManager>.instance.NetdataManager.GetCharacter(character.charGrp);
                if (player != null)
                {
                    charList.Add(player);
                }
            }
        }
        
        return charList;
    }
    
    public static int GetMaterialNeedCount(RowDataContainer.ItemList.DataSegment materialItem)
    {
        var data = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Item, "Equipment_Improvement") as RowDataContainer.Equipment_Improvement;
        foreach (RowDataContainer.SheetData.DataUnit unit in data.GetDataUnitsToArray())
        {
            RowDataContainer.Equipment_Improvement.DataSegment improvement = unit as RowDataContainer.Equipment_Improvement.DataSegment;
            if (improvement.Material.ContainsKey(materialItem.ID))
            {
                return improvement.Material[materialItem.ID];
            }
        }

        var data2 =
            Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(
                RowDataContainer.Repository.TableType.Table_Item, "Materials_Improvement") as
                RowDataContainer.Materials_Improvement;
        foreach (RowDataContainer.SheetData.DataUnit unit in data2.GetDataUnitsToArray())
        {
            RowDataContainer.Materials_Improvement.DataSegment improvement = unit as RowDataContainer.Materials_Improvement.DataSegment;
            if (improvement.Material.ContainsKey(materialItem.ID))
            {
                return improvement.Material[materialItem.ID];
            }
        }

        return 0;
    }
}
