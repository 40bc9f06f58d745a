/*
 * Orders character and stage lists for display. The first two SortCharacterInfo overloads sort
 * table rows (LDCharacterProperty). They split the rows into acquired characters and four groups
 * of unacquired ones. The groups depend on whether the player holds enough soul stones for the
 * starting grade and on the Hero flag. Null entries are inserted so a later group starts at an
 * index divisible by three. SortStageInfo puts enterable stages before the rest. The two overloads
 * that return Character lists filter by position and move characters of a chosen attribute ahead
 * of the rest. All overloads return a new list and use the shared comparators,
 * SortCharBattlePoints and table lookups.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;
using UnityEngine;

public partial class Util {
    /// <summary>
    /// Groups table rows by the player's ownership state, read from NetdataManager. Each row lands
    /// in one of five lists, and only some of those lists are sorted. The lists are then
    /// concatenated: unacquired Hero rows with enough stones, unacquired other rows with enough
    /// stones, then acquired rows. Null padding follows, then the unacquired rows with too few
    /// stones. The result can contain null entries, so callers must skip them. Null rows in
    /// baseList are dropped.
    /// </summary>
    public static List<LDCharacterProperty> SortCharacterInfo(List<LDCharacterProperty> baseList, UIToggle[] attributeSortList, SortOptionType1 option1, SortOptionType3 option2, bool IsClearBase = false, string type = "") {
        var createNewList = new List<LDCharacterProperty>();
        List<LDCharacterProperty> buyList = new List<LDCharacterProperty>();
        List<LDCharacterProperty> noneBuyMaxGradeList = new List<LDCharacterProperty>();
        List<LDCharacterProperty> noneBuyNoneMaxGradeList = new List<LDCharacterProperty>();
        List<LDCharacterProperty> buyMaxGradeList = new List<LDCharacterProperty>();
        List<LDCharacterProperty> buyNoneMaxGradeList = new List<LDCharacterProperty>();

        // When no toggle is on, the attribute filter is off and every row passes. When one or more
        // toggles are on, only rows whose attribute toggle is on are kept.
        var isAllAttributeNoneSelected = true;
        for (int i = 0; i < attributeSortList.Length; i++) {
            if (attributeSortList[i].value) {
                isAllAttributeNoneSelected = false;
            }
        }

        foreach (LDCharacterProperty basePawnProperty in baseList){
            if (basePawnProperty == null) {
                continue;
            }

            // A group with no owned record is treated as grade 0 with 0 soul stones, so it counts
            // as unacquired and short of stones unless the requirement is 0.
            var pawn = Singleton<GameManager>.instance.NetdataManager.GetCharacter(basePawnProperty.Evolution_Group_Index);
            var pawnGrade = pawn != null ? pawn.grade : 0;
            var pawnSoulStoneCount = pawn != null ? pawn.soulStone : 0;

            // Attribute values start at 1, so toggle i stands for attribute i + 1; for example,
            // Attribute 3 reads attributeSortList[2]. The toggle array needs an entry for every
            // attribute value that can appear.
            if (!isAllAttributeNoneSelected && !attributeSortList[(int)basePawnProperty.Attribute - 1].value)
            {
                // 속성필터를 순회중인데 선택된 속성이 아니라면 스킵합니다.
                continue;
            }

            // The group row supplies Start_Grade, whose evolution entry gives the soul stone count
            // needed to unlock the character.
            var pawnGroupModel = TableManager.GetChar_ListByCharGroupIndex(basePawnProperty.Evolution_Group_Index);

            // 미획득
            if (pawnGrade == 0) {
                // 충족소울스톤 개수보다 보유개수가 적다면
                if (TableManager.GetEvolution_GradeByGrade(pawnGroupModel.Start_Grade).GetSoulStone > pawnSoulStoneCount) {
                    // 영웅운명흑마법
                    if (basePawnProperty.Hero == 1) {
                        // Unacquired Hero rows short of soul stones; in every sort option except
                        // BATTLE_POINT they go right after the null padding.
                        buyMaxGradeList.Add(basePawnProperty);
                    }
                    else {
                        // Unacquired non-Hero rows short of soul stones; they come last in the
                        // result.
                        buyNoneMaxGradeList.Add(basePawnProperty);
                    }
                }
                // 충족소울 스톤개수보다 보유개수가 많다면
                else {
                    if (basePawnProperty.Hero == 1) {
                        // Unacquired Hero rows whose stones meet or exceed the requirement; an
                        // exact match counts as enough. These open the result list.
                        noneBuyMaxGradeList.Add(basePawnProperty);
                    }
                    else {
                        // Unacquired non-Hero rows with enough stones; they follow the Hero ones
                        // at the top of the result.
                        noneBuyNoneMaxGradeList.Add(basePawnProperty);
                    }
                }
            }
            // 획득
            else {
                // Any nonzero grade counts as acquired, whatever the Hero flag or stone count.
                buyList.Add(basePawnProperty);
            }
        }

        // Only buyList is reordered, except under SOULSTONE. The other lists keep the order in
        // which rows appeared in baseList, and an option not listed here leaves every list
        // unsorted.
        switch (option2) {
            case SortOptionType3.LEVEL:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    buyList.Sort(SortCharacterInfoHighLevel);
                } else {
                    buyList.Sort(SortCharacterInfoLowLevel);
                }
                break;
            case SortOptionType3.GRADE:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    buyList.Sort(SortCharacterInfoHighGrade);
                } else {
                    buyList.Sort(SortCharacterInfoLowGrade);
                }
                break;
            case SortOptionType3.BATTLE_POINT:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    // The flag passed is true for HIGH_TO_LOW and false otherwise; the list is
                    // reordered in place.
                    Util.SortCharBattlePoints(buyList, true);
                } else {
                    Util.SortCharBattlePoints(buyList, false);
                }
                break;
            case SortOptionType3.SOULSTONE:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    // SOULSTONE merges the two short-of-stones lists, Hero rows first, before
                    // sorting them together. Clearing buyNoneMaxGradeList keeps those rows from
                    // being appended a second time at the end.
                    buyMaxGradeList.AddRange(buyNoneMaxGradeList.ToArray());
                    buyNoneMaxGradeList.Clear();
                    buyList.Sort(SortCharacterInfoHighSoulStone);
                    buyMaxGradeList.Sort(SortCharacterInfoHighSoulStone);
                    noneBuyMaxGradeList.Sort(SortCharacterInfoHighSoulStone);
                    noneBuyNoneMaxGradeList.Sort(SortCharacterInfoHighSoulStone);
                } else {
                    buyMaxGradeList.AddRange(buyNoneMaxGradeList.ToArray());
                    buyNoneMaxGradeList.Clear();
                    buyList.Sort(SortCharacterInfoLowSoulStone);
                    buyMaxGradeList.Sort(SortCharacterInfoLowSoulStone);
                    noneBuyMaxGradeList.Sort(SortCharacterInfoLowSoulStone);
                    noneBuyNoneMaxGradeList.Sort(SortCharacterInfoLowSoulStone);
                }                
                break;
        }
        // Rows with enough stones come first, so characters that can be unlocked now sit above the
        // owned ones.
        foreach (LDCharacterProperty property in noneBuyMaxGradeList){
            createNewList.Add(property);
        }
        foreach (LDCharacterProperty property in noneBuyNoneMaxGradeList){
            createNewList.Add(property);
        }

        foreach (LDCharacterProperty property in buyList){
            createNewList.Add(property);
        }
        
        // Count is re-read on every loop test, so the loop pads to the next multiple of three.
        // With 4 rows, 4 % 3 = 1 and one null is added (5). Then i = 1 is less than 5 % 3 = 2, so
        // another null is added (6). Then 6 % 3 = 0 stops the loop. With 5 rows, a single null
        // brings it to 6.
        if(createNewList.Count % 3 > 0)
        {
            for(int i = 0; i < createNewList.Count % 3; i++)
            {
                createNewList.Add(null);
            }
        }
        
        // For BATTLE_POINT the two short-of-stones lists are merged and ordered by ascending
        // Start_Grade. List.Sort is not stable, so rows with equal Start_Grade may not keep the
        // Hero-first order.
        if (option2 == SortOptionType3.BATTLE_POINT) {
            buyMaxGradeList.AddRange(buyNoneMaxGradeList.ToArray());
            buyMaxGradeList.Sort((LDCharacterProperty x, LDCharacterProperty y) => { return x.Start_Grade.CompareTo(y.Start_Grade); });
            createNewList.AddRange(buyMaxGradeList.ToArray());
        } else {
            // For SOULSTONE buyNoneMaxGradeList is already empty here, because its rows were
            // merged into buyMaxGradeList.
            foreach (LDCharacterProperty property in buyMaxGradeList) {
                createNewList.Add(property);
            }
            foreach (LDCharacterProperty property in buyNoneMaxGradeList) {
                createNewList.Add(property);
            }
        }

        // Clear empties the caller's list object. Setting the parameter to null changes only the
        // local variable, so the caller keeps an empty list.
        if (IsClearBase) {
            baseList.Clear();
            baseList = null;
        }
        return createNewList;
    }

    /// <summary>
    /// Does the same job as the overload above, but looks characters up in charList instead of
    /// NetdataManager and buckets differently. Before the padding come unacquired Hero rows with
    /// enough stones, then unacquired others with enough stones, then acquired rows. After it come
    /// unacquired Hero rows short of stones, then unacquired others short of stones. Only acquired
    /// rows are ever sorted.
    /// </summary>
    public static List<LDCharacterProperty> SortCharacterInfo(List<WELVAVEX.Character> charList, List<LDCharacterProperty> baseList, UIToggle[] attributeSortList, SortOptionType1 option1, SortOptionType3 option2, bool IsClearBase = false, string type = "") {
        var createNewList = new List<LDCharacterProperty>();
        var buyList = new List<LDCharacterProperty>();
        var buyMaxGradeList = new List<LDCharacterProperty>();
        var buyNoneMaxGradeList = new List<LDCharacterProperty>();
        var noneBuyMaxGradeList = new List<LDCharacterProperty>();
        var noneBuyNoneMaxGradeList = new List<LDCharacterProperty>();

        var isAllAttributeNoneSelected = true;
        for (int i = 0; i < attributeSortList.Length; i++) {
            if (attributeSortList[i].value) {
                isAllAttributeNoneSelected = false;
            }
        }

        foreach (LDCharacterProperty basePawnProperty in baseList) {
            if (basePawnProperty == null) {
                continue;
            }

            // Takes the first Character whose charGrp equals the row's group index. With no match
            // the row counts as grade 0 with 0 stones.
            WELVAVEX.Character pawn = null;
            foreach (var character in charList) {
                if (basePawnProperty.Evolution_Group_Index == character.charGrp) {
                    pawn = character;
                    break;
                }
            }
            var pawnGrade = pawn != null ? pawn.grade : 0;
            var pawnSoulStoneCount = pawn != null ? pawn.soulStone : 0;

            // 속성 필터 적용
            if (!isAllAttributeNoneSelected && !attributeSortList[(int)basePawnProperty.Attribute - 1].value) {
                continue;
            }

            var pawnGroupModel = TableManager.GetChar_ListByCharGroupIndex(basePawnProperty.Evolution_Group_Index);
            
            // 미획득 캐릭터
            if (pawnGrade == 0) {
                // 개수가 충족하지 않았다면
                if (TableManager.GetEvolution_GradeByGrade(pawnGroupModel.Start_Grade).GetSoulStone > pawnSoulStoneCount) {
                    // 영웅, 운명, 흑마법
                    if (basePawnProperty.Hero == 1) {
                        // Hero rows short of stones go after the padding, ahead of non-Hero rows
                        // short of stones.
                        buyNoneMaxGradeList.Add(basePawnProperty);
                    }
                    // 기사, 정령사, 꼬마요정, 준비생, 연금술사
                    else {
                        noneBuyNoneMaxGradeList.Add(basePawnProperty);
                    }
                }
                else {
                    // 개수가 충족함 영웅, 운명, 흑마법
                    if (basePawnProperty.Hero == 1) {
                        // Hero rows with enough stones, with equality counting as enough, open the
                        // result list.
                        buyMaxGradeList.Add(basePawnProperty);
                    }
                    // 개수가 충족함 기사, 정령사, 꼬마요정, 준비생, 연금술사
                    else {
                        // Non-Hero rows with enough stones follow the Hero ones, before the
                        // acquired rows.
                        noneBuyMaxGradeList.Add(basePawnProperty);
                    }
                }
            }
            // 획득 캐릭터
            else {
                buyList.Add(basePawnProperty);
            }
        }
        
        // Every option reorders only buyList; the four unacquired lists keep baseList order.
        switch (option2) {
            case SortOptionType3.LEVEL:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    // Each comparison rescans all of charList, so sorting n rows costs n times the
                    // length of charList per comparison. The loop has no break, so the last
                    // matching Character wins. A row with no match sorts as level 0.
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;                        
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }

                        int aLevel = aa != null ? aa.level : 0;
                        int bLevel = bb != null ? bb.level : 0;
                        return bLevel.CompareTo(aLevel);
                    });
                }
                else
                {
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        int aLevel = aa != null ? aa.level : 0;
                        int bLevel = bb != null ? bb.level : 0;
                        return aLevel.CompareTo(bLevel);
                    });
                }
                break;
            case SortOptionType3.GRADE:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    // Same lookup as the level comparators, but compares grade; an unmatched row
                    // has grade 0 and sorts to the end when descending.
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        
                        int aGrade = aa != null ? aa.grade : 0;
                        int bGrade = bb != null ? bb.grade : 0;
                        return bGrade.CompareTo(aGrade);
                    });
                }
                else
                {
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        int aGrade = aa != null ? aa.grade : 0;
                        int bGrade = bb != null ? bb.grade : 0;
                        return aGrade.CompareTo(bGrade);
                    });
                }
                break;
            case SortOptionType3.BATTLE_POINT:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        // Stat info and strength are rebuilt for both sides on every comparison,
                        // and aa or bb is passed through even when no Character matched.
                        var aStatInfo = CharacterGenerator.GenerateStatInfo(a, aa);
                        var bStatInfo = CharacterGenerator.GenerateStatInfo(b, bb);
                        var aStrength = GetCharacterStatStrength(aa, a, aStatInfo);
                        var bStrength = GetCharacterStatStrength(bb, b, bStatInfo);
                        return bStrength.CompareTo(aStrength);
                    });
                }
                else
                {
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        var aStatInfo = CharacterGenerator.GenerateStatInfo(a, aa);
                        var bStatInfo = CharacterGenerator.GenerateStatInfo(b, bb);
                        var aStrength = GetCharacterStatStrength(aa, a, aStatInfo);
                        var bStrength = GetCharacterStatStrength(bb, b, bStatInfo);
                        return aStrength.CompareTo(bStrength);
                    });
                }
                break;
            case SortOptionType3.SOULSTONE:
                if (option1 == SortOptionType1.HIGH_TO_LOW) {
                    // Orders acquired rows by the soul stones they hold, counting 0 for a row with
                    // no matching Character.
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        int aState = aa != null ? aa.soulStone : 0;
                        int bState = bb != null ? bb.soulStone : 0;
                        return bState.CompareTo(aState);
                    });
                }
                else
                {
                    buyList.Sort((a, b) => {
                        WELVAVEX.Character aa = null;
                        WELVAVEX.Character bb = null;
                        foreach (var character in charList)
                        {
                            if (a.Evolution_Group_Index == character.charGrp) aa = character;
                            if (b.Evolution_Group_Index == character.charGrp) bb = character;
                        }
                        int aState = aa != null ? aa.soulStone : 0;
                        int bState = bb != null ? bb.soulStone : 0;
                        return aState.CompareTo(bState);
                    });
                }
                break;
        }

        // Output order: unlockable Hero rows, unlockable other rows, acquired rows. Null padding
        // then aligns the next group to a multiple of three.
        foreach (var character in buyMaxGradeList) {
            createNewList.Add(character);
        }

        foreach (var character in noneBuyMaxGradeList) {
            createNewList.Add(character);
        }

        foreach (var character in buyList) {
            createNewList.Add(character);
        }

        // Same padding as the first overload: Count is re-read each pass, so a list of 7 grows to
        // 9 and a list of 8 grows to 9.
        if(createNewList.Count % 3 > 0)
        {
            for(int i = 0; i < createNewList.Count % 3; i++)
            {
                createNewList.Add(null);
            }
        }

        // Rows short of stones come after the padding: Hero rows first, then the rest, each in
        // baseList order.
        foreach (var character in buyNoneMaxGradeList) {
            createNewList.Add(character);
        }
        foreach (var character in noneBuyNoneMaxGradeList) {
            createNewList.Add(character);
        }

        // Only the caller's list contents are removed; the null assignment affects just the
        // parameter.
        if (IsClearBase) {
            baseList.Clear();
            baseList = null;
        }                
        return createNewList;
    }
    /// <summary>
    /// Splits stages by EnterAbleStageCheck and sorts each part. Enterable stages always precede
    /// the others, whatever the sort key.
    /// </summary>
    public static List<RowDataContainer.StageInfo.DataSegment> SortStageInfo(List<RowDataContainer.StageInfo.DataSegment> baseList, bool IsClearBase, long itemID = 0) {
        var createNewList = new List<RowDataContainer.StageInfo.DataSegment>();
        var enterableStageList  = new List<RowDataContainer.StageInfo.DataSegment>();
        var noneEnterableStageList = new List<RowDataContainer.StageInfo.DataSegment>();

        foreach (RowDataContainer.StageInfo.DataSegment property in baseList) {
            // Each stage lands in exactly one of the two lists, so no entry is lost or duplicated.
            if (EnterAbleStageCheck(property)) {                
                enterableStageList.Add(property);
            } else {
                noneEnterableStageList.Add(property);
            }
        }
        // An itemID of 0 means no item to rank by, so both parts use SortStageInfoLowIndex.
        if (itemID == 0) {
            enterableStageList.Sort(SortStageInfoLowIndex);
            noneEnterableStageList.Sort(SortStageInfoLowIndex);
        } else {
            // Stages with a higher drop rate for itemID come first. On an exact float tie the
            // higher StageID wins; for example, rates 0.5 and 0.5 for stages 12 and 15 put 15
            // first. The rate is looked up anew on every comparison.
            enterableStageList.Sort((a, b) => {
                float aRate = GetDropRateByStage(a.StageID, 5, itemID);
                float bRate = GetDropRateByStage(b.StageID, 5, itemID);

                if (aRate == bRate) {
                    return b.StageID.CompareTo(a.StageID);
                }

                return bRate.CompareTo(aRate);
            });
            noneEnterableStageList.Sort((a, b) => {
                float aRate = GetDropRateByStage(a.StageID, 5, itemID);
                float bRate = GetDropRateByStage(b.StageID, 5, itemID);

                if (aRate == bRate) {
                    return b.StageID.CompareTo(a.StageID);
                }

                return bRate.CompareTo(aRate);
            });
        }

        // Enterable stages are copied first, then the non-enterable ones, into a fresh list.
        foreach (RowDataContainer.StageInfo.DataSegment property in enterableStageList) {
            createNewList.Add(property);
        }
        foreach (RowDataContainer.StageInfo.DataSegment property in noneEnterableStageList) {
            createNewList.Add(property);
        }
        // Empties the caller's list; the null assignment affects only the local parameter.
        if (IsClearBase) {
            baseList.Clear();
            baseList = null;
        }
        return createNewList;
    }

    /// <summary>
    /// Filters Character entries by table position, unless ALL is given. It then moves those whose
    /// attribute matches an attribute sortType2 into proList ahead of the rest, and sorts both
    /// parts by grade, battle points or level.
    /// </summary>
    public static List<WELVAVEX.Character> SortCharacterInfo(List<WELVAVEX.Character> list, CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2) {
        var createdList = new List<WELVAVEX.Character>();
        var baseList = new List<WELVAVEX.Character>();
        var proList = new List<WELVAVEX.Character>();
        var noneList = new List<WELVAVEX.Character>();
        // For ALL, baseList refers to the caller's list itself, not a copy; it is only read, so
        // the caller's order is untouched.
        if (position == CHARACTER_POSITION.ALL) {
            baseList = list;
        } else {
            foreach (WELVAVEX.Character c in list) {
                RowDataContainer.Char_List.DataSegment det = TableManager.GetChar_ListByCharGroupIndex(c.charGrp);
                // Position is compared as an int against the CHARACTER_POSITION value.
                if (det.Position == (int)position)
                    baseList.Add(c);
            }
        }
        foreach (WELVAVEX.Character c in baseList) {
            RowDataContainer.Char_List.DataSegment det = TableManager.GetChar_ListByCharGroupIndex(c.charGrp);
            // For LEVEL, GRADE and BATTLE_POINT every character goes to noneList, so proList stays
            // empty. A sortType2 value matching none of these cases puts the character in neither
            // list, and it is left out of the result.
            switch (sortType2) {
                case SortOptionType2.LEVEL:
                case SortOptionType2.GRADE:
                case SortOptionType2.BATTLE_POINT:
                    noneList.Add(c);
                    break;

                // EARTH through DARK match Attribute values 1 through 6 in that order.
                case SortOptionType2.EARTH:
                    if (det.Attribute == 1) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.WATER:
                    if (det.Attribute == 2) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.FIRE:
                    if (det.Attribute == 3) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.WIND:
                    if (det.Attribute == 4) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.LIGHT:
                    if (det.Attribute == 5) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.DARK:
                    if (det.Attribute == 6) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;
            }
        }
        // The default branch sorts by level; it covers LEVEL and all six attribute options, so
        // attribute matches end up level-ordered within proList.
        switch (sortType2) {
            case SortOptionType2.GRADE:
                if (sortType1 == SortOptionType1.HIGH_TO_LOW) {
                    proList.Sort(SortCharacterInfoHighGrade);
                    noneList.Sort(SortCharacterInfoHighGrade);
                } else {
                    proList.Sort(SortCharacterInfoLowGrade);
                    noneList.Sort(SortCharacterInfoLowGrade);
                }
                break;

            case SortOptionType2.BATTLE_POINT:
                if (sortType1 == SortOptionType1.HIGH_TO_LOW) {
                    Util.SortCharBattlePoints(proList, true);
                    Util.SortCharBattlePoints(noneList, true);
                } else {
                    Util.SortCharBattlePoints(proList, false);
                    Util.SortCharBattlePoints(noneList, false);
                }
                break;

            default:
                if(sortType1 == SortOptionType1.HIGH_TO_LOW)
                {
                    proList.Sort(SortCharacterInfoHighLevel);
                    noneList.Sort(SortCharacterInfoHighLevel);
                }
                else
                {
                    proList.Sort(SortCharacterInfoLowLevel);
                    noneList.Sort(SortCharacterInfoLowLevel);
                }
                break;

        }

        // Characters with the chosen attribute precede all others; each part keeps its own sort
        // order.
        foreach (WELVAVEX.Character c in proList) {
            createdList.Add(c);
        }

        foreach (WELVAVEX.Character c in noneList) {
            createdList.Add(c);
        }

        return createdList;
    }
    /// <summary>
    /// Builds the candidate list from the player's own characters before sorting it the same way as
    /// the list-taking overload. Rows that are missing or have Open equal to 0 are dropped. With
    /// bSelectable, unacquired characters that cannot yet be unlocked are dropped. A mask other
    /// than -1 keeps only attributes allowed by AvaliableAttirbuteBit.
    /// </summary>
    public static List<WELVAVEX.Character> SortCharacterInfo(CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2, bool bSelectable = false, int AvaliableAttirbuteBit = -1) {
        var baseList = new List<WELVAVEX.Character>();
        foreach (WELVAVEX.Character c in Singleton<GameManager>.instance.NetdataManager.GetCharacterList()) {
            var det = TableManager.GetChar_ListByCharGroupIndex(c.charGrp);
            if (det == null || det.Open == 0) continue;
            if (bSelectable) {
                // Only unacquired characters are checked. With 10 stones required, holding 10
                // keeps the character and holding 9 drops it.
                if (c.grade == 0 && c.soulStone < TableManager.GetEvolution_GradeByGrade(det.Start_Grade).GetSoulStone)
                    continue;
            }
            if(AvaliableAttirbuteBit != -1)
            {
                // The character stays only if every bit ToAttributeBit gives for its attribute is
                // also set in AvaliableAttirbuteBit. The default of -1 skips the check entirely.
                if ((ToAttributeBit((ATTRIBUTE)det.Attribute) & AvaliableAttirbuteBit) != ToAttributeBit((ATTRIBUTE)det.Attribute)) continue;
            }
            if (position == CHARACTER_POSITION.ALL) {
                baseList.Add(c);
            } else {
                // Repeats the same group lookup as det; the Position check matches the list-taking
                // overload.
                RowDataContainer.Char_List.DataSegment det2 = TableManager.GetChar_ListByCharGroupIndex(c.charGrp);
                if (det2.Position == (int)position)
                    baseList.Add(c);
            }
        }

        var createdList = new List<WELVAVEX.Character>();
        var proList = new List<WELVAVEX.Character>();
        var noneList = new List<WELVAVEX.Character>();
        foreach (WELVAVEX.Character c in baseList) {
            RowDataContainer.Char_List.DataSegment det = TableManager.GetChar_ListByCharGroupIndex(c.charGrp);
            // Same bucketing as the list-taking overload: for attribute options, the matching
            // attribute goes to proList. A sortType2 outside the listed cases drops the character.
            switch (sortType2) {
                case SortOptionType2.LEVEL:
                case SortOptionType2.GRADE:
                case SortOptionType2.BATTLE_POINT:
                    noneList.Add(c);
                    break;

                case SortOptionType2.EARTH:
                    if (det.Attribute == 1) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.WATER:
                    if (det.Attribute == 2) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.FIRE:
                    if (det.Attribute == 3) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.WIND:
                    if (det.Attribute == 4) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.LIGHT:
                    if (det.Attribute == 5) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;

                case SortOptionType2.DARK:
                    if (det.Attribute == 6) {
                        proList.Add(c);
                    } else {
                        noneList.Add(c);
                    }
                    break;
            }
        }
        // Same sort rules as the list-taking overload; default covers LEVEL and the attribute
        // options.
        switch (sortType2) {
            case SortOptionType2.GRADE:
                if (sortType1 == SortOptionType1.HIGH_TO_LOW) {
                    proList.Sort(SortCharacterInfoHighGrade);
                    noneList.Sort(SortCharacterInfoHighGrade);
                } else {
                    proList.Sort(SortCharacterInfoLowGrade);
                    noneList.Sort(SortCharacterInfoLowGrade);
                }
                break;

            case SortOptionType2.BATTLE_POINT:
                if (sortType1 == SortOptionType1.HIGH_TO_LOW) {
                    Util.SortCharBattlePoints(proList, true);
                    Util.SortCharBattlePoints(noneList, true);
                } else {
                    Util.SortCharBattlePoints(proList, false);
                    Util.SortCharBattlePoints(noneList, false);
                }
                break;

            default:
                if (sortType1 == SortOptionType1.HIGH_TO_LOW) {
                    proList.Sort(SortCharacterInfoHighLevel);
                    noneList.Sort(SortCharacterInfoHighLevel);
                } else {
                    proList.Sort(SortCharacterInfoLowLevel);
                    noneList.Sort(SortCharacterInfoLowLevel);
                }
                break;

        }
        createdList.Clear();

        // Matching-attribute characters come first, then the rest, each already sorted.
        foreach (WELVAVEX.Character c in proList) {
            createdList.Add(c);
        }

        foreach (WELVAVEX.Character c in noneList) {
            createdList.Add(c);
        }

        return createdList;
    }
}
