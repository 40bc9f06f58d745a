/*
 * Answers UI questions for the partial Util class. The boolean checks under the New Label region
 * read live account data through GameManager.instance.NetdataManager and static rows through
 * TableManager, and decide whether a label should appear for jewels, towers, the forest, the
 * spirit sanctum, sub characters and character change entries. The remaining methods map enums,
 * difficulty numbers, stat codes and jewel data to colours, sprite names, hex tag strings and
 * localized text. Those mappers return fixed fallbacks for unmatched input: white, black,
 * string.Empty or the literal text null. The one piece of shared state written here is the static
 * equipAbleJewelSlotDic, which CheckJewelNewLabelByEquip rebuilds on every call.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.GZip;

public partial class Util
{
    #region New Label

    /// <summary>
    /// Returns true only when three things all hold for the character: at least one of the three
    /// jewel types has no jewel equipped, at least one slot whose NeedLevel the character has
    /// reached is empty, and the account jewel list holds a jewel of a type that is still free. It
    /// returns false for an unknown charGrp, for a missing slot row for slots 1 to 3, or for a
    /// missing status row for an equipped jewel.
    /// </summary>
    public static bool CheckJewelNewLabelByEquip(int charGrp)
    {
        WELVAVEX.Character charInfo = GameManager.instance.NetdataManager.GetCharacter(charGrp);

        if (charInfo == null)
            return false;

        // equipAbleJewelSlotDic is a static field shared across calls. It is created lazily and
        // cleared here, so entries from an earlier character never carry over into this result.
        if (equipAbleJewelSlotDic == null)
            equipAbleJewelSlotDic = new Dictionary<int, bool>();

        equipAbleJewelSlotDic.Clear();

        // Every type starts as available (true). Each equipped jewel later flips its own type to
        // false, so the map ends up marking which colours are still free on this character.
        equipAbleJewelSlotDic.Add((int)JEWEL_TYPE.RED, true);
        equipAbleJewelSlotDic.Add((int)JEWEL_TYPE.BLUE, true);
        equipAbleJewelSlotDic.Add((int)JEWEL_TYPE.GREEN, true);

        // Set when any unlocked slot is empty; it does not record which slot or which type.
        bool isEmptySlot = false;

        // Slots are numbered 1 to 3 in both the slot table and the net data, hence i + 1 in both
        // lookups.
        for (int i = 0; i < 3; i++)
        {
            var jewelSlotInfo = TableManager.GetJewelSlotByIndex(i + 1);
            if (jewelSlotInfo == null)
                return false;

            var slotJewelInfo = GameManager.instance.NetdataManager.GetCharacterJewelSlot(charInfo.charGrp, i + 1);

            // 비어있는 슬롯 체크
            if (jewelSlotInfo.NeedLevel <= charInfo.level && slotJewelInfo == null)
            {
                // A slot counts as empty only once the character's level reaches its NeedLevel.
                // For example, a level 20 character with nothing in a slot that needs level 30
                // does not set this flag.
                isEmptySlot = true;
            }

            // 타입별 슬롯 맵
            if (slotJewelInfo != null)
            {
                // The equipped jewel's idx is looked up in the jewel status table to learn its
                // type. That type, not the slot index, is what gets marked as taken, so two
                // equipped jewels of one colour leave the other two colours free.
                var statusInfo = TableManager.GetJewelStatusByIndex(slotJewelInfo.idx);
                if (statusInfo == null)
                    return false;

                equipAbleJewelSlotDic[statusInfo.JewelType] = false;
            }
        }

        // isNotEmpty stays true only when every type has been marked false, meaning all three
        // colours are already equipped; a single free colour clears it.
        bool isNotEmpty = true;
        foreach (var type in equipAbleJewelSlotDic.Keys)
        {
            if (true == equipAbleJewelSlotDic[type])
            {
                isNotEmpty = false;
            }
        }

        // Both early exits must pass before the account jewel list is scanned: a free colour and
        // an empty unlocked slot are each required.
        if (true == isNotEmpty)
            return false;

        if (false == isEmptySlot)
            return false;

        // Returns true on the first account jewel whose type is still marked free; an empty list
        // falls through to false.
        var jewelList = GameManager.instance.NetdataManager.GetAccJewelList();

        foreach (var item in jewelList)
        {
            // This line has no null guard, unlike the lookup above it. The indexer on the next
            // line also needs JEWEL_TYPE to be one of the three keys added above, or it throws.
            int type = TableManager.GetJewelStatusByIndex(item.idx).JewelType;

            if (equipAbleJewelSlotDic[type])
                return true;
        }


        return false;
    }

    /// <summary>
    /// True as soon as any attribute from GetDailyStageAttributeList passes the per-attribute
    /// overload below; an empty list gives false.
    /// </summary>
    public static bool CheckTowerNewLabel()
    {
        List<int> dailyStageAttributeList = GetDailyStageAttributeList();
        foreach(int attribute in dailyStageAttributeList)
        {
            if (CheckTowerNewLabel((ATTRIBUTE)attribute))
                return true;
        }
        return false;
    }
    public static bool CheckForestNewLabel()
    {
        // IsUseableContennt(7, false) gates the whole check; when it reports false, no tree is
        // examined.
        if (false == ContentOpenManager.IsUseableContennt(7, false))
            return false;

        // jewelTrees is read from the account on each call, and only its values are scanned.
        var treeInfoList = GameManager.instance.NetdataManager.GetAccount().jewelTrees;

        // True when any jewel tree on the account has a positive obtain count; an empty jewelTrees
        // collection gives false.
        foreach (var treeInfo in treeInfoList.Values)
        {
            if (GameManager.instance.NetdataManager.GetJewelTreeObtainCount(treeInfo.idx) > 0)
                return true;
        }
        return false;
    }
    public static bool CheckSpiritSanctumNewLabel()
    {
        // Uses the same content gate pattern as the forest check, with id 8.
        if(false == ContentOpenManager.IsUseableContennt(8, false))
        {
            return false;
        }

        // True once the time-based asset count for id 33 has reached or passed the charge maximum
        // for the same id, so a count equal to the cap already counts. Both values are read from
        // net data on each call.
        if (GameManager.instance.NetdataManager.GetTimeGetAssetCount(33) 
            >= GameManager.instance.NetdataManager.GetCurrencyChargeMax(33))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each handled attribute maps to one fixed dungeon id, and its info row and stage list are
    /// loaded. LIGHT and any other value match no case, so the list stays empty and the method
    /// returns false.
    /// </summary>
    public static bool CheckTowerNewLabel(ATTRIBUTE attribute)
    {
        RowDataContainer.DungeonInfo.DataSegment dongeonData = null;
        // stageDataList is always a fresh list, so its Count can be tested even when no case
        // matched.
        List<RowDataContainer.StageInfo.DataSegment> stageDataList = new List<RowDataContainer.StageInfo.DataSegment>();
        switch (attribute)
        {
            case ATTRIBUTE.EARTH:
                dongeonData = TableManager.GetDungeonInfoByDungeonID(1011);
                stageDataList.AddRange(TableManager.GetStageInfoByDungeonID(1011));
                break;
            case ATTRIBUTE.AQUA:
                dongeonData = TableManager.GetDungeonInfoByDungeonID(1021);
                stageDataList.AddRange(TableManager.GetStageInfoByDungeonID(1021));
                break;
            case ATTRIBUTE.FIRE:
                dongeonData = TableManager.GetDungeonInfoByDungeonID(1031);
                stageDataList.AddRange(TableManager.GetStageInfoByDungeonID(1031));
                break;
            case ATTRIBUTE.WIND:
                dongeonData = TableManager.GetDungeonInfoByDungeonID(1041);
                stageDataList.AddRange(TableManager.GetStageInfoByDungeonID(1041));
                break;
            case ATTRIBUTE.DARK:
                dongeonData = TableManager.GetDungeonInfoByDungeonID(1061);
                stageDataList.AddRange(TableManager.GetStageInfoByDungeonID(1061));
                break;
        }

        // Only the first entry of the stage list is tested, so the order in which TableManager
        // returns stages decides which stage counts. Once that stage has been first-cleared, this
        // attribute never reports true again.
        if (stageDataList.Count > 0 &&
            !GameManager.instance.NetdataManager.IsFirstClearStage(stageDataList[0].StageID))
        {
            // 해당 스테이지를 열기위한 전제 스테이지 체크
            if (dongeonData.Need_Stage != 0)
            {
                // With a prerequisite, the result is true only when the prerequisite is cleared
                // and the dungeon's first stage is not. For example, prerequisite cleared and
                // first stage uncleared gives true; both uncleared gives false.
                if (GameManager.instance.NetdataManager.IsFirstClearStage(dongeonData.Need_Stage))
                {
                    return true;
                }
            }
            else
            {//전제 스테이지가 없으면 단순 해당 스테이지를 클리어 하지 않았음으로 처리
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans the characters of the given position as returned by SortCharacterInfo and returns true
    /// on the first one for which CheckCharacterSubNewLabel is true; no characters means false.
    /// </summary>
    public static bool CheckSubNewLabel(CHARACTER_POSITION postion)
    {
        var list = SortCharacterInfo(postion, SortOptionType1.AscendingOrder, SortOptionType2.DARK);

        foreach (var item in list)
        {
            if (true == CheckCharacterSubNewLabel(item))
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only while the local time from net data lies strictly between the row's BeginDate and
    /// EndDate and charGrp is absent from CharacterChangePanel.GetCharChangeList(). A missing
    /// Char_Change row gives false.
    /// </summary>
    public static bool CheckCharacterChangeNewLabel(int charGrp)
    {
        RowDataContainer.Char_Change.DataSegment row = TableManager.GetChar_ChangeByEvolution_Group_Index(charGrp);

        if (row != null)
        {
            // DateTime.Parse reads the table strings using the current culture and throws
            // FormatException when a string cannot be parsed, so a malformed date surfaces as an
            // exception rather than as false.
            DateTime beginDate = DateTime.Parse(row.BeginDate);
            DateTime endDate = DateTime.Parse(row.EndDate);
            // GetLocalTime is called once per bound. Both bounds are exclusive, so a time exactly
            // equal to BeginDate or EndDate gives false.
            if (beginDate < GameManager.instance.NetdataManager.GetLocalTime() && endDate > GameManager.instance.NetdataManager.GetLocalTime()
                && CharacterChangePanel.GetCharChangeList().Contains(charGrp) == false)
                return true;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// True when a materials-improvement row exists for the item id; the ternary only turns the
    /// null test into a bool.
    /// </summary>
    public static bool IsMakeAbleItem(long itemListID)
    {
        return TableManager.GetMaterialsImprovementByParts(itemListID) != null ? true : false;
    }

    /// <summary>
    /// True when GetNonOverlapDungeonIDStageInfos finds at least one stage for the item.
    /// </summary>
    public static bool IsSearchAble(long itemListID)
    {
        var stageInfo = GetNonOverlapDungeonIDStageInfos(itemListID);
        if (stageInfo.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A null jewel, or one with no status row, gets the neutral grey (200, 200, 200). Otherwise
    /// the colour comes from its JewelType through the int overload.
    /// </summary>
    public static Color GetJewelColor(WELVAVEX.Jewel jewelInfo)
    {
        if(jewelInfo == null)
            return Variable.GetColor(200, 200, 200);

        var enchantInfo = TableManager.GetJewelStatusByIndex(jewelInfo.idx);

        if (enchantInfo == null)
            return Variable.GetColor(200, 200, 200);

        return GetJewelColor(enchantInfo.JewelType);
    }

    /// <summary>
    /// Only RED, BLUE and GREEN have colours. Any other value, including NONE, falls through to
    /// black, unlike the grey the Jewel overload uses for missing data.
    /// </summary>
    public static Color GetJewelColor(int jewelType)
    {
        switch ((JEWEL_TYPE)jewelType)
        {
            case JEWEL_TYPE.RED:
                return Variable.GetColor(255, 189, 189);
            case JEWEL_TYPE.BLUE:
                return Variable.GetColor(115, 207, 255);
            case JEWEL_TYPE.GREEN:
                return Variable.GetColor(155, 255, 115);
        }

        return Variable.GetColor(0, 0, 0);
    }

    /// <summary>
    /// A null jewel yields an empty string; otherwise its level and superGrade are passed to the
    /// overload.
    /// </summary>
    public static string GetJewelLevelString(WELVAVEX.Jewel jewelInfo)
    {
        if (jewelInfo == null)
            return string.Empty;

        return GetJewelLevelString(jewelInfo.level, jewelInfo.superGrade);
    }

    /// <summary>
    /// A positive superGrade replaces the level entirely. Otherwise the level is capped at the
    /// JEWEL_MAX_LEVEL fixed value: if that value were 10, level 12 would show as LV.10 and level 7
    /// as LV.7. The table value is looked up again on each use and cast to int.
    /// </summary>
    public static string GetJewelLevelString(int jewelLevel, int superGrade = 0)
    {
        if(0 < superGrade)
        {
            return "LV." + superGrade;
        }

        if (jewelLevel >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
            return "LV." + (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value;

        return "LV." + jewelLevel;
    }

    /// <summary>
    /// expPercent is read as a whole part plus a fraction: the whole part is compared with
    /// JEWEL_MAX_LEVEL, and the fraction becomes the percentage. For 3.5 with a max above 3, (3.5 %
    /// 1) * 100 = 50, giving 50%. Once the whole part reaches the max, the text is fixed at 100%.
    /// </summary>
    public static string GetJewelExpString(float expPercent)
    {
        if ((int)expPercent >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
            return "100%";

        return ((int)((expPercent % 1f) * 100)).ToString() + "%";
    }

    /// <summary>
    /// Follows the same rule as GetJewelExpString, but returns a 0 to 1 slider fraction: 3.5 gives
    /// 0.5, and a whole part at or above JEWEL_MAX_LEVEL pins the slider at 1.
    /// </summary>
    public static float GetJewelExpSliderValue(float expPercent)
    {
        if ((int)expPercent >= (int)TableManager.GetFixCByParameter("JEWEL_MAX_LEVEL").Value)
            return 1.0f;

        return expPercent % 1f;
    }

    /// <summary>
    /// A null jewel, or a missing ItemList row looked up by the jewel's idx, gives the
    /// Enchant_UI_11 text. Otherwise a positive superGrade wins and formats the name with the
    /// Jewel_9 text through the Jewel_10 pattern. Failing that, the state check below can add the
    /// Jewel_8 text, and otherwise the plain item name is returned.
    /// </summary>
    public static string GetJewelName(WELVAVEX.Jewel jewelInfo)
    {
        if (jewelInfo == null)
            return TableManager.ParseUICode("Enchant_UI_11", true);

        var itemData = TableManager.GetItemListByItemID(jewelInfo.idx);
        if (itemData == null)
            return TableManager.ParseUICode("Enchant_UI_11", true);

        if(0 < jewelInfo.superGrade)
        {
            return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_10", false),
                TableManager.ParseUICode("Jewel_9", true), itemData.Name);
        }

        // Only the bit with value 2 of GetJewelState(jewelInfo, null) is tested, so other bits in
        // the state do not change the name.
        if((GetJewelState(jewelInfo, null) & 2) == 2)
        {
            return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_10", false),
                TableManager.ParseUICode("Jewel_8", true), itemData.Name);
        }

        return itemData.Name;
    }

    /// <summary>
    /// Table-row counterpart of the Jewel overload. It takes SuperGrade directly, uses
    /// TableManager.IsShineJewel on the item ID instead of a state bit to pick the Jewel_8 case,
    /// and formats through Text_Parameter_Character rather than Jewel_10. SuperGrade is still
    /// tested before shine.
    /// </summary>
    public static string GetJewelName(RowDataContainer.ItemList.DataSegment JewelItemData, int SuperGrade)
    {
        if (JewelItemData == null)
            return TableManager.ParseUICode("Enchant_UI_11", true);

        if (0 < SuperGrade)
        {
            return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Parameter_Character", false),
                TableManager.ParseUICode("Jewel_9", true), JewelItemData.Name);
        }

        if (TableManager.IsShineJewel(JewelItemData.ID))
        {
            return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Parameter_Character", false),
                TableManager.ParseUICode("Jewel_8", true), JewelItemData.Name);
        }

        return JewelItemData.Name;
    }

    /// <summary>
    /// A null jewel gets the empty icon. Otherwise type and shine come from the jewel status row
    /// for its idx, and superGrade comes from the jewel itself.
    /// </summary>
    public static string GetJewelIconName(WELVAVEX.Jewel jewelInfo)
    {
        if (jewelInfo == null)
            return "icon_big_jewel_empty";

        var jewelData = TableManager.GetJewelStatusByIndex(jewelInfo.idx);

        return GetJewelIconName(jewelData.JewelType, jewelData.IsShine, jewelInfo.superGrade);
    }

    /// <summary>
    /// A NONE type or NONE shine short-circuits to the empty icon. For a known colour, shine TRUE
    /// with a positive superGrade picks the _s sprite, shine TRUE alone picks _fx, and any other
    /// shine value picks the plain sprite; for example, BLUE with shine TRUE and superGrade 0 gives
    /// icon_big_jewel_blue_fx. Unknown types also fall back to the empty icon.
    /// </summary>
    public static string GetJewelIconName(int jewelType, int shine, int superGrade = 0)
    {
        if (jewelType == (int)JEWEL_TYPE.NONE || shine == (int)JewelIsShine.NONE)
            return "icon_big_jewel_empty";

        switch ((JEWEL_TYPE)jewelType)
        {
            case JEWEL_TYPE.RED:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_big_jewel_red_s";

                    return "icon_big_jewel_red_fx";
                }
                else
                    return "icon_big_jewel_red";
            case JEWEL_TYPE.BLUE:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_big_jewel_blue_s";

                    return "icon_big_jewel_blue_fx";
                }
                else
                    return "icon_big_jewel_blue";
            case JEWEL_TYPE.GREEN:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_big_jewel_green_s";

                    return "icon_big_jewel_green_fx";
                }
                else
                    return "icon_big_jewel_green";
        }

        return "icon_big_jewel_empty";
    }

    /// <summary>
    /// Uses the same branching as GetJewelIconName, but with the icon_jewel_ prefix and superGrade
    /// required. Its fallbacks still return the big empty icon name, so NONE or unknown input
    /// yields icon_big_jewel_empty.
    /// </summary>
    public static string GetJewelSmallIconName(int jewelType, int shine, int superGrade)
    {
        if (jewelType == (int)JEWEL_TYPE.NONE || shine == (int)JewelIsShine.NONE)
            return "icon_big_jewel_empty";

        switch ((JEWEL_TYPE)jewelType)
        {
            case JEWEL_TYPE.RED:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_jewel_red_s";

                    return "icon_jewel_red_fx";
                }
                else
                    return "icon_jewel_red";
            case JEWEL_TYPE.BLUE:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_jewel_blue_s";

                    return "icon_jewel_blue_fx";
                }
                else
                    return "icon_jewel_blue";
            case JEWEL_TYPE.GREEN:
                if (shine == (int)JewelIsShine.TRUE)
                {
                    if (0 < superGrade)
                        return "icon_jewel_green_s";

                    return "icon_jewel_green_fx";
                }
                else
                    return "icon_jewel_green";
        }

        return "icon_big_jewel_empty";
    }

    /// <summary>
    /// Unlike the other colour mappers here, this one passes components as fractions of 255 (176 /
    /// 255f is about 0.69). The same six colours appear as hex tags in the coloured branch of
    /// GetAttriduteString; for example, FIRE 176, 4, 11 is B0040B. Unmatched attributes give
    /// Color.white.
    /// </summary>
    public static Color GetAttributeColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(176 / 255f, 4 / 255f, 11 / 255f);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(0 / 255f, 204 / 255f, 255 / 255f);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(179 / 255f, 124 / 255f, 83 / 255f);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(0 / 255f, 255 / 255f, 204 / 255f);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(214 / 255f, 255 / 255f, 0 / 255f);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(203 / 255f, 202 / 255f, 207 / 255f);
        }

        return Color.white;
    }

    /// <summary>
    /// Fixed RGB bytes per attribute, all dark tints; unmatched attributes give white, which is far
    /// brighter than any mapped value.
    /// </summary>
    public static Color GetSoulStoneBGColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(57, 38, 35);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(35, 38, 57);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(57, 44, 35);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(35, 50, 57);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(57, 55, 35);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(45, 35, 57);
        }

        return Color.white;
    }

    /// <summary>
    /// Per-attribute effect colours. FIRE matches GetAttriduteColor, but AQUA, EARTH, WIND, LIGHT
    /// and DARK differ from it, so the two tables are not interchangeable.
    /// </summary>
    public static Color GetSoulStoneEffectColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(255, 0, 0);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(71, 141, 255);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(255, 164, 0);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(0, 255, 202);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(228, 251, 83);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(165, 83, 251);
        }

        return Color.white;
    }

    /// <summary>
    /// The six attribute colours match GetAttriduteBgColor value for value, but the fallback here
    /// is a brown (97, 78, 19) rather than white.
    /// </summary>
    public static Color GetMapSimpleNameBGColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(109, 37, 26);//Fire
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(32, 67, 110);//Water
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(109, 67, 26);//Earth
            case ATTRIBUTE.WIND:
                return Variable.GetColor(23, 96, 95);//Wind
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(96, 89, 23);//Light
            case ATTRIBUTE.DARK:
                return Variable.GetColor(74, 64, 103);//Dark
        }

        return Variable.GetColor(97, 78, 19);
    }

    /// <summary>
    /// Difficulties 1 to 4 each have their own colour, and 11 to 14 share a single colour; any
    /// other value gives white.
    /// </summary>
    public static Color GetMapSimpleDifficultyLabelColor(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return Variable.GetColor(140, 255, 103);//Easy
            case 2:
                return Variable.GetColor(103, 255, 255);//Normal
            case 3:
                return Variable.GetColor(255, 66, 56);//Hard
            case 4:
                return Variable.GetColor(253, 96, 255);//Hell
            case 11:
            case 12:
            case 13:
            case 14:
                return Variable.GetColor(104, 62, 25);
        }

        return Color.white;
    }

    /// <summary>
    /// Only difficulties 1 to 4 are mapped, so 11 to 14 get white here even though the label colour
    /// and text methods handle them.
    /// </summary>
    public static Color GetMapSimpleDifficultyBGColor(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return Variable.GetColor(0, 126, 0);//Easy
            case 2:
                return Variable.GetColor(0, 110, 126);//Normal
            case 3:
                return Variable.GetColor(104, 14, 14);//Hard
            case 4:
                return Variable.GetColor(85, 3, 10);//Hell
        }

        return Color.white;
    }

    /// <summary>
    /// Each handled difficulty, 1 to 4 and 11 to 14, has its own Difficulty_n UI code; other values
    /// give an empty string.
    /// </summary>
    public static string GetMapSimpleDifficultyBGstring(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return TableManager.ParseUICode("Difficulty_1", true);//Easy
            case 2:
                return TableManager.ParseUICode("Difficulty_2", true);//Normal
            case 3:
                return TableManager.ParseUICode("Difficulty_3", true);//Hard
            case 4:
                return TableManager.ParseUICode("Difficulty_4", true);//Hell
            case 11:
                return TableManager.ParseUICode("Difficulty_11", true);
            case 12:
                return TableManager.ParseUICode("Difficulty_12", true);
            case 13:
                return TableManager.ParseUICode("Difficulty_13", true);
            case 14:
                return TableManager.ParseUICode("Difficulty_14", true);
        }

        return string.Empty;
    }

    /// <summary>
    /// Lower-case names exist only for 1 to 4; 11 to 14 and any other value give an empty string.
    /// </summary>
    public static string GetDifficultyEngString(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return "easy";//Easy
            case 2:
                return "normal";//Normal
            case 3:
                return "hard";//Hard
            case 4:
                return "hell";//Hell
        }

        return string.Empty;
    }

    /// <summary>
    /// Colours exist for difficulties 1 to 4 only; any other value gives white.
    /// </summary>
    public static Color GetDifficultyStageButtonIconColor(int difficulty)
    {
        switch (difficulty)
        {
            case 1:
                return Variable.GetColor(153, 255, 52);//Easy
            case 2:
                return Variable.GetColor(0, 217, 186);//Normal
            case 3:
                return Variable.GetColor(255, 109, 52);//Hard
            case 4:
                return Variable.GetColor(224, 0, 226);//Hell
        }

        return Color.white;
    }

    /// <summary>
    /// Parameter String 형태의 문자열 리턴
    /// </summary>
    /// <param name="statC"></param>
    /// <returns></returns>
    public static string GetStatValueString(string statC)
    {
        // The stat code itself is passed as the UI code key.
        return TableManager.ParseUICode(statC, true);
    }

    /// <summary>
    /// Codes are grouped by the digit they carry. The six forms YOU_n_SPC, TO_ATTRIBUTE_n,
    /// YOU_n_ATK, YOU_n_DEF, ME_n_ATK and ME_n_DEF share one hex colour tag for each n from 1 to 6,
    /// so ME_3_DEF and TO_ATTRIBUTE_3 both give [FF2020]. Matching is exact and case-sensitive, and
    /// any other string gives the white tag.
    /// </summary>
    public static string GetStatValueColor(string statC)
    {
        switch (statC)
        {
            case "YOU_1_SPC":
            case "TO_ATTRIBUTE_1":
            case "YOU_1_ATK":
            case "YOU_1_DEF":
            case "ME_1_ATK":
            case "ME_1_DEF":
                return "[FF9600]";
            case "YOU_2_SPC":
            case "TO_ATTRIBUTE_2":
            case "YOU_2_ATK":
            case "YOU_2_DEF":
            case "ME_2_ATK":
            case "ME_2_DEF":
                return "[6DB2FF]";
            case "YOU_3_SPC":
            case "TO_ATTRIBUTE_3":
            case "YOU_3_ATK":
            case "YOU_3_DEF":
            case "ME_3_ATK":
            case "ME_3_DEF":
                return "[FF2020]";
            case "YOU_4_SPC":
            case "TO_ATTRIBUTE_4":
            case "YOU_4_ATK":
            case "YOU_4_DEF":
            case "ME_4_ATK":
            case "ME_4_DEF":
                return "[32FFDB]";
            case "YOU_5_SPC":
            case "TO_ATTRIBUTE_5":
            case "YOU_5_ATK":
            case "YOU_5_DEF":
            case "ME_5_ATK":
            case "ME_5_DEF":
                return "[FFDF32]";
            case "YOU_6_SPC":
            case "TO_ATTRIBUTE_6":
            case "YOU_6_ATK":
            case "YOU_6_DEF":
            case "ME_6_ATK":
            case "ME_6_DEF":
                return "[A282FF]";
        }

        return "[FFFFFF]";
    }

    /// <summary>
    /// Each of the four character types has its own frame sprite; any other value gives an empty
    /// string.
    /// </summary>
    public static string GetCharacterFrameSpriteName(CHARACTER_TYPE type)
    {
        switch((CHARACTER_TYPE)type)
        {
            case CHARACTER_TYPE.HERO:
                return "scrollviewitem_item_03";
            case CHARACTER_TYPE.FELLOW:
                return "scrollviewitem_item_02";
            case CHARACTER_TYPE.MONSTER:
                return "square_edge_plw";
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "square_edge_boss";
        }

        return string.Empty;
    }

    /// <summary>
    /// 캐릭터 타입을 나타내는 아이콘 이미지 스프라이트 이름을 리턴
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetCharacterTypeIconSpriteName(CHARACTER_TYPE type)
    {
        // HERO has its own icon, and the three other listed types share icon_fellow_01.
        switch ((CHARACTER_TYPE)type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_hero_01";
            case CHARACTER_TYPE.FELLOW:
            case CHARACTER_TYPE.MONSTER:
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_fellow_01";
        }

        return string.Empty;
    }

    /// <summary>
    /// HERO, FELLOW and MONSTER are localized through UI codes, while BOSS_MONSTER returns the
    /// literal text BOSS_MONSTER; other values give an empty string.
    /// </summary>
    public static string GetCharacterTypeString(CHARACTER_TYPE type)
    {
        switch ((CHARACTER_TYPE)type)
        {
            case CHARACTER_TYPE.HERO:
                return TableManager.ParseUICode("Main_UI_15", true);
            case CHARACTER_TYPE.FELLOW:
                return TableManager.ParseUICode("N_D_UI_16", true);
            case CHARACTER_TYPE.MONSTER:
                return TableManager.ParseUICode("Common_UI_8", true);
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "BOSS_MONSTER";
        }
        return string.Empty;
    }

    /// <summary>
    /// HERO gets its own rebirth sprite, while FELLOW, MONSTER and BOSS_MONSTER share
    /// icon_rebirth_plw.
    /// </summary>
    public static string GetRebirthSpriteName(CHARACTER_TYPE type)
    {
        switch ((CHARACTER_TYPE)type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_rebirth_hero";
            case CHARACTER_TYPE.FELLOW:
            case CHARACTER_TYPE.MONSTER:
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_rebirth_plw";
        }

        return string.Empty;
    }

    /// <summary>
    /// Opaque background colours with alpha passed explicitly as 255; unmatched attributes give
    /// opaque white.
    /// </summary>
    public static Color GetAttriduteBgColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(109, 37, 26, 255);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(32, 67, 110, 255);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(109, 67, 26, 255);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(23, 96, 95, 255);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(96, 89, 23, 255);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(74, 64, 103, 255);
        }

        return Variable.GetColor(255, 255, 255, 255);
    }

    /// <summary>
    /// Opaque attribute colours with alpha passed explicitly as 255; unmatched attributes give
    /// opaque white.
    /// </summary>
    public static Color GetAttriduteColor(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return Variable.GetColor(255, 0, 0, 255);
            case ATTRIBUTE.AQUA:
                return Variable.GetColor(86, 154, 255, 255);
            case ATTRIBUTE.EARTH:
                return Variable.GetColor(255, 162, 0, 255);
            case ATTRIBUTE.WIND:
                return Variable.GetColor(0, 255, 198, 255);
            case ATTRIBUTE.LIGHT:
                return Variable.GetColor(222, 255, 0, 255);
            case ATTRIBUTE.DARK:
                return Variable.GetColor(152, 130, 221, 255);
        }

        return Variable.GetColor(255, 255, 255, 255);
    }

    /// <summary>
    /// Grades 1 to 6 map to hex colour tags. Any other grade returns [-], the same string
    /// GetAttriduteString appends after a coloured name.
    /// </summary>
    public static string GetGradeColorTag(int grade)
    {
        switch(grade)
        {
            case 1:
                return "[FFFF00]";
            case 2:
                return "[FF9704]";
            case 3:
                return "[D21E4E]";
            case 4:
                return "[379D51]";
            case 5:
                return "[6157ED]";
            case 6:
                return "[951E92]";
        }

        return "[-]";
    }
    /// <summary>
    /// FELLOW and MONSTER share the plw circle, while HERO and BOSS_MONSTER each have their own;
    /// anything else gives an empty string.
    /// </summary>
    public static string GetAttriduteCircleBGSpriteName(CHARACTER_TYPE type)
    {
        switch ((CHARACTER_TYPE)type)
        {
            case CHARACTER_TYPE.HERO:
                return "icon_attribute_circle_hero";
            case CHARACTER_TYPE.FELLOW:
                return "icon_attribute_circle_plw";
            case CHARACTER_TYPE.MONSTER:
                return "icon_attribute_circle_plw";
            case CHARACTER_TYPE.BOSS_MONSTER:
                return "icon_attribute_circle_boss";
        }
        return string.Empty;
    }

    /// <summary>
    /// Unmatched attributes return the four-character text null, not a null reference. The effect
    /// and attribute icon methods below follow the same rule.
    /// </summary>
    public static string GetRuinsAttributeIconName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "icon_ruins_06";
            case ATTRIBUTE.AQUA:
                return "icon_ruins_05";
            case ATTRIBUTE.EARTH:
                return "icon_ruins_04";
            case ATTRIBUTE.WIND:
                return "icon_ruins_07";
            case ATTRIBUTE.LIGHT:
                return "icon_ruins_02";
            case ATTRIBUTE.DARK:
                return "icon_ruins_03";
        }

        return "null";
    }

    public static string GetRuinsAttributeEffName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "eff_UI_ruins_popup_fire";
            case ATTRIBUTE.AQUA:
                return "eff_UI_ruins_popup_water";
            case ATTRIBUTE.EARTH:
                return "eff_UI_ruins_popup_land";
            case ATTRIBUTE.WIND:
                return "eff_UI_ruins_popup_wind";
            case ATTRIBUTE.LIGHT:
                return "eff_UI_ruins_popup_light";
            case ATTRIBUTE.DARK:
                return "eff_UI_ruins_popup_dark";
        }

        return "null";
    }

    /// <summary>
    /// Icons are numbered 01 to 06 in the order FIRE, AQUA, EARTH, WIND, LIGHT, DARK, which is not
    /// the order used by the ruins icons above.
    /// </summary>
    public static string GetAttributeIconName(ATTRIBUTE type)
    {
        switch (type)
        {
            case ATTRIBUTE.FIRE:
                return "icon_Attridute_small_01";
            case ATTRIBUTE.AQUA:
                return "icon_Attridute_small_02";
            case ATTRIBUTE.EARTH:
                return "icon_Attridute_small_03";
            case ATTRIBUTE.WIND:
                return "icon_Attridute_small_04";
            case ATTRIBUTE.LIGHT:
                return "icon_Attridute_small_05";
            case ATTRIBUTE.DARK:
                return "icon_Attridute_small_06";
        }

        return "null";
    }

    /// <summary>
    /// Walks ATTRIBUTE values 1 to 6 and keeps the localized name of each attribute whose
    /// ToAttributeBit mask is fully present in BitData, so names come out in ascending attribute
    /// order. Passing GetAllAttributeBit() returns all six names.
    /// </summary>
    public static string[] GetAttributeStrings(int BitData)
    {
        var attributeStrings = new List<string>();

        for (int i = 1; i < 7; i++)
        {
            if ((BitData & Util.ToAttributeBit((ATTRIBUTE)i)) == Util.ToAttributeBit((ATTRIBUTE)i))
            {
                attributeStrings.Add(Util.GetAttriduteString((ATTRIBUTE)i));
            }
        }

        return attributeStrings.ToArray();
    }

    /// <summary>
    /// ORs together the masks for ATTRIBUTE values 1 to 6, the same range that GetAttributeStrings
    /// tests.
    /// </summary>
    public static int GetAllAttributeBit()
    {
        int totalBit = 0;

        for (int i = 1; i < 7; i++)
        {
            totalBit |= Util.ToAttributeBit((ATTRIBUTE)i);
        }

        return totalBit;
    }

    /// <summary>
    /// With color set, the localized name is wrapped in the attribute's hex tag and closed with
    /// [-]; otherwise the bare localized name is returned. Attribute_1 to Attribute_6 follow the
    /// order EARTH, AQUA, FIRE, WIND, LIGHT, DARK. Any other attribute returns the text null in
    /// both modes.
    /// </summary>
    public static string GetAttriduteString(ATTRIBUTE type, bool color = false)
    {
        if (true == color)
        {
            switch (type)
            {
                case ATTRIBUTE.EARTH:
                    return "[B37C53]" + TableManager.ParseUICode("Attribute_1", true) + "[-]";
                case ATTRIBUTE.AQUA:
                    return "[00CCFF]" + TableManager.ParseUICode("Attribute_2", true) + "[-]";
                case ATTRIBUTE.FIRE:
                    return "[B0040B]" + TableManager.ParseUICode("Attribute_3", true) + "[-]";
                case ATTRIBUTE.WIND:
                    return "[00FFCC]" + TableManager.ParseUICode("Attribute_4", true) + "[-]";
                case ATTRIBUTE.LIGHT:
                    return "[D6FF00]" + TableManager.ParseUICode("Attribute_5", true) + "[-]";
                case ATTRIBUTE.DARK:
                    return "[CBCACF]" + TableManager.ParseUICode("Attribute_6", true) + "[-]";
            }
        }
        else
        {
            switch (type)
            {
                case ATTRIBUTE.EARTH:
                    return TableManager.ParseUICode("Attribute_1", true);
                case ATTRIBUTE.AQUA:
                    return TableManager.ParseUICode("Attribute_2", true);
                case ATTRIBUTE.FIRE:
                    return TableManager.ParseUICode("Attribute_3", true);
                case ATTRIBUTE.WIND:
                    return TableManager.ParseUICode("Attribute_4", true);
                case ATTRIBUTE.LIGHT:
                    return TableManager.ParseUICode("Attribute_5", true);
                case ATTRIBUTE.DARK:
                    return TableManager.ParseUICode("Attribute_6", true);
            }
        }
        return "null";
    }

    /// <summary>
    /// 캐릭터의 전열을 나타내는 아이콘 이미지 스프라이트 이름을 리턴
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetPositionIconSpriteName(CHARACTER_POSITION type)
    {
        // FIRST, SECOND and THIRD map to the front, mid and rear icons; any other position returns
        // the text null.
        switch ((CHARACTER_POSITION)type)
        {
            case CHARACTER_POSITION.FIRST:
                
                return "icon_front_01"; 
            case CHARACTER_POSITION.SECOND:
                return "icon_mid_01";
            case CHARACTER_POSITION.THIRD:
                return "icon_rear_01";
        }
        return "null";
    }
}
