/*
 * Static helpers on the partial Util class that read account data from
 * Singleton<GameManager>.instance.NetdataManager and table rows from TableManager to serve list
 * and search screens. One group builds filtered, sorted copies of the owned characters, jewels and
 * spirits. Another walks the StageItem table to find stages that drop an item or soul stone,
 * checks whether any of them can be entered, and reads drop rates from box tables. The rest map
 * difficulty, shop category and chat message fields to sprite names, colors and display text, and
 * unpack chat text that may be Base64. None of these helpers keeps state between calls.
 */
using UnityEngine;
using System.Collections.Generic;

using LDEnum;
using WELVAVEX;

using SimpleJSON;

using System;
using UnityEngine.UI;


public partial class Util
{
    /// <summary>
    /// Returns a new list of owned characters that pass every filter, ordered by sortType4. Passing
    /// -1 as AvaliableAttirbuteBit turns the attribute-bit filter off, ATTRIBUTE.NONE accepts any
    /// attribute, and CHARACTER_POSITION.ALL accepts any position.
    /// </summary>
    public static List<Character> SortCharacterInfo(ATTRIBUTE eAttribute, CHARACTER_POSITION ePosition, SortOptionType4 sortType4, int AvaliableAttirbuteBit = -1)
    {
        // The list first holds the characters that pass the filters; it is then cleared and
        // refilled in sorted order, and that same list is returned.
        List<Character> tmpSortingArray = new List<Character>();

        foreach (Character charInfo in Singleton<GameManager>.instance.NetdataManager.GetCharacterList())
        {
            // Characters whose Char_List row has Open set to 0 are left out.
            RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(charInfo.charGrp);
            if (charData.Open == 0)
                continue;

            // A character with grade 0 is listed only once its soul stones reach the GetSoulStone
            // amount for its table Start_Grade. For example, with a requirement of 30, a character
            // holding 29 stones is skipped.
            if (charInfo.grade == 0 && charInfo.soulStone < TableManager.GetEvolution_GradeByGrade(charData.Start_Grade).GetSoulStone)
                continue;

            // The attribute's bit must be fully contained in the mask. If the attribute bit is 4
            // and the mask is 5, then 4 & 5 gives 4 and the character is kept; if the mask is 3, 4
            // & 3 gives 0 and it is skipped.
            if (AvaliableAttirbuteBit != -1) {
                // 사용이 가능한 속성 비트연산으로 착용 가능한 속성캐릭터만 출력
                if ((ToAttributeBit((ATTRIBUTE)charData.Attribute) & AvaliableAttirbuteBit) != ToAttributeBit((ATTRIBUTE)charData.Attribute))
                    continue;
            }

            if (eAttribute != ATTRIBUTE.NONE && eAttribute != (ATTRIBUTE)charData.Attribute)
                continue;

            if (ePosition != CHARACTER_POSITION.ALL && ePosition != (CHARACTER_POSITION)charData.Position)
                continue;
            tmpSortingArray.Add(charInfo);
        }

        // 전투력가져오기
        List<CharBattlePoints> tmpPts = new List<CharBattlePoints>();
        // Each kept character is paired with a pooled CharBattlePoints object so that its battle
        // points are computed once, not again on every comparison during the sort.
        for (int i = 0; i < tmpSortingArray.Count; i++)
        {
            // Pool이라서 저장해 놓아야하넴
            CharBattlePoints tmpPtr = Singleton<GameManager>.instance.LDPoolManager.GetPoolObject<CharBattlePoints>();

            // 캐릭터 정보 관련 등록
            tmpPtr.charData = new LDCharacterProperty(tmpSortingArray[i].charGrp, tmpSortingArray[i].grade, tmpSortingArray[i].costume.id);
            tmpPtr.charInfo = tmpSortingArray[i];

            LDPawnStatInfo tmpStatInfo = CharacterGenerator.GenerateStatInfo(tmpPtr.charData, tmpPtr.charInfo);

            // Characters with grade 0 or itemAdvance 0 get 0 battle points without running
            // GetCharacterStatStrength, so they sort as the weakest entries.
            tmpPtr.BattlePoints = (tmpPtr.charInfo.grade == 0 || tmpPtr.charInfo.itemAdvance == 0) ? 0 : Util.GetCharacterStatStrength(tmpPtr.charInfo, tmpPtr.charData, tmpStatInfo);

            tmpPts.Add(tmpPtr);
        }

        tmpPts.Sort((CharBattlePoints x, CharBattlePoints y) => {
            // Each sort type compares a single field and has no tie-breaker. Any sort type not
            // listed here makes every pair compare equal, and List.Sort is not stable, so the
            // filtered order is not guaranteed to survive.
            switch (sortType4)
            {
                case SortOptionType4.BATTLE_POINT_AscendingOrder:
                    return x.BattlePoints.CompareTo(y.BattlePoints);
                case SortOptionType4.BATTLE_POINT_DescendingOrder:
                    return y.BattlePoints.CompareTo(x.BattlePoints);
                case SortOptionType4.GRADE_AscendingOrder:
                    return x.charInfo.grade.CompareTo(y.charInfo.grade);
                case SortOptionType4.GRADE_DescendingOrder:
                    return y.charInfo.grade.CompareTo(x.charInfo.grade);
                case SortOptionType4.LEVEL_AscendingOrder:
                    return x.charInfo.level.CompareTo(y.charInfo.level);
                case SortOptionType4.LEVEL_DescendingOrder:
                    return y.charInfo.level.CompareTo(x.charInfo.level);
            }
            return 0;
        });

        tmpSortingArray.Clear();
        // Each pooled object is handed back only after its charInfo has been copied out, because
        // the pool may give it out again.
        for(int i=0;i<tmpPts.Count;i++)
        {
            tmpSortingArray.Add(tmpPts[i].charInfo);
            
            Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(tmpPts[i]);
        }

        // Clearing the holder list drops its references to objects that now belong to the pool
        // again.
        tmpPts.Clear();

        return tmpSortingArray;
    }
    /// <summary>
    /// Returns the owned jewels with those of jewelType first and all other types after them. Each
    /// of the two groups is sorted on its own. When IsShowDifferentType is false, only the matching
    /// group is returned.
    /// </summary>
    public static List<Jewel> SortJewelInfo(SortOptionType1 sortType1, JEWEL_TYPE jewelType, bool IsShowDifferentType = true)
    {
        List<Jewel> tmpJewelListTmp1 = new List<Jewel>();
        List<Jewel> tmpJewelListTmp2 = new List<Jewel>();

        foreach (Jewel jewel in Singleton<GameManager>.instance.NetdataManager.GetAccJewelList())
        {
            // The jewel's type is read from its JewelStatus table row and compared with the
            // requested JEWEL_TYPE as an int.
            if ((int)jewelType == TableManager.GetJewelStatusByIndex(jewel.idx).JewelType)
                tmpJewelListTmp1.Add(jewel);
            else
                tmpJewelListTmp2.Add(jewel);
        }

        // AscendingOrder sorts both groups with SortJewelInfoHighLevel, and any other value sorts
        // them with SortJewelInfoLowLevel.
        if (sortType1 == SortOptionType1.AscendingOrder)
        {
            tmpJewelListTmp1.Sort(new System.Comparison<Jewel>(SortJewelInfoHighLevel));
            tmpJewelListTmp2.Sort(new System.Comparison<Jewel>(SortJewelInfoHighLevel));
        }
        else
        {
            tmpJewelListTmp1.Sort(new System.Comparison<Jewel>(SortJewelInfoLowLevel));
            tmpJewelListTmp2.Sort(new System.Comparison<Jewel>(SortJewelInfoLowLevel));
        }

        List<Jewel> tmpJewelList = new List<Jewel>();

        foreach (Jewel jewel in tmpJewelListTmp1)
            tmpJewelList.Add(jewel);
        if (IsShowDifferentType)
        {
            foreach (Jewel jewel in tmpJewelListTmp2)
                tmpJewelList.Add(jewel);
        }

        return tmpJewelList;
    }
    /// <summary>
    /// Sorts a copy of all owned jewels on one combined key. Because superGrade is multiplied by
    /// 1000, it outweighs the second part of the key as long as that part stays below 1000.
    /// </summary>
    public static List<Jewel> SortJewelInfo(SortOptionType1 sortType1, JewelSortOptionType jewelSortType)
    {
        List<Jewel> tmpJewelList = new List<Jewel>();
        tmpJewelList.AddRange(Singleton<GameManager>.instance.NetdataManager.GetAccJewelList());

        tmpJewelList.Sort((Jewel x, Jewel y) => {
            int xValue = 0;
            int yValue = 0;
            // For LEVEL, superGrade 2 at level 15 gives 2015 and superGrade 1 at level 99 gives
            // 1099, so the first jewel ranks higher.
            if (jewelSortType == JewelSortOptionType.LEVEL)
            {
                xValue = x.superGrade * 1000 + x.level;
                yValue = y.superGrade * 1000 + y.level;
            }
            else if (jewelSortType == JewelSortOptionType.GRADE)
            {
                // For GRADE, the second part of the key is only 0 or 1, depending on the
                // LEVELABLE_BY_GOLD flag from GetJewelState. Within the same superGrade, a jewel
                // that can be leveled by gold therefore ranks above one that cannot.
                int xLevelableByGold = (Util.GetJewelState(x) & JEWEL_FLAG.LEVELABLE_BY_GOLD) > 0 ? 1 : 0;
                int yLevelableByGold = (Util.GetJewelState(y) & JEWEL_FLAG.LEVELABLE_BY_GOLD) > 0 ? 1 : 0;

                xValue = x.superGrade * 1000 + xLevelableByGold;
                yValue = y.superGrade * 1000 + yLevelableByGold;
            }
            // Any jewelSortType other than LEVEL or GRADE leaves both keys at 0, so every pair
            // compares equal.
            if (sortType1 == SortOptionType1.AscendingOrder)
                return xValue.CompareTo(yValue);
            else
                return yValue.CompareTo(xValue);
        });

        return tmpJewelList;
    }
    /// <summary>
    /// Returns a copy of the owned spirits sorted by level or grade in the given direction. For any
    /// other sort option or direction, the copy keeps the order returned by GetAccSpiritList.
    /// </summary>
    public static List<Spirit> SortSpiritInfo(SortOptionType1 sortType1, SpiritSortOptionType sortType2)
    {
        List<Spirit> tmpSortingArray = new List<Spirit>();

        foreach (Spirit spiritInfo in Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList())
        {
            tmpSortingArray.Add(spiritInfo);
        }

        switch (sortType2)
        {
            case SpiritSortOptionType.LEVEL:
                if (sortType1 == SortOptionType1.DescendingOrder)
                    tmpSortingArray.Sort((Spirit x, Spirit y) => y.level.CompareTo(x.level));
                else if (sortType1 == SortOptionType1.AscendingOrder)
                    tmpSortingArray.Sort((Spirit x, Spirit y) => x.level.CompareTo(y.level));
                break;
            case SpiritSortOptionType.GRADE:
                if (sortType1 == SortOptionType1.DescendingOrder)
                    tmpSortingArray.Sort((Spirit x, Spirit y) => y.grade.CompareTo(x.grade));
                else if (sortType1 == SortOptionType1.AscendingOrder)
                    tmpSortingArray.Sort((Spirit x, Spirit y) => x.grade.CompareTo(y.grade));
                break;
        }

        return tmpSortingArray;
    }

    /// <summary>
    /// Returns the gid of each owned spirit, in the order given by GetAccSpiritList; neither sort
    /// argument is read here.
    /// </summary>
    public static List<long> SortSpiritInfo(SortOptionType1 sortType1, CharacterListSpiritInven.SpiritSort sortType2)
    {
        List<long> tmpSortingArray = new List<long>();

        foreach (Spirit spiritInfo in Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList())
        {
            tmpSortingArray.Add(spiritInfo.gid);
        }

        return tmpSortingArray;
    }

    /// <summary>
    /// Returns true only for the six currency type values listed here and false for every other
    /// value.
    /// </summary>
    public static bool IsRandomSelectBox(int currencyType)
    {
        switch (currencyType)
        {
            case 23:
            case 24:
            case 29:
            case 30:
            case 34:
            case 35:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the stages whose StageItem row lists itemListID in its Item array. Stages with no
    /// StageInfo row, and PERFECTION difficulty stages, are skipped.
    /// </summary>
    public static List<RowDataContainer.StageInfo.DataSegment> GetNonOverlapDungeonIDStageInfos(long itemListID)
    {
        List<RowDataContainer.StageInfo.DataSegment> tmpStages = new List<RowDataContainer.StageInfo.DataSegment>();

        foreach (RowDataContainer.StageItem.DataSegment stageItem in TableManager.GetStageItemArray())
        {
            RowDataContainer.StageInfo.DataSegment stageInfoData = TableManager.GetStageInfoByStageID(stageItem.StageID);
            if (stageInfoData == null)
                continue;

            if (stageInfoData.StageDifficulty == (int)STAGE_DIFFICULTY.PERFECTION)
                continue;

            // A 0 entry ends the Item array early, so IDs placed after it are never checked. The
            // break after a match adds each StageItem row at most once.
            foreach (long item in stageItem.Item)
            {
                if (item == 0)
                    break;

                if (item == itemListID)
                {
                    tmpStages.Add(stageInfoData);
                    break;
                }
            }
        }

        return tmpStages;
    }

    /// <summary>
    /// Returns true if any material ID that GetMaterialList collects for itemListID can be found
    /// in, and entered from, some stage. An empty material list gives false.
    /// </summary>
    public static bool IsSearchAbleByChilds(long itemListID)
    {
        List<long> tmpIDs = new List<long>();
        GetMaterialList(tmpIDs, itemListID);

        foreach(long tmpID in tmpIDs)
        {
            if (IsSearchAndEnterStage(tmpID))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Works like IsSearchAbleByChilds, except that when there are several materials it ignores
    /// those the account already holds in the amount required.
    /// </summary>
    public static bool IsSearchAbleByChilds_P(long itemListID)
    {
        List<long> tmpIDs = new List<long>();
        GetMaterialList(tmpIDs, itemListID);

        // With exactly one material, the loop runs a single time and its result decides the
        // answer.
        if(tmpIDs.Count == 1)
        {
            foreach (long tmpID in tmpIDs)
            {
                if (IsSearchAndEnterStage(tmpID))
                    return true;

                return false;
            }

        }
        else
        {
            // 승급재료 - 이미 필요한 만큼 보유한 재료는 검색 대상에서 제외한다.
            foreach (long tmpID in tmpIDs)
            {
                // The improvement row is looked up with itemListID, the parent item, not the
                // material. A material not found in that row, or a missing row, is still checked.
                RowDataContainer.Materials_Improvement.DataSegment improvementData = TableManager.GetMaterialsImprovementByParts(itemListID);
                if(improvementData != null)
                {
                    if (improvementData.Material.ContainsKey(tmpID))
                    {
                        int needMaterialCount = improvementData.Material[tmpID];
                        WELVAVEX.Item tmpItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(tmpID);
                        int accMaterialCount = tmpItem != null ? tmpItem.count : 0;
                        // If the row needs 5 of a material and the account holds 5 or more, that
                        // material is skipped; holding 4 still sends it to the stage check. An
                        // item missing from the account counts as 0.
                        if (accMaterialCount >= needMaterialCount)
                            continue;
                    }
                }

                if (IsSearchAndEnterStage(tmpID))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gates the search on IsSearchAble, then collects the non-PERFECTION stages that drop
    /// itemListID and orders them with SortStageInfo. It answers true as soon as
    /// EnterAbleStageCheck accepts any one of them.
    /// </summary>
    public static bool IsSearchAndEnterStage(long itemListID)
    {
        if (!IsSearchAble(itemListID))
        {
            return false;
        }
        List<RowDataContainer.StageInfo.DataSegment> tmpInfos = SortStageInfo(GetNonOverlapDungeonIDStageInfos(itemListID), true, 0);

        foreach (RowDataContainer.StageInfo.DataSegment info in tmpInfos)
            if (EnterAbleStageCheck(info))
            {
                return true;
            }

        return false;
    }

    /// <summary>
    /// Matches the Item array the same way as GetNonOverlapDungeonIDStageInfos, but it does not
    /// skip PERFECTION stages. It also adds whatever GetStageInfoByStageID returns, without a null
    /// check.
    /// </summary>
    public static List<RowDataContainer.StageInfo.DataSegment> GetStageInfoByItemListID(long itemListID)
    {
        List<RowDataContainer.StageInfo.DataSegment> tmpInfo = new List<RowDataContainer.StageInfo.DataSegment>();

        foreach (RowDataContainer.StageItem.DataSegment stageItem in TableManager.GetStageItemArray())
        {
            foreach (long item in stageItem.Item)
            {
                if (item == 0)
                    break;

                if (item == itemListID)
                {
                    tmpInfo.Add(TableManager.GetStageInfoByStageID(stageItem.StageID));
                    break;
                }
            }
        }

        return tmpInfo;
    }

    /// <summary>
    /// Matches a soul stone value in the SoulStone array instead of an item ID. It skips rows with
    /// no StageInfo, keeps PERFECTION stages, and treats a 0 entry as the end of the array.
    /// </summary>
    public static List<RowDataContainer.StageInfo.DataSegment> GetNonOverlapDungeonIDStageInfos(int soulStoneValue)
    {
        List<RowDataContainer.StageInfo.DataSegment> tmpStages = new List<RowDataContainer.StageInfo.DataSegment>();

        foreach (RowDataContainer.StageItem.DataSegment stageItem in TableManager.GetStageItemArray())
        {
            RowDataContainer.StageInfo.DataSegment stageInfoData = TableManager.GetStageInfoByStageID(stageItem.StageID);
            if (stageInfoData == null)
                continue;

            foreach (int soulStone in stageItem.SoulStone)
            {
                if (soulStone == 0)
                    break;

                if (soulStone == soulStoneValue)
                {
                    tmpStages.Add(stageInfoData);
                    break;
                }
            }
        }

        return tmpStages;
    }

    /// <summary>
    /// Does the same soul stone match, but adds the lookup result without a null check.
    /// </summary>
    public static List<RowDataContainer.StageInfo.DataSegment> GetStageInfoBySoulStoneValue(int value)
    {
        List<RowDataContainer.StageInfo.DataSegment> stageInfo = new List<RowDataContainer.StageInfo.DataSegment>();

        foreach (RowDataContainer.StageItem.DataSegment stageItem in TableManager.GetStageItemArray())
        {
            foreach (int tmpValue in stageItem.SoulStone)
            {
                if (tmpValue == 0)
                    break;

                if (tmpValue == value)
                {
                    stageInfo.Add(TableManager.GetStageInfoByStageID(stageItem.StageID));
                    break;
                }
            }
        }

        return stageInfo;
    }

    // 캐릭터 정보를 받아서 현재 어느정도가 필요한 소울스톤 개수인지 계산한다.
    // 1. 계급이 평등이거나 + 하나 더해진 상황. => 캐릭터 소울스톤 개수.
    // 2. 이미 대상의 레벨이 내가 원하는 만큼이면 최대치의 소울스톤, 
    // 3. 대상의 레벨이 내가 원하는보다 낮으면 최대 소울스톤.
    public static int GetNeedSoulStoneCount(int charGrp)
    {
        // A character the account does not own comes back as null and is treated as grade 0.
        Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGrp);

        int needSoulStoneCount = 1;
        int accGrade = 0;
        if(charData != null)
        {
            accGrade = charData.grade;
        }
       
        int needGrade = accGrade + 1;
        int calcMaxGrade = 0;

        // The value 999 is returned whenever a needed Char_List or Evolution_Grade row is missing.
        if(TableManager.GetChar_ListByCharGroupIndex(charGrp) == null)
        {
            return 999;
        }

        // For grade 0, the target is the table Start_Grade and the count is that grade's
        // GetSoulStone. For example, with Start_Grade 3, the count is GetSoulStone of grade 3.
        if(accGrade == 0)
        {
            accGrade = TableManager.GetChar_ListByCharGroupIndex(charGrp).Start_Grade;

            needGrade = accGrade;

            if (TableManager.GetEvolution_GradeByGrade(needGrade) == null)
            {
                return 999;
            }

            needSoulStoneCount = TableManager.GetEvolution_GradeByGrade(needGrade).GetSoulStone;
        }
        else
        {
            // For an owned grade such as 4, the next grade is 5. If the character's maximum grade
            // is at least 5, the count is EvolSoulStone of grade 5.
            calcMaxGrade = TableManager.GetCharMaxGrade(charGrp);
            if (calcMaxGrade >= needGrade)
            {
                if (TableManager.GetEvolution_GradeByGrade(needGrade) == null)
                {
                    return 999;
                }

                needSoulStoneCount = TableManager.GetEvolution_GradeByGrade(needGrade).EvolSoulStone;
            }
            else if (accGrade < needGrade)
            {
                if (TableManager.GetEvolution_GradeByGrade(calcMaxGrade) == null)
                {
                    return 999;
                }

                needSoulStoneCount = TableManager.GetEvolution_GradeByGrade(calcMaxGrade).EvolSoulStone;
            }
        }

        return needSoulStoneCount;
    }

    /// <summary>
    /// Returns the highest drop rate, for the given box entry type and value, among all stages of
    /// the dungeon. It returns 0 when the dungeon has no stages or none of them drops the entry.
    /// </summary>
    public static float GetDropRateByDungeon(long dungeonID, int type,long value)
    {
        float rateTmp = 0.0f;
        RowDataContainer.StageInfo.DataSegment[] stageInfodatas = TableManager.GetStageInfoByDungeonID(dungeonID);

        foreach(RowDataContainer.StageInfo.DataSegment stageInfodata in stageInfodatas)
        {
            float tmpRate = GetDropRateByStage(stageInfodata.StageID, type, value);
            if (tmpRate > rateTmp)
                rateTmp = tmpRate;
        }

        return rateTmp;
    }

    /// <summary>
    /// Scans the stage's box items in order and returns the rate of the first box entry whose Type
    /// and Value both match. That rate is the entry's weight divided by the summed weight of its
    /// box, and later boxes are not considered. A missing StageItem row or BoxItem array gives 0.
    /// </summary>
    public static float GetDropRateByStage(long stageID,int type,long value)
    {
        RowDataContainer.StageItem.DataSegment stageItemData = TableManager.GetStageItemByStageID(stageID);

        // None Data Check
        if (stageItemData == null || stageItemData.BoxItem == null)
        {
            return 0.0f;
        }

        // Box Check
        for (int i = 0; i < stageItemData.BoxItem.Length; i++)
        {
            RowDataContainer.Box.DataSegment[] boxDataArray = TableManager.GetBoxByItemID(stageItemData.BoxItem[i]);
            if (boxDataArray == null)
                continue;

            foreach (RowDataContainer.Box.DataSegment boxData in boxDataArray)
            {
                if (boxData.Type == type && boxData.Value == value)
                {
                    return (TableManager.GetBoxRate(boxData.ItemId, type, value) / TableManager.GetBoxSumRate(boxData.ItemId));
                }
            }
        }

        return 0.0f;
    }

    /// <summary>
    /// Maps difficulties 1 to 3 and PERFECTION to button sprite names; any other value gets the
    /// name on the last line.
    /// </summary>
    public static string GetDifficultySpriteName(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return "button_dg_green";
            case 2:
                return "button_dg_blue";
            case 3:
                return "button_dg_red";
            case (int)STAGE_DIFFICULTY.PERFECTION:
                return "button_dg_wine";
        }

        return "button_bg_green";
    }

    /// <summary>
    /// Each RGB channel is given on a 0 to 255 scale and divided by 255 to fit Unity's 0 to 1
    /// range. For example, 207 / 255 is about 0.81.
    /// </summary>
    public static Color GetDifficultyLabelColor(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return new Color(207 / 255.0f, 236 / 255.0f, 71 / 255.0f);
            case 2:
                return new Color(142 / 255.0f, 246 / 255.0f, 1);
            case 3:
                return new Color(236 / 255.0f, 136 / 255.0f, 71 / 255.0f);
            case (int)STAGE_DIFFICULTY.PERFECTION:
                return new Color(0.9254902f, 0.59607846f, 0.8392157f);
        }

        return new Color(207 / 255.0f, 236 / 255.0f, 71 / 255.0f);
    }

    /// <summary>
    /// Builds a new Character for charGrp at level 1 and grade 0. Soul stones are taken from data
    /// when it is given, and the other progress fields are taken only when data has a nonzero
    /// grade. Passing no data gives a plain level 1, grade 0 character.
    /// </summary>
    public static Character GetDefaultCharacterInfo(int charGrp, Character data = null)
    {
        Character tmpChar = new Character();
        tmpChar.charGrp = charGrp;
        tmpChar.level = 1;
        tmpChar.grade = 0;
        
        if(data != null)
        {
            tmpChar.soulStone = data.soulStone;

            if (data.grade != 0)
            {
                tmpChar.grade = data.grade;
                tmpChar.level = data.level;
                tmpChar.exp = data.exp;
                tmpChar.items = data.items;
                tmpChar.active = data.active;
                tmpChar.passive = data.passive;
                tmpChar.itemAdvance = data.itemAdvance;
                tmpChar.spirit = data.spirit;
            }
        }

        return tmpChar;
    }

    /// <summary>
    /// Maps a shop category group ID to its localized UI string; unlisted IDs return the fixed text
    /// "NONE NAME".
    /// </summary>
    public static string GetCategoryGroupName(int categoryGroup)
    {
        switch (categoryGroup)
        {
            case 1:
                return TableManager.ParseUICode("Shop_Type_UI_02", true);
            case 7:
                return TableManager.ParseUICode("Shop_Type_UI_01", true);
            case 8:
                return TableManager.ParseUICode("Shop_Type_UI_04", true);
            case 9:
                return TableManager.ParseUICode("Shop_Type_UI_05", true);
            case 10:
                return TableManager.ParseUICode("Shop_Type_UI_07", true);
            case 20:
                return TableManager.ParseUICode("Shop_Type_UI_03", true);
            case 24:
                return TableManager.ParseUICode("Shop_Type_UI_08", true);
            case 53:
                return TableManager.ParseUICode("Shop_Type_UI_06", true);
        }
        return "NONE NAME";
    }

    /// <summary>
    /// Maps the same category group IDs to icon sprite names; unlisted IDs fall back to
    /// icon_shop_category_01.
    /// </summary>
    public static string GetCategoryGroupIconName(int categoryGroup)
    {
        switch (categoryGroup)
        {
            case 1:
                return "icon_bosuk_gold";
            case 7:
                return "icon_shop_category_01";
            case 8:
                return "icon_shop_category_04";
            case 9:
                return "icon_shop_category_03";
            case 10:
                return "icon_shop_category_07";
            case 20:
                return "icon_shop_category_02";
            case 24:
                return "icon_shop_category_06";
            case 53:
                return "icon_shop_category_05";
        }
        return "icon_shop_category_01";
    }

    /// <summary>
    /// Returns the localized label that goes in front of a nickname, for type 1 or type 2; any
    /// other type gets an empty string.
    /// </summary>
    public static string GetChatListNickChatTypeString(int type)
    {
        switch(type)
        {
            case 1:
                return TableManager.ParseUICode("Chatting_UI_12", true); // 일반
            case 2:
                return TableManager.ParseUICode("Chatting_UI_13", true); // 길드
        }
        return string.Empty;
    }
    /// <summary>
    /// Matches the exact runtime type with GetType(), so subclasses of these message types fall
    /// through to the white default. A null Msg throws when GetType is called.
    /// </summary>
    public static Color GetChatColor(object Msg)
    {
        if (Msg.GetType() == typeof(EFChannelMsgRecv))
        {
            EFChannelMsgRecv Data = (EFChannelMsgRecv)Msg;

            // A channel message of iMsgType 1 is white on channel 1 and light blue on channel 2;
            // every other case falls through to white.
            switch (Data.iMsgType)
            {
                case 1:
                    {
                        if (Data.channelType == 1)
                        {
                            return Color.white;
                        }
                        else if (Data.channelType == 2)
                        {
                            return Variable.GetColor(108 / 255.0f, 188 / 255.0f, 244 / 255.0f);
                        }
                    }
                    break;
            }
        }
        else if (Msg.GetType() == typeof(EFHeartBeat.Notify))
        {
            return Color.white;
        }        

        else if (Msg.GetType() == typeof(EFClanMsgList.Ack.Msg))
        {
            return Variable.GetColor(108 / 255.0f, 188 / 255.0f, 244 / 255.0f);
        }

        return Color.white;        
    }

    /// <summary>
    /// Builds one line for each open condition of the jewel tree that the account does not yet
    /// meet: guild enablement, account level and VIP grade. It returns an empty string when every
    /// condition is met.
    /// </summary>
    public static string GetJewelTreeOpenNeedString(RowDataContainer.JewelTree.DataSegment JewelTreeData)
    {
        string tmpString = string.Empty;
                
        // 길드 여부 체크
        if (JewelTreeData.OpenNeedGuild == 1)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetJewelTreeInfo((int)JewelTreeData.Index).enable == 0)
                tmpString += TableManager.ParseUICode("Jewel_Forest_UI_02", true) + "\n";
        }

        // 레벨 체크
        if (JewelTreeData.OpenNeedLevel > 0)
        {
            // The level line fills the UI format string with the required level.
            if (JewelTreeData.OpenNeedLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level)
                tmpString += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_01", false), JewelTreeData.OpenNeedLevel.ToString()) + "\n";
        }

        //vip 체크
        if (JewelTreeData.OpenNeedVIPGrade > 0)
        {
            // The VIP line shows the name of the required VIP grade and is wrapped in a
            // [FFC300]...[-] color tag.
            if (JewelTreeData.OpenNeedVIPGrade > Singleton<GameManager>.instance.NetdataManager.GetVIP().grade)
                tmpString += "[FFC300]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_03", false), TableManager.GetVIPByGrade(JewelTreeData.OpenNeedVIPGrade).VIP_Grade_Name) + "[-]\n";
        }

        // Every appended line ends in a newline, so only the last character is removed, leaving no
        // trailing line break.
        if (!string.IsNullOrEmpty(tmpString))
        {
            tmpString = tmpString.Remove(tmpString.Length - 1, 1);
        }

        return tmpString;
    }

    /// <summary>
    /// Builds the prefix that is shown before chat text. It gives a label plus nickname plus " : "
    /// for channel and clan messages, a bare nickname for certain heartbeat notices, and an empty
    /// string otherwise.
    /// </summary>
    public static string GetChatNickMessage(object Msg)
    {
        string tmpNickMessage = string.Empty;

        if (Msg.GetType() == typeof(EFChannelMsgRecv))
        {
            EFChannelMsgRecv Data = (EFChannelMsgRecv)Msg;

            switch (Data.iMsgType)
            {
                case 1:
                    {
                        if (Data.channelType == 1)
                        {
                            return GetChatListNickChatTypeString(Data.channelType) + Data.nick + " : ";
                        }
                        else if (Data.channelType == 2)
                        {
                            // For channel 2, the label, nickname and separator are wrapped in a
                            // [90BCF4]...[-] color tag.
                            return "[90BCF4]" + GetChatListNickChatTypeString(Data.channelType) + Data.nick + " : [-]";
                        }
                    }
                    break;
                case 3:
                    {
                        return string.Empty;
                    }
            }
        }
        else if (Msg.GetType() == typeof(EFHeartBeat.Notify))
        {
            EFHeartBeat.Notify Data = (EFHeartBeat.Notify)Msg;

            // For heartbeat notices, only currency 13, or currency 21 or 8001 with the listed type
            // and placeType pairs, return the nickname. Every other combination falls through to
            // an empty string.
            switch (Data.currency)
            {
                case 21:
                case 8001:
                    switch (Data.type)
                    {
                        case 1:
                            switch (Data.placeType)
                            {
                                case 1:
                                case 3:
                                case 4:
                                case 5:
                                    return Data.nick;
                            }
                            break;
                        case 2:
                            switch (Data.placeType)
                            {
                                case 0:
                                    return Data.nick;
                            }
                            break;
                        case 3:
                            switch (Data.placeType)
                            {
                                case 0:
                                    return Data.nick;
                            }
                            break;
                    }
                    break;
                case 13:
                    return Data.nick;
            }

        }              

        else if (Msg.GetType() == typeof(EFClanMsgList.Ack.Msg))
        {
            EFClanMsgList.Ack.Msg Data = (EFClanMsgList.Ack.Msg)Msg;

            // Clan messages of iMsgType 3 get no prefix; all other clan messages use the type 2
            // label in the same color tag as channel 2.
            if (Data.iMsgType == 3)
            {
                return string.Empty;
            }
            else
                return "[90BCF4]" + GetChatListNickChatTypeString(2) + Data.nick + " : [-]";
        }                

        return string.Empty;
    }

    /// <summary>
    /// Reads the chat text from GetChatMessage and tries to decode it as Base64 into UTF-8 text. If
    /// decoding throws, for example a FormatException on text that is not Base64, the raw text is
    /// returned instead. Plain text that happens to be valid Base64, such as "abcd", is decoded
    /// anyway.
    /// </summary>
    public static string GetEncodingChatMessage(object Msg)
    {
        string tmpMessage;
        try
        {
            byte[] bytes = System.Convert.FromBase64String(Util.GetChatMessage(Msg));
            tmpMessage = System.Text.Encoding.UTF8.GetString(bytes);
        }
        catch (Exception ex)
        {
            tmpMessage = Util.GetChatMessage(Msg);
        }

        return tmpMessage;
    }
    /// <summary>
    /// Decodes str from Base64 into UTF-8 text, returning str unchanged if decoding throws. A null
    /// str makes FromBase64String throw, so null is returned.
    /// </summary>
    public static string EncodingBase64(string str)
    {
        string tmpMessage;
        try
        {
            byte[] bytes = System.Convert.FromBase64String(str);
            tmpMessage = System.Text.Encoding.UTF8.GetString(bytes);
        }
        catch (Exception ex)
        {
            tmpMessage = str;
        }

        return tmpMessage;
    }
}
