/*
 * Static helpers that read rows from game data sheets held by the GameManager's repository, plus
 * name checks and text masking built on top of them. Most getters first check that the repository
 * exists, fetch a sheet by name, cast it to its row container type and query one index; they
 * return null when the repository, the sheet or matching rows are missing, and single-row getters
 * return only the first matching row. Composite methods filter those results in memory, mainly the
 * day-of-week DailyStage rows and the difficulty-filtered DungeonInfo rows. FixC and LDColor rows
 * are cached in static dictionaries after their first successful lookup. The Prohibit and
 * ParameterLimit sheets are copied wholesale into dictionaries, and forbidden words load lazily
 * the first time a check or a masking call finds that dictionary empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RowDataContainer;

/// <summary>
/// 테이블 조회를 편하게 하기 위한 클래스
/// 기본 Get 메서드에서 #s를 파싱해 준다
/// </summary>
public partial class TableManager
{
    #region 지역화 테이블 부가 기능
    protected static ExternalLocalizeTable kExtLocalizeTable = null;
    #endregion

    public static WELVAVEX.LookUpTable CharacterGetTable;
    public static WELVAVEX.BpRef BpTable;

    #region 파라미터 테이블에 대한 처리

    /// <summary>
    /// Cache of LDColor rows keyed by ID, filled by GetLDColorByID only when a lookup finds a row,
    /// so an ID with no row is queried again on every call.
    /// </summary>
    private static Dictionary<int, RowDataContainer.LDColor.DataSegment> LDColorDicData = new Dictionary<int, RowDataContainer.LDColor.DataSegment>();
    /// <summary>
    /// Cache of FixC rows keyed by parameter name. GetFixCByParameter checks it before it touches
    /// the repository, so a cached row is returned even when no repository is set.
    /// </summary>
    private static Dictionary<string, RowDataContainer.FixC.DataSegment> LoadedFixcValue = new Dictionary<string, FixC.DataSegment>();
    /// <summary>
    /// Forbidden words grouped by each row's Apply value, which the checks use as a bitmask.
    /// LoadProhibit only appends, so loading the sheet twice would list each word twice.
    /// </summary>
    private static Dictionary<int, List<string>> ProhibitDic = new Dictionary<int, List<string>>();
    /// <summary>
    /// Used as a set of single characters: IsProhibitByApply rejects a guild or nick name
    /// containing any one of them, including the space and both square brackets.
    /// </summary>
    private static string DiableWord = "[~!@#$%^&*()=+|/\\:;?\"<>' ]-.,_`";
    /// <summary>
    /// Filled by LoadParameterLimit and keyed by Parameter_Name. When names repeat, the first row
    /// read is kept and later rows are ignored.
    /// </summary>
    private static Dictionary<string, ParameterLimit.DataSegment> ParameterLimitDic = new Dictionary<string, ParameterLimit.DataSegment>();
    #endregion
    
    #region 상점 - Currency_Charge
    private static Dictionary<int, RowDataContainer.Currency_Charge.DataSegment> CurrencyDicData = new Dictionary<int, RowDataContainer.Currency_Charge.DataSegment>();
    #endregion

    #region 스탯 테이블에 대한 처리

    private static MultiKeyDictionary<ConstantStat, int, List<KeyValuePair<int, int>>> LoadedStatValues = new MultiKeyDictionary<ConstantStat, int, List<KeyValuePair<int, int>>>(); // Status 관련 테이블 데이터

    #endregion

    #region mosnter parameter handling

    private static Dictionary<int, Dictionary<int, Dictionary<int, RowDataContainer.MonsterParameter.DataSegment>>> MonsterParametersDic = new Dictionary<int, Dictionary<int, Dictionary<int, MonsterParameter.DataSegment>>>();

    #endregion


    private static Dictionary<int, Dictionary<int, Dictionary<int, Equipment_Status.DataSegment>>> EquipmentStatusDic = new Dictionary<int, Dictionary<int, Dictionary<int, Equipment_Status.DataSegment>>>();

    private static Dictionary<int, List<long>> charEquipNeedItemDic = new Dictionary<int, List<long>>();

    private static Dictionary<long, List<int>> itemNeedCharGrpDic = new Dictionary<long, List<int>>();

    #region Equipment_Improvement data

    private static List<RowDataContainer.Materials_Improvement.DataSegment> MaterailImprovementDataList = null;
    private static Dictionary<int, Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>>> LoadedEquipment_Improvement
          = new Dictionary<int, Dictionary<int, Dictionary<int, List<RowDataContainer.Equipment_Improvement.DataSegment>>>>();

    #endregion

    #region 가이드
    private static Dictionary<int, List<RowDataContainer.Guide.DataSegment>> GuideDicByGuideGrade = new Dictionary<int, List<Guide.DataSegment>>();
       

    #endregion

    #region Shop_Category
    public static Dictionary<int, bool> ShopCategoryEventDic = new Dictionary<int, bool>();

    #endregion

    #region 미궁
    /// <summary>
    /// 던전 테이블에서 ID를 기준으로 던전 하나의 데이터를 읽어온다
    /// </summary>
    /// <param name="DungeonID"></param>
    /// <returns></returns>
    public static RowDataContainer.DungeonInfo.DataSegment GetDungeonInfoByDungeonID(long DungeonID)
    {
        // Three cases return null here: no repository, a missing "DungeonInfo" sheet or one of
        // another type (the as-cast gives null), or no rows for the ID. Only the first row is
        // returned when the ID matches several.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetDungeonInfoByDungeonID(DungeonID);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as RowDataContainer.DungeonInfo.DataSegment;
        }

        return null;
    }

    /// <summary>
    /// Returns every row of the given type. When none match it returns null rather than an empty
    /// array, so callers must check for null.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByType(int DungeonType)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetDungeonInfoByType(DungeonType);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.DungeonInfo.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// Same pattern keyed by difficulty. GetDungeonInfoByTypeAndDifficulty relies on null here
    /// meaning that no row has this difficulty.
    /// </summary>
    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByDifficulty(int Difficulty)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DungeonInfo") as RowDataContainer.DungeonInfo;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetDungeonInfoByDifficulty(Difficulty);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.DungeonInfo.DataSegment>();
        }

        return null;
    }

    public static RowDataContainer.DungeonInfo.DataSegment[] GetDungeonInfoByTypeAndDifficulty(int DungeonType, int Difficulty)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Filters the difficulty rows by type in memory. For example, difficulty-2 rows of
            // types 1, 1 and 3 with DungeonType 1 give a two-element array. The result is null
            // when no row has the difficulty, but an empty array when rows exist and none has the
            // type.
            DungeonInfo.DataSegment[] hDatas = GetDungeonInfoByDifficulty(Difficulty);
            if (hDatas != null)
            {
                List<DungeonInfo.DataSegment> datas = new List<DungeonInfo.DataSegment>();
                foreach (DungeonInfo.DataSegment hDungeonInfo in hDatas)
                {
                    if (hDungeonInfo.Type == DungeonType)
                        datas.Add(hDungeonInfo);
                }

                return datas.ToArray();
            }
        }

        return null;
    }

    public static RowDataContainer.DungeonInfo.DataSegment GetTodayWeeklyDungeonData(int dayOfWeek)
    {
        // Scans the day's DailyStage rows in table order and returns the first one that leads to a
        // dungeon of the ancient type.
        DailyStage.DataSegment[] hDailyDatas = TableManager.GetDailyStageByAvailable_Day(dayOfWeek);

        // The day lookup returns null when there are no rows, so a day with no entries returns
        // null here.
        if (hDailyDatas == null)
            return null;
        foreach (DailyStage.DataSegment hData in hDailyDatas)
        {
            // 플레이 컨텐츠가 던전이 아니면 넘어간다
            if (hData.Type != 1)
                continue;
            // For a type-1 DailyStage row, Value is read as a DungeonInfo ID. Rows pointing at
            // missing dungeons or at dungeons of another type are skipped.
            DungeonInfo.DataSegment hDungeonInfo = GetDungeonInfoByDungeonID(hData.Value);
            if (hDungeonInfo != null && hDungeonInfo.Type == (int)DUNGEON_TYPE.ANCIENT_DUNGEON)
                return hDungeonInfo;
        }

        return null;
    }

    #endregion

    #region StageInfo (미궁)
    /// <summary>
    /// 던전 ID를 넘겨서 해당 던전에 속한 스테이지 정보를 가져온다.
    /// </summary>
    /// <param name="DungeonID"></param>
    /// <returns></returns>
    public static RowDataContainer.StageInfo.DataSegment[] GetStageInfoByDungeonID(long DungeonID)
    {
        // Returns every StageInfo row of the dungeon as an array, or null when the dungeon has
        // none.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StageInfo") as RowDataContainer.StageInfo;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetStageInfoByDungeonID(DungeonID);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.StageInfo.DataSegment>();
        }

        return null;
    }

    public static RowDataContainer.StageInfo.DataSegment GetStageInfoByDungeonIDStageOrder(long DungeonID, int StageOrder)
    {
        // Callers must pass a dungeon that has stage rows: the result is iterated directly, and
        // GetStageInfoByDungeonID returns null for a dungeon with no rows.
        var Datas = GetStageInfoByDungeonID(DungeonID);
        foreach (var data in Datas)
        {
            if (data.StageOrder == StageOrder)
                return data;
        }

        return null;
    }

    public static RowDataContainer.StageInfo.DataSegment GetNextStageInfoByDungeonIDStageOrder(long DungeonID, int StageOrder)
    {
        var Datas = GetStageInfoByDungeonID(DungeonID);
        // Looks for the following stage in the same dungeon first. For example, DungeonID 100 with
        // StageOrder 5 looks for order 6 in dungeon 100.
        int nextStageOrder = StageOrder + 1;
        foreach (var data in Datas)
        {
            if (data.StageOrder == nextStageOrder)
                return data;
        }
        // If the same dungeon has no following stage, DungeonID + 1 is treated as the next dungeon
        // and its stage with order 1 is returned. In the example this is dungeon 101, order 1.
        // When neither is found the result is null.
        long nextDungeonID = DungeonID + 1;
        nextStageOrder = 1;
        Datas = GetStageInfoByDungeonID(nextDungeonID);
        if (Datas != null)
        { 
            foreach (var data in Datas)
            {
                if (data.StageOrder == nextStageOrder)
                    return data;
            }
        }
        
        return null;
    }

    /// <summary>
    /// 스테이지 ID에 따른 스테이지 정보를 받아온다.
    /// </summary>
    /// <param name="StageID"></param>
    /// <returns></returns>
    public static RowDataContainer.StageInfo.DataSegment GetStageInfoByStageID(long StageID)
    {
        // Looks up one stage directly by its own ID and returns the first matching row.
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StageInfo") as RowDataContainer.StageInfo;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetStageInfoByStageID(StageID);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as RowDataContainer.StageInfo.DataSegment;
        }

        return null;
    }
    #endregion

    #region StartLink
    /// <summary>
    /// 던전에 들어갔을때 스트링을 구분하기 위해 던전 리소스 네임을 기준으로 LinkID를 추출한다.
    /// </summary>
    /// <param name="StageResourceName"></param>
    public static RowDataContainer.StartLink.DataSegment[] GetStartLinkInfos(string StageResourceName)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // StartLink rows are indexed by the stage resource name. GetStartLinkName picks among
            // the returned rows by LinkID.
            var kSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StartLink") as RowDataContainer.StartLink;
            if (kSystemTable == null)
                return null;

            var kData = kSystemTable.GetStartLinkByStageResource(StageResourceName);
            if (kData != null && kData.GetDataUnitCount() > 0)
                return kData.GetDataUnitsToArrayByType<RowDataContainer.StartLink.DataSegment>();
        }

        return null;
    }

    /// <summary>
    /// 실제 던전 ResourceName과 첫번째 LinkID를 토대로 출력될 스트링을 추출한다.
    /// </summary>
    /// <param name="StageResourceName"> 던전 ResourceName </param>
    /// <param name="FirstLinkName">LinkID</param>
    /// <returns></returns>
    public static string GetStartLinkName(string StageResourceName, string FirstLinkName)
    {
        StartLink.DataSegment[] linkInfos = TableManager.GetStartLinkInfos(StageResourceName);
        // linkInfos is null when no links exist for the resource, which is treated as no match.
        // string.Empty is returned when no LinkID matches.
        for (int index = 0; linkInfos != null && index < linkInfos.Length; index++)
        {
            // LinkID가 일치하면 해당 문자열을 추출한다.
            if (linkInfos[index].LinkID == FirstLinkName)
                return linkInfos[index].StartLink;
        }

        return string.Empty;
    }

    #endregion

    #region ImmotalTemple

    public static ImmotalTempleMob.DataSegment GetImmotalTempleMobByIndex(int Index)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Same lookup pattern on the "ImmotalTempleMob" sheet, keyed by row index and
            // returning the first match.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "ImmotalTempleMob") as RowDataContainer.ImmotalTempleMob;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetImmotalTempleMobByIndex(Index);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as ImmotalTempleMob.DataSegment;
        }

        return null;
    }

    public static ImmotalTempleMob.DataSegment[] GetImmotalTempleMobByAttribute(int AttributeIndex)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Returns all ImmotalTempleMob rows with the given attribute, or null when there are
            // none.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "ImmotalTempleMob") as RowDataContainer.ImmotalTempleMob;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetImmotalTempleMobByAttribute(AttributeIndex);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<ImmotalTempleMob.DataSegment>();
        }

        return null;
    }

    #endregion

    #region StageItem

    public static RowDataContainer.StageItem.DataSegment GetStageItemByStageID(long StageID)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Returns the first StageItem row for the stage ID.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StageItem") as RowDataContainer.StageItem;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetStageItemByStageID(StageID);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as RowDataContainer.StageItem.DataSegment;
        }

        return null;
    }

    public static RowDataContainer.StageItem.DataSegment[] GetStageItemArray()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Unlike the other getters, this returns every row of the sheet with no row-count
            // check.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StageItem") as RowDataContainer.StageItem;
            if (hSystemTable == null)
                return null;

            return hSystemTable.GetDataUnitsToArrayByType<RowDataContainer.StageItem.DataSegment>();
        }

        return null;
    }

    #endregion

    #region StageDesign
    /// <summary>
    /// 스테이지 디자인 데이터
    /// </summary>
    /// <param name="spriteBackgroundName">배경 이미지 이름</param>
    /// <returns></returns>
    public static RowDataContainer.StageDesign.DataSegment GetStageDesignByBackground(string spriteBackgroundName)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Stage design rows are keyed by background sprite name, and the first match wins.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "StageDesign") as StageDesign;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetStageDesignByBackground(spriteBackgroundName);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as StageDesign.DataSegment;
        }

        return null;
    }
    #endregion

    #region DailyStage
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByAvailable_Day(int dayOfWeek)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Base lookup for every day-of-week filter below. It returns null, not an empty array,
            // for a day with no rows.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DailyStage") as DailyStage;
            if (hSystemTable == null)
                return null;
            var hData = hSystemTable.GetDailyStageByAvailable_Day(dayOfWeek);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
        }

        return null;
    }
    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByWeekAndType(int dayOfWeek, int type)
    {
        var list = new List<RowDataContainer.DailyStage.DataSegment>();
        var list1 = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        // Every day-based filter below treats a missing lookup result as empty, so a day with no
        // rows gives an empty result.
        foreach (var item1 in list1)
        {
            // Keeps only rows whose Type equals the argument, in table order.
            if (type == item1.Type)
                list.Add(item1);
        }
        return list.ToArray();
    }

    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByWeekAndDifficulty(int dayOfWeek, int difficulty)
    {
        var list = new List<RowDataContainer.DailyStage.DataSegment>();
        var list1 = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        foreach (var item1 in list1)
        {
            // Same filter as above, but on Difficulty.
            if (difficulty == item1.Difficulty)
                list.Add(item1);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns a List rather than an array, and it is empty when nothing matches.
    /// </summary>
    public static List<RowDataContainer.DailyStage.DataSegment> GetDailyStageByAttribute(int dayOfWeek, int attribute)
    {
        var list = new List<RowDataContainer.DailyStage.DataSegment>();
        var list1 = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        foreach (var item1 in list1)
        {
            if (attribute == item1.Attribute)
                list.Add(item1);
        }
        return list;
    }

    public static RowDataContainer.DailyStage.DataSegment GetDailyStageByAttributeAndDifficulty(int dayOfWeek, int attribute, int difficulty)
    {
        var list = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        foreach (var item1 in list)
        {
            // Returns the first row in table order that matches both attribute and difficulty, or
            // null.
            if (attribute == item1.Attribute && difficulty == item1.Difficulty)
                return item1;
        }
        return null;
    }

    public static List<int> GetDailyStageInAttributeByAvailable_Day(int dailyStageType, int dayOfWeek)
    {
        var list = new List<int>();
        var list1 = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        foreach (var item1 in list1)
        {
            // Collects distinct attributes in first-seen order. For example, matching rows with
            // attributes 2, 1, 2 give [2, 1].
            if (dailyStageType == item1.Type && false == list.Contains(item1.Attribute))
                list.Add(item1.Attribute);
        }
        return list;
    }

    public static bool IsDayOfWeekImmortal(int stageOrder, int dayOfWeek)
    {
        bool result = false;

        // Compares each immortal-type row's Attribute with stageOrder. The result becomes true on
        // any match, and later rows cannot reset it.
        List<DailyStage.DataSegment> dataImmortal = GetDailyStageByType_DayOfWeek(DAILY_STAGE_TYPE.IMMORTAL, dayOfWeek);
        for (int i = 0; dataImmortal != null && i < dataImmortal.Count; i++)
        {
            if (dataImmortal[i].Attribute == stageOrder)
                result = true;
        }

        return result;
    }

    public static List<RowDataContainer.DailyStage.DataSegment> GetDailyStageByType_DayOfWeek(int dailyStageType, int dayOfWeek)
    {
        var list = new List<RowDataContainer.DailyStage.DataSegment>();
        var list1 = TableManager.GetDailyStageByAvailable_Day(dayOfWeek) ?? new RowDataContainer.DailyStage.DataSegment[0];
        foreach (var item1 in list1)
        {
            if (dailyStageType == item1.Type)
                list.Add(item1);
        }
        return list;
    }

    public static RowDataContainer.DailyStage.DataSegment GetDailyStageByValue(long value)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DailyStage") as DailyStage;
            if (hSystemTable == null)
                return null;
            // Returns only the first row whose Value matches. GetDailyStageArrByValue uses the
            // same index and returns all such rows.
            var hData = hSystemTable.GetDailyStageByValue(value);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as RowDataContainer.DailyStage.DataSegment;
        }

        return null;
    }

    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageArrByValue(long value)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DailyStage") as DailyStage;
            if (hSystemTable == null)
                return null;
            var hData = hSystemTable.GetDailyStageByValue(value);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
        }

        return null;
    }

    public static RowDataContainer.DailyStage.DataSegment[] GetDailyStageByType(int type)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_GameData, "DailyStage") as DailyStage;
            if (hSystemTable == null)
                return null;
            // Returns all DailyStage rows of a type regardless of day, or null when none exist.
            var hData = hSystemTable.GetDailyStageByType(type);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnitsToArrayByType<RowDataContainer.DailyStage.DataSegment>();
        }

        return null;
    }

    public static List<RowDataContainer.DailyStage.DataSegment> GetDailyStageByTypeAndAvailable_Day(int type, int dayOfWeek)
    {
        var list = new List<RowDataContainer.DailyStage.DataSegment>();
        // Callers must pass a type that has rows, since this result is iterated without a null
        // check. The rows are then narrowed to those whose Available_Day equals dayOfWeek.
        var LDDatas = GetDailyStageByType(type);
        foreach (var item in LDDatas)
        {
            if (dayOfWeek == item.Available_Day)
                list.Add(item);
        }
        return list;
    }
    #endregion

    #region UI
    /// <summary>
    /// UI 코드로 검색
    /// </summary>
    /// <param name="Code"></param>
    /// <returns></returns>
    private static RowDataContainer.UI.DataSegment GetUIByCode(string Code)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // UI strings live in the general table group, not the game data group used by the
            // stage and dungeon getters.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "UI") as RowDataContainer.UI;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetParseUICodeByCode(Code);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as UI.DataSegment;
        }

        return null;
    }

    /// <summary>
    /// UI 코드에 해당하는 문자열을 반환한다. 없으면 코드를 그대로 반환한다.
    /// </summary>
    /// <param name="Code"></param>
    /// <param name="isStringParse">문자열 파싱 여부</param>
    /// <returns></returns>
    public static string ParseUICode(string Code, bool isStringParse = true)
    {
        var hData = GetUIByCode(Code);
        // An unknown code is returned unchanged, so a missing row shows up in the UI as the raw
        // code.
        if (hData == null)
            return Code;

        if (isStringParse)
        {
            // The stored string goes through the LD string formatter with an empty argument array.
            // Any placeholders needing arguments therefore get none.
            string strParsed = TextInterpretor.LDStringParser.Format(hData.String, new object[0]);
            return strParsed;
        }

        return hData.String;
    }

    #endregion

    #region LD Color
    /// <summary>
    /// ID로 조건에 맞는 데이터 로딩
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static RowDataContainer.LDColor.DataSegment GetLDColorByID(int ID)
    {
        LDColor hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "LDColor") as RowDataContainer.LDColor;

        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            if (LDColorDicData.ContainsKey(ID))
                return LDColorDicData[ID];

            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetLDColorByID(ID);
            if (hData != null && hData.GetDataUnitCount() > 0)
            {
                // Stores the first row before returning it. The ContainsKey check above means Add
                // never meets a duplicate key here.
                LDColorDicData.Add(ID, hData.GetDataUnit(0) as RowDataContainer.LDColor.DataSegment);
                return hData.GetDataUnit(0) as RowDataContainer.LDColor.DataSegment;
            }

        }

        return null;
    }


    public static RowDataContainer.Message.DataSegment GetMessageByCode(string Code)
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Returns the first Message row for the code, or null.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "Message") as RowDataContainer.Message;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetMessageByCode(Code);
            if (hData != null && hData.GetDataUnitCount() > 0)
                return hData.GetDataUnit(0) as RowDataContainer.Message.DataSegment;

        }

        return null;
    }
    #endregion

    #region FixC
    /// <summary>
    /// FixC 파라미터로 조건에 맞는 데이터 로딩
    /// </summary>
    /// <param name="Parameter"></param>
    /// <returns></returns>
    public static RowDataContainer.FixC.DataSegment GetFixCByParameter(string Parameter)
    {
        // The cache check comes before the repository check, so cached parameters keep resolving
        // without a repository.
        if (LoadedFixcValue.ContainsKey(Parameter))
            return LoadedFixcValue[Parameter];
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "FixC") as RowDataContainer.FixC;
            if (hSystemTable == null)
                return null;

            var hData = hSystemTable.GetFixcByParameter(Parameter);
            if (hData != null && hData.GetDataUnitCount() > 0)
            {
                // Only successful lookups are cached, and a missing parameter is queried again on
                // each call.
                LoadedFixcValue.Add(Parameter, hData.GetDataUnit(0) as FixC.DataSegment);
                return hData.GetDataUnit(0) as RowDataContainer.FixC.DataSegment;
            }

        }

        return null;
    }

    public static float GetAttackRange(int PositionType)
    {
        FixC.DataSegment hFixcData = null;
        // Maps each attack type to its own FixC distance row. For example, EAttackType.Middle
        // reads "COLUMN_DISTANCE_2".
        switch (PositionType)
        {
            case (int)EAttackType.Long: //원거리
                hFixcData = GetFixCByParameter("COLUMN_DISTANCE_3");
                break;
            case (int)EAttackType.Middle: //중거리
                hFixcData = GetFixCByParameter("COLUMN_DISTANCE_2");
                break;
            case (int)EAttackType.Close: //근거리
                hFixcData = GetFixCByParameter("COLUMN_DISTANCE_1");
                break;
            default:
                break;
        }

        // An attack type outside the three cases, or a missing FixC row, gives a range of 0.
        if (hFixcData != null)        
            return hFixcData.Value;        
        else
            return 0;
    }
    #endregion



    #region 금지어에 대한 처리
    /// <summary>
    /// 금지어 테이블에 대한 로딩
    /// </summary>
    public static void LoadProhibit()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "Prohibit") as RowDataContainer.Prohibit;
            if (hSystemTable == null)
                return;

            // Copies every Prohibit row into ProhibitDic, grouping the Slang words under their
            // Apply value. The order of words within a group follows the sheet.
            var arrData = hSystemTable.GetDataUnitsToArrayByType<Prohibit.DataSegment>();
            foreach (var data in arrData)
            {
                if (!ProhibitDic.ContainsKey(data.Apply))
                    ProhibitDic.Add(data.Apply, new List<string>());

                ProhibitDic[data.Apply].Add(data.Slang);
            }

        }

    }

    /// <summary>
    /// 입력한 길드명, 멤버명, 닉네임이 정책에 따라 지정한 글자수보다 적거나 많으면 거른다.
    /// </summary>
    /// <param name="strData"></param>
    /// <param name="apply"></param>
    /// <returns></returns>
    public static bool IsErrorLengthByApply(string strData, int apply)
    {
        // 글자 수 체크
        if (apply == (int)PROHIBIT.PROHIBIT_GUILD_NAME)
        {
            // Limits come from FixC rows whose Value is truncated to int, and these rows must
            // exist, because Value is read without a null check. With limits 2 and 8, a
            // 1-character or 9-character name returns true. Length counts UTF-16 code units.
            int nMin = (int)TableManager.GetFixCByParameter("GUILD_MIN_NAME_LEN").Value;
            int nMax = (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value;
            if (nMin > strData.Length || strData.Length > nMax)
                return true;
        }

        if (apply == (int)PROHIBIT.PROHIBIT_NICK_NAME)
        {
            int nMin = (int)TableManager.GetFixCByParameter("USER_MIN_NAME_LEN").Value;
            int nMax = (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value;
            if (nMin > strData.Length || strData.Length > nMax)
                return true;
        }

        // Apply values other than guild name and nick name are never length-checked, so they
        // always return false.
        return false;
    }

    /// <summary>
    /// 입력한 길드명,멤버명,닉네임에 금지어가 포함되어 있는지 판별한다.
    /// </summary>
    /// <param name="strData"></param>
    /// <param name="apply"></param>
    /// <returns></returns>
    public static bool IsProhibitByApply(string strData, int apply)
    {
        // Loads forbidden words on first use. If the sheet yields no rows, the dictionary stays
        // empty and every later call tries to load again.
        if (ProhibitDic.Count <= 0)
            LoadProhibit();

        // 특수 문자 체크
        if (apply == (int)PROHIBIT.PROHIBIT_GUILD_NAME ||
            apply == (int)PROHIBIT.PROHIBIT_NICK_NAME)
        {
            // Guild and nick names fail if they contain any single character listed in DiableWord.
            for (int i = 0; i < strData.Length; i++)
            {
                if (DiableWord.Contains(strData[i].ToString()))
                    return true;
            }

            // 공백 체크
            if (strData.Contains(" "))
                return true;

            // 사용 불가 문자 체크
            char[] arr = strData.ToCharArray();
            foreach (char input in arr)
            {
                // Rejects standalone jamo from both Hangul jamo blocks, so only complete syllables
                // pass. For example, a lone consonant typed without a vowel fails.
                if (input >= 0x1100 && input <= 0x11FF) //한글 첫가끝
                    return true;

                if (input >= 0x3130 && input <= 0x318F) //한글 호환자모
                    return true;
            }

        }

        // 완성된 문자 체크
        foreach (int key in ProhibitDic.Keys)
        {
            // A word group applies when its key holds every bit of apply. For example, with apply
            // 2, key 3 matches (2 & 3 = 2), but key 1 does not (2 & 1 = 0). An apply of 0 matches
            // every key.
            if ((apply & key) == apply)
            {
                for (int i = 0; i < ProhibitDic[key].Count; i++)
                {
                    // The match is a case-insensitive substring test, so a forbidden word anywhere
                    // inside the name rejects it.
                    if (strData.ToLower().Contains(ProhibitDic[key][i].ToLower()))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 입력한 길드명,멤버명,채팅에 금지어가 포함되어 있는지 판별하고 변경된 문자열로 반환한다. 
    /// 금지어는 *로 변환된다.
    /// </summary>
    /// <param name="strData"></param>
    /// <param name="apply"></param>
    /// <returns></returns>
    public static string ParseProhibitByApply(string strData, int apply)
    {
        // Starts from the input and replaces each matching forbidden word in turn, applying every
        // group whose key covers the apply bits, as in IsProhibitByApply.
        string strNewData = strData;

        if (ProhibitDic.Count <= 0)
            LoadProhibit();

        foreach (int key in ProhibitDic.Keys)
        {
            if ((apply & key) == apply)
            {
                for (int i = 0; i < ProhibitDic[key].Count; i++)
                {
                    if (strNewData.ToLower().Contains(ProhibitDic[key][i].ToLower()))
                    {
                        string changeStr = string.Empty;

                        // The mask has as many asterisks as the forbidden word has characters.
                        // Outside chat it is wrapped in the "[FF0000]" and "[-]" tag pair, so
                        // "bad" becomes "[FF0000]***[-]".
                        if (apply != (int)PROHIBIT.PROHIBIT_CHAT)
                            changeStr += "[FF0000]";

                        for (int j = 0; j < ProhibitDic[key][i].Length; j++)
                        {
                            changeStr += "*";
                        }

                        if (apply != (int)PROHIBIT.PROHIBIT_CHAT)
                            changeStr += "[-]";

                        // The replacement runs on a lowercased copy, so once any word matches, the
                        // whole returned string is lowercase. Later words are also searched in
                        // text that already contains earlier masks.
                        strNewData = strNewData.ToLower().Replace(ProhibitDic[key][i].ToLower(), changeStr);
                    }
                }
            }
        }

        return strNewData;
    }

    #endregion

    #region ParameterLimit에 대한 처리

    /// <summary>
    /// ParameterLimit 테이블에 대한 로딩
    /// </summary>
    public static void LoadParameterLimit()
    {
        if (Singleton<GameManager>.instance.LDRepository.kRepository != null)
        {
            // Copies the ParameterLimit sheet into ParameterLimitDic. A missing repository or
            // sheet leaves the dictionary unchanged.
            var hSystemTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(Repository.TableType.Table_General, "ParameterLimit") as RowDataContainer.ParameterLimit;
            if (hSystemTable == null)
                return;

            var arrData = hSystemTable.GetDataUnitsToArrayByType<ParameterLimit.DataSegment>();
            foreach (var data in arrData)
            {
                // Rows whose Parameter_Name is already present are skipped, so repeated loads do
                // not replace existing entries.
                if (!ParameterLimitDic.ContainsKey(data.Parameter_Name))
                    ParameterLimitDic.Add(data.Parameter_Name, data);
            }

        }

    }

    #endregion


}
